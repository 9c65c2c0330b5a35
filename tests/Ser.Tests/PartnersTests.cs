/*
 * Tests for creating, listing, editing and showing partners on a fresh database with no user
 * signed in. A new controller is readied before each simulated request, as MVC would do. One test
 * checks the happy path and the not-found and bad-request answers, and the other checks that a
 * partner with an empty name is refused and never stored.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.Mvc;
using Ser.Areas.Partners.Controllers;
using Ser.Models;
using Xunit;

namespace Ser.Tests
{
    public class PartnersTests
    {
        /// <summary>
        /// NewDb also signs in the anonymous user.
        /// </summary>
        public PartnersTests() { TestApp.NewDb(); }

        /// <summary>
        /// Fails the test unless the action rendered a view, then casts that view's model.
        /// </summary>
        private static T Model<T>(ActionResult result)
        {
            return (T)Assert.IsType<ViewResult>(result).Model;
        }

        [Fact]
        public void PartnerIsCreatedEditedAndShown()
        {
            var c = TestApp.Ready(new PartnersController());
            // The blank create form starts with ShowFinances switched on.
            Assert.True(Model<Partner>(c.Create()).ShowFinances);

            // FriendlyName is only whitespace; the list below shows "Acme", so the name is used in
            // its place.
            Assert.IsType<RedirectToRouteResult>(c.Create(new Partner { Name = "Acme", FriendlyName = " ", Mail = "acme@localhost", ShowFinances = true }));
            Assert.IsType<RedirectToRouteResult>(c.Create(new Partner { Name = "Beta Ltd", FriendlyName = "Beta" }));

            // A new controller per request keeps ModelState and TempData from carrying over.
            c = TestApp.Ready(new PartnersController());
            var list = Model<List<Partner>>(c.Index());
            Assert.Equal(new[] { "Acme", "Beta" }, list.Select(x => x.FriendlyName));
            var edit = Model<Partner>(c.Edit(list[1].PartnerId));
            c = TestApp.Ready(new PartnersController());
            Assert.IsType<RedirectToRouteResult>(c.Edit(new Partner { PartnerId = edit.PartnerId, Name = "Beta d.o.o.", FriendlyName = "Beta", Special = "VIP" }));

            c = TestApp.Ready(new PartnersController());
            var details = Model<Partner>(c.Details(edit.PartnerId));
            Assert.Equal(new[] { "Beta d.o.o.", "Beta", "VIP" }, new[] { details.Name, details.FriendlyName, details.Special });
            // An unknown id answers 404, while a missing id answers a bare status code result.
            Assert.IsType<HttpNotFoundResult>(c.Details(99));
            Assert.IsType<HttpStatusCodeResult>(c.Edit((int?)null));
        }

        [Fact]
        public void PartnerWithoutNameShowsTheFormAgain()
        {
            var c = TestApp.Ready(new PartnersController());
            // Binding through the form collection runs MVC validation, so the empty Name records a
            // model error before Create is called.
            var partner = Form.Bind<Partner>(c, new NameValueCollection { { "Name", "" }, { "FriendlyName", "X" } });

            // The same instance comes back in the form view and the partner table stays empty.
            Assert.Same(partner, Model<Partner>(c.Create(partner)));
            Assert.NotEmpty(c.ModelState["Name"].Errors);
            using (var db = new DataContext())
                Assert.Empty(db.Partner);
        }
    }
}
