/*
 * Tests for the partner portal and for signing orders by link, with a partner and its linked
 * portal admin "Pat" signed in for each test. Orders are made through helpers that mark them
 * finished with a total of 80, and results are read back with fresh contexts. The tests check that
 * a portal user sees and changes only orders of its own partner. They also check that approving
 * needs a name, that disapproving needs both a name and a reason, and that anonymous signing works
 * only through an order's exact access link. Some tests call the LPartnerPortal and LOrder logic
 * directly, not through the controllers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Ser.Areas.WorkOrder.Models.Orders;
using Ser.Controllers;
using Ser.Logic;
using Ser.Models;
using Ser.Models.HomeVM;
using Ser.Models.PartnerPortalVM;
using Xunit;

namespace Ser.Tests
{
    public class PortalTests
    {
        private readonly Partner partner;
        private readonly int userId;

        /// <summary>A partner and its portal user "Pat" (PartnerPortal_Admin), signed in.</summary>
        public PortalTests()
        {
            TestApp.NewDb();
            partner = TestApp.Partner();
            // The user is created first so its generated id can be put into the sign-in claims.
            userId = User("Pat", true);
            TestApp.SignIn(userId, "PartnerPortal_Admin");
        }

        private static PartnerPortalController Portal() { return TestApp.Ready(new PartnerPortalController(new LPartnerPortal())); }

        private static Order Finished(int partnerId, Action<Order> change = null)
        {
            // The caller's change runs after the defaults, so it can override them, such as
            // setting Approved or an invoice number.
            var o = TestApp.Order(partnerId, change: x => { x.OnTheCase = 1; x.FinishedBy = 1; x.Total = 80; if (change != null) change(x); });
            TestApp.Add(new OrderWhatWasMade { OrderId = o.OrderId, Section = "S", WhatWasMade = "W", Hours = 2 });
            return o;
        }

        /// <summary>
        /// Reads the order through a new context so changes saved by the controller are seen.
        /// </summary>
        private static Order Load(int id) { using (var db = new DataContext()) return db.Order.Find(id); }

        /// <summary>
        /// Creates an identity user whose user name is "u" + name and whose display name is name;
        /// when linked, a PartnerUsers row ties it to the test partner, and the generated id is
        /// returned.
        /// </summary>
        private int User(string name, bool linked)
        {
            using (var db = new ApplicationDbContext())
            {
                var u = new ApplicationUser { UserName = "u" + name, Name = name };
                db.Users.Add(u);
                db.SaveChanges();
                if (linked) TestApp.Add(new PartnerUsers { UserId = u.Id, PartnerId = partner.PartnerId });
                return u.Id;
            }
        }

        /// <summary>
        /// Counts the disapproval reasons stored for an order.
        /// </summary>
        private static int Reasons(int id) { using (var db = new DataContext()) return db.Disapproved.Count(x => x.OrderId == id); }

        [Fact]
        public void IndexApproveAndDisapprove()
        {
            var a = Finished(partner.PartnerId);
            var b = Finished(partner.PartnerId);
            var other = Finished(TestApp.Partner("Other").PartnerId);

            // Only this partner's two orders are listed: FinishedCount is 2 and the sum is 80 + 80
            // = 160.
            var index = (ViewResult)Portal().Index(null, null, 5);
            Assert.Equal(new[] { a.OrderId, b.OrderId }, ((List<ListOrdersVM>)index.Model).Select(x => x.OrderId).OrderBy(x => x).ToArray());
            Assert.Equal(2, index.ViewBag.FinishedCount);
            Assert.Equal(160m, ((List<SumOfFinancesVM>)index.ViewBag.Sum).Single().Total);

            // ApprovedBy gets the display name "Pat", not the user name "uPat".
            Assert.Equal("_SucessGlyph", ((PartialViewResult)Portal()._ApproveOrder(a.OrderId)).ViewName);
            Assert.Equal("Pat", Load(a.OrderId).ApprovedBy);
            // An unknown id and another partner's order both answer the error glyph, and the
            // foreign order stays unapproved.
            Assert.Equal("_ErrorGlyph", ((PartialViewResult)Portal()._ApproveOrder(9999)).ViewName);
            Assert.Equal("_ErrorGlyph", ((PartialViewResult)Portal()._ApproveOrder(other.OrderId)).ViewName);
            Assert.False(Load(other.OrderId).Approved);
            // FindAction gives null for the plain request that SignIn builds, so this action
            // cannot be reached by such a request.
            Assert.Null(new ReflectedControllerDescriptor(typeof(PartnerPortalController)).FindAction(Portal().ControllerContext, "_ApproveOrder"));

            var p = Portal();
            // A reason of only whitespace is refused and no reason row is written.
            p._DisapproveOrder(b.OrderId, " ", null, null, 0);
            Assert.Equal(Ress.Ress.Error, p.TempData["Err"]);
            Assert.Equal(0, Reasons(b.OrderId));
            p = Portal();
            p._DisapproveOrder(b.OrderId, "Too long", null, null, 0);
            Assert.Equal(Ress.Ress.Sucess, p.TempData["Mes"]);
            Assert.Equal(1, Reasons(b.OrderId));
            // A reason for another partner's order is not stored.
            Portal()._DisapproveOrder(other.OrderId, "Not ours", null, null, 0);
            Assert.Equal(0, Reasons(other.OrderId));
        }

        [Fact]
        public void NewOrderStampsPartnerEnteredByPartnerAndLink()
        {
            // The order takes its partner from the signed-in user's link, is marked as entered by
            // the partner, and gets a 64-character access link and today as its date.
            var result = (RedirectToRouteResult)Portal().New(new NewOrderPartnerPortalVM { Title = "Printer", Fault = "Jams", Section = "Office" });
            Assert.Equal("Index", result.RouteValues["action"]);
            using (var db = new DataContext())
            {
                var o = db.Order.Include("Made").Single();
                Assert.Equal(new object[] { partner.PartnerId, userId, true, "Printer", "Office" }, new object[] { o.PartnerId, o.EnteredBy, o.EnteredByPartner, o.Title, o.Made.Single().Section });
                Assert.Equal(64, o.AccessLink.Length);
                Assert.Equal(DateTime.Today, o.ForDate);
            }

            // A portal user with no partner link gets the form back with an error.
            TestApp.SignIn(User("Nop", false), "PartnerPortal_User");
            var c = Portal();
            Assert.IsType<ViewResult>(c.New(new NewOrderPartnerPortalVM { Title = "Printer" }));
            Assert.Equal(Ress.Ress.Error, c.TempData["Err"]);
        }

        [Fact]
        public void InvoicesOfThePartner()
        {
            // Only order a carries invoice number R-3; the second order has none.
            var a = Finished(partner.PartnerId, x => x.Invoice = "R-3");
            Finished(partner.PartnerId);

            var list = (ViewResult)Portal().Invoices(DateTime.Today.Year, "R-3");
            Assert.Equal(new[] { "R-3" }, ((List<string>)list.ViewBag.Invoices).Where(x => x != null).Distinct());
            Assert.Equal(a.OrderId, ((List<ListOrdersVM>)list.Model).Single().OrderId);
            // An empty invoice number lists no orders.
            Assert.Null(((ViewResult)Portal().Invoices(null, "")).Model);

            // A SysAdmin with no partner link is offered no invoice numbers.
            TestApp.SignIn(User("Sam", false), "SysAdmin");
            Assert.Empty((List<string>)((ViewResult)Portal().Invoices(null, "")).ViewBag.Invoices);
        }

        [Fact]
        public void NumberOfOrdersPerStatusForSignedInPartner()
        {
            // Orders for statuses 1 to 5 are built so that the expected counts are 1 new, 1 taken,
            // 2 finished, 1 approved and 0. The storno order and the other partner's orders must
            // not be counted.
            TestApp.Order(partner.PartnerId);
            TestApp.Order(partner.PartnerId, change: x => x.OnTheCase = 1);
            Finished(partner.PartnerId);
            Finished(partner.PartnerId);
            Finished(partner.PartnerId, x => x.Approved = true);
            Finished(partner.PartnerId, x => x.StornoBy = 1);
            var other = TestApp.Partner("Other").PartnerId;
            TestApp.Order(other);
            Finished(other);

            var l = new LPartnerPortal();
            Assert.Equal(new[] { 1, 1, 2, 1, 0 }, new[] { 1, 2, 3, 4, 5 }.Select(l.NumberOfOrders).ToArray());
        }

        [Fact]
        public void SignOrderByLinkApprovesAndDisapproves()
        {
            var a = Finished(partner.PartnerId, x => x.Invoice = "R-9");
            var b = Finished(partner.PartnerId);
            // Signing by link works for an anonymous request.
            TestApp.SignIn(0);
            var home = TestApp.Ready(new HomeController());

            // Invoice is true because the order has an invoice number, and TotalTotal is the order
            // total of 80.
            var vm = (SignOrderVM)((ViewResult)home.SignOrder(a.AccessLink)).Model;
            Assert.Equal(new object[] { a.OrderId, true, 80m, "Partner A" }, new object[] { vm.OrderId, vm.Invoice, vm.TotalTotal, vm.Partner.Name });
            Assert.Equal("W", vm.MadeVM.Single().WhatWasMade);
            Assert.IsType<HttpNotFoundResult>(home.SignOrder("unknown"));

            home.SignOrder(a.AccessLink, new SignOrderVM { Approve = true });
            Assert.True(Load(a.OrderId).Approved);
            // After approval by link, the page shows the partner's name as the approver.
            Assert.Equal("Partner A", ((SignOrderVM)((ViewResult)home.SignOrder(a.AccessLink)).Model).ApprovedByName);

            // A new controller starts with empty TempData, so the error checked next comes from
            // this request.
            home = TestApp.Ready(new HomeController());
            home.SignOrder(b.AccessLink, new SignOrderVM { DisapproveReason = "" });
            Assert.Equal(Ress.Ress.Error, home.TempData["Err"]);
            home.SignOrder(b.AccessLink, new SignOrderVM { DisapproveReason = "Wrong hours" });
            Assert.Equal(1, Reasons(b.OrderId));
        }

        [Fact]
        public void ApproveNeedsWhoDisapproveNeedsReasonGetByLinkOnlyItsOrder()
        {
            var a = Finished(partner.PartnerId);
            var b = Finished(partner.PartnerId);
            var l = new LOrder();
            // A linked user with a null display name cannot approve, because there is no name to
            // stamp.
            TestApp.SignIn(User(null, true), "PartnerPortal_User");
            Assert.Equal("_ErrorGlyph", ((PartialViewResult)Portal()._ApproveOrder(a.OrderId)).ViewName);

            // Approve refuses a whitespace name and an unknown id; Disapprove needs both a name
            // and a non-blank reason.
            Assert.False(l.Approve(a.OrderId, " "));
            Assert.False(l.Approve(9999, "Pat"));
            Assert.False(l.Disapprove(a.OrderId, "Pat", " "));
            Assert.False(l.Disapprove(a.OrderId, "", "Why"));
            Assert.False(Load(a.OrderId).Approved);
            Assert.Equal(0, Reasons(a.OrderId));

            // GetByLink matches only the whole link, so a shortened or empty link finds nothing.
            Assert.Equal(b.OrderId, l.GetByLink(b.AccessLink).OrderId);
            Assert.Null(l.GetByLink(a.AccessLink.Substring(1)));
            Assert.Null(l.GetByLink(""));
        }
    }
}
