/*
 * Checks the admin area's settings and price lists end to end. xUnit builds a new class instance
 * for each test, so TestApp.NewDb runs before every one. The tests call the controllers or the
 * LApp and LPriceList classes directly, bind posted forms through Form.Bind as a request would,
 * and read the stored rows back through DataContext. Settings are named App rows with a prefix
 * such as Company_ or MailSetting_. Price rows carry a PartnerId that is null for the general
 * price.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using Ser.Areas.Admin.Controllers;
using Ser.Areas.Admin.Models.AdministrateApp;
using Ser.Areas.Admin.Models.PriceLists;
using Ser.Extensions;
using Ser.Logic;
using Ser.Models;
using Xunit;

namespace Ser.Tests
{
    /// <summary>Binds a posted form to a model as MVC does for an action parameter (Global.asax's binders).</summary>
    internal static class Form
    {
        /// <summary>
        /// The decimal binders go into the global ModelBinders table, which every test shares, so
        /// the ContainsKey check adds them only once; a second Add of the same key would throw.
        /// Binding then uses whichever binder is registered for T and the controller's own
        /// ModelState, so conversion errors land where the action reads them.
        /// </summary>
        public static T Bind<T>(Controller controller, NameValueCollection form)
        {
            if (!ModelBinders.Binders.ContainsKey(typeof(decimal)))
            {
                ModelBinders.Binders.Add(typeof(decimal), new DecimalModelBinder());
                ModelBinders.Binders.Add(typeof(decimal?), new DecimalModelBinder());
            }
            var context = new ModelBindingContext
            {
                ModelMetadata = ModelMetadataProviders.Current.GetMetadataForType(null, typeof(T)),
                ModelState = controller.ModelState,
                ValueProvider = new NameValueCollectionValueProvider(form, CultureInfo.InvariantCulture)
            };
            return (T)ModelBinders.Binders.GetBinder(typeof(T)).BindModel(controller.ControllerContext, context);
        }
    }

    public class AdminTests
    {
        public AdminTests() { TestApp.NewDb(); }

        /// <summary>
        /// Ordered by Id so a test can compare the rows in insertion order.
        /// </summary>
        private static List<App> Rows(string prefix)
        {
            using (var db = new DataContext())
                return db.App.Where(x => x.Name.StartsWith(prefix)).OrderBy(x => x.Id).ToList();
        }

        /// <summary>
        /// Ordered by partner, then service; the row without a partner comes first in the list that
        /// PriceListEditReplacesOnlyThatPartnersRows expects.
        /// </summary>
        private static List<PriceList> Prices()
        {
            using (var db = new DataContext())
                return db.PriceList.OrderBy(x => x.PartnerId).ThenBy(x => x.ServiceId).ToList();
        }

        [Fact]
        public void CompanyDetailsNotifyToAndMailSettingsAreSavedAndShown()
        {
            var c = TestApp.Ready(new AdministrateAppController());
            var edit = (EditCompanyDetailsVM)((ViewResult)c.EditCompanyDetails()).Model;
            // The GET form lists the six company rows by these names, in this order.
            Assert.Equal(new[] { "Company_Title", "Company_Line1", "Company_Line2", "Company_Line3", "Company_Line4", "Company_MasterMail" }, edit.CompanyDetails.Select(x => x.Name));
            // Each value becomes its own name plus "!", e.g. "Company_Title!", so the reread below
            // can tell the rows apart.
            foreach (var d in edit.CompanyDetails) d.Val = d.Name + "!";

            Assert.IsType<RedirectToRouteResult>(c.EditCompanyDetails(edit));
            Assert.IsType<RedirectToRouteResult>(c.EditNotifyToMail("notify@localhost"));
            Assert.IsType<RedirectToRouteResult>(c.EditMailSettings(new MailSettingsVM { From = "app@localhost", Host = "127.0.0.1", Port = 2525 }));

            // A new controller makes Index read the values back from the database rather than from
            // this controller's state.
            c = TestApp.Ready(new AdministrateAppController());
            var index = (IndexBasicAppVM)((ViewResult)c.Index()).Model;
            Assert.Equal(edit.CompanyDetails.Select(x => x.Val), index.CompanyDetails.Select(x => x.Val));
            Assert.Equal("notify@localhost", index.NotifyToMail);
            var mail = (MailSettingsVM)((ViewResult)c.EditMailSettings()).Model;
            // SSL was not set in the post and comes back false.
            Assert.Equal(new object[] { "app@localhost", "127.0.0.1", 2525, false }, new object[] { mail.From, mail.Host, mail.Port, mail.SSL });
            // The GET action puts the stored address in ViewBag.Val.
            c.EditNotifyToMail();
            Assert.Equal("notify@localhost", c.ViewBag.Val);
        }

        [Fact]
        public void CompanyDetailIsUpdatedInPlaceWithIdAndInsertedWithout()
        {
            var title = new App { Name = "Company_Title", Val = "Old" };
            using (var db = new DataContext())
            {
                db.App.Add(title);
                db.SaveChanges();
            }
            int id = title.Id;

            Assert.True(new LApp().SaveCompanyDetails(new List<App>
            {
                new App { Id = id, Name = "Company_Title", Val = "New" },
                new App { Name = "Company_Line1", Val = "Line" }
            }));

            var rows = Rows("Company_");
            // The row sent with an Id keeps it and takes the new value; the row without one is
            // inserted at the next id, e.g. the title at 1 and Company_Line1 at 2.
            Assert.Equal(new[] { id, id + 1 }, rows.Select(x => x.Id));
            Assert.Equal(new[] { "New", "Line" }, rows.Select(x => x.Val));
        }

        [Fact]
        public void MailSettingsAreReplacedAsAGroup()
        {
            var l = new LApp();
            // Before any save there are no mail rows, and the result is null.
            Assert.Null(l.GetMailSettings());
            l.SaveMailSettings(new MailSettingsVM { From = "a@localhost", Host = "old", Port = 25, Username = "u", Password = "p", SSL = true });
            l.SaveMailSettings(new MailSettingsVM { From = "b@localhost", Host = "127.0.0.1", Port = 2525 });

            // There are six rows after two saves, one per field, so the second save overwrote the
            // first group rather than adding to it.
            Assert.Equal(6, Rows("MailSetting_").Count);
            var s = new LApp().GetMailSettings();
            // Fields left out of the second save (Username, Password and SSL) come back as null
            // and false, not with the first save's values.
            Assert.Equal(new object[] { "b@localhost", "127.0.0.1", 2525, null, null, false }, new object[] { s.From, s.Host, s.Port, s.Username, s.Password, s.SSL });
        }

        /// <summary>
        /// Indexes 0 and 1 must run without a gap, since MVC's default binder stops reading a list
        /// at the first missing index; a caller changes single entries by key, as the
        /// unknown-service test does.
        /// </summary>
        private static NameValueCollection PriceForm(int partnerId, string price1, string price2)
        {
            return new NameValueCollection
            {
                { "PartnerId", partnerId.ToString() }, { "PartnerName", "P" },
                { "PriceListsVM[0].ServiceId", "1" }, { "PriceListsVM[0].Price", price1 },
                { "PriceListsVM[1].ServiceId", "2" }, { "PriceListsVM[1].Price", price2 }
            };
        }

        [Fact]
        public void PriceListsAreEditedPerPartnerAndListed()
        {
            var p = TestApp.Partner();
            var c = TestApp.Ready(new AdministratePriceListsController());
            var edit = (EditPriceListsVM)((ViewResult)c.Edit(p.PartnerId)).Model;
            Assert.Equal(new[] { 1, 2 }, edit.PriceListsVM.Select(x => x.ServiceId));
            Assert.Equal("Partner A", edit.PartnerName);
            // With no partner the form is still shown, named by the Ress.NoPartner resource.
            Assert.Equal(Ress.Ress.NoPartner, ((EditPriceListsVM)((ViewResult)c.Edit((int?)null)).Model).PartnerName);

            // Both "25,50" and "30.75" are expected to bind to 25.50 and 30.75 through the
            // registered decimal binder.
            Assert.IsType<RedirectToRouteResult>(c.Edit(Form.Bind<EditPriceListsVM>(c, PriceForm(p.PartnerId, "25,50", "30.75"))));

            c = TestApp.Ready(new AdministratePriceListsController());
            var list = (List<PriceList>)((ViewResult)c.Index()).Model;
            Assert.Equal(new[] { 25.50m, 30.75m }, list.Select(x => x.Price));
            Assert.All(list, x => Assert.Equal("Partner A", x.Partner.Name));
            Assert.Equal(new[] { "Service in house", "Service on site" }, list.Select(x => x.Service.Name));
            Assert.Equal(new[] { 25.50m, 30.75m }, ((EditPriceListsVM)((ViewResult)c.Edit(p.PartnerId)).Model).PriceListsVM.Select(x => x.Price));
        }

        [Fact]
        public void PriceListEditReplacesOnlyThatPartnersRows()
        {
            var a = TestApp.Partner();
            var b = TestApp.Partner("Partner B");
            TestApp.Add(new PriceList { ServiceId = 1, Price = 10 });
            TestApp.Add(new PriceList { ServiceId = 1, Price = 11, PartnerId = a.PartnerId });
            TestApp.Add(new PriceList { ServiceId = 1, Price = 12, PartnerId = b.PartnerId });
            var c = TestApp.Ready(new AdministratePriceListsController());

            c.Edit(Form.Bind<EditPriceListsVM>(c, PriceForm(a.PartnerId, "21", "22")));
            var unknownService = PriceForm(a.PartnerId, "31", "32");
            // Service 999 has no row, so the save fails in the database with a DbUpdateException.
            unknownService["PriceListsVM[1].ServiceId"] = "999";
            Assert.ThrowsAny<System.Data.Entity.Infrastructure.DbUpdateException>(() => c.Edit(Form.Bind<EditPriceListsVM>(c, unknownService)));

            // A null PartnerId joins as an empty string, giving "/1=10" for the general row.
            // Partner A still has 21 and 22 from the first edit, so the failed edit changed none
            // of its rows, and partner B's 12 is untouched.
            Assert.Equal(new[] { "/1=10", a.PartnerId + "/1=21", a.PartnerId + "/2=22", b.PartnerId + "/1=12" },
                Prices().Select(x => x.PartnerId + "/" + x.ServiceId + "=" + x.Price.ToString("0.##", CultureInfo.InvariantCulture)));
        }

        [Fact]
        public void InvalidPriceShowsTheFormWithTheErrorAndKeepsThePrices()
        {
            var p = TestApp.Partner();
            TestApp.Add(new PriceList { ServiceId = 1, Price = 11, PartnerId = p.PartnerId });
            var c = TestApp.Ready(new AdministratePriceListsController());

            // "abc" is not a decimal and "" is empty, so neither price binds.
            var vm = Form.Bind<EditPriceListsVM>(c, PriceForm(p.PartnerId, "abc", ""));
            var view = Assert.IsType<ViewResult>(c.Edit(vm));

            // The action shows the same model again instead of saving, so the stored price of 11
            // stays.
            Assert.Same(vm, view.Model);
            Assert.Equal("The value 'abc' is not valid for Price.", c.ModelState["PriceListsVM[0].Price"].Errors.Single().ErrorMessage);
            // The empty price also gets exactly one error; its text is not checked.
            Assert.Single(c.ModelState["PriceListsVM[1].Price"].Errors);
            Assert.Equal(11m, Prices().Single().Price);
            // An empty form binds decimal? to null rather than failing.
            Assert.Null(Form.Bind<decimal?>(c, new NameValueCollection()));
        }

        [Fact]
        public void PartnersOwnPriceWinsOverTheGeneralOne()
        {
            var p = TestApp.Partner();
            TestApp.Add(new PriceList { ServiceId = 1, Price = 10 });
            TestApp.Add(new PriceList { ServiceId = 2, Price = 20 });
            TestApp.Add(new PriceList { ServiceId = 1, Price = 15, PartnerId = p.PartnerId });
            var l = new LPriceList();

            // The partner's own row for service 1 gives 15. Service 2 has no partner row, so the
            // general 20 is used, and with no partner, service 1 gives the general 10.
            Assert.Equal(15m, l.GetPrice(1, p.PartnerId));
            Assert.Equal(20m, l.GetPrice(2, p.PartnerId));
            Assert.Equal(10m, l.GetPrice(1, null));
        }
    }
}
