/*
 * xUnit tests for the work order area. They seed partners, orders, price lists and work lines
 * through TestApp helpers, then call controller actions or the LWorkOrders and LOrder logic
 * directly. Afterwards they reload rows through a new DataContext to check what was stored. The
 * user passed to TestApp.SignIn is the one the assertions expect in EnteredBy, OnTheCase,
 * FinishedBy, StornoBy and ResolvedBy. Tests that read TempData or ViewBag keep the controller
 * instance they called, because each Orders() call builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using AutoMapper;
using Ser.Areas.WorkOrder.Controllers;
using Ser.Areas.WorkOrder.Logic;
using Ser.Areas.WorkOrder.Models.DisapprovedOrders;
using Ser.Areas.WorkOrder.Models.Orders;
using Ser.Areas.WorkOrder.Models.Print;
using Ser.Logic;
using Ser.Models;
using Ser.Models.MyHelpers;
using Xunit;

namespace Ser.Tests
{
    public class WorkOrderTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts on a fresh database.
        /// Tests such as Load(1) rely on the first order they save getting id 1.
        /// </summary>
        public WorkOrderTests() { TestApp.NewDb(); }

        private static OrdersController Orders() { return TestApp.Ready(new OrdersController(new LWorkOrders())); }

        private static WhatWasMadeVM Line(string section, decimal hours) { return new WhatWasMadeVM { Section = section, WhatWasMade = "work", Hours = hours }; }

        /// <summary>
        /// Eager-loads Made and Material so both collections can be read after the context is
        /// disposed. Single throws if the id is not stored.
        /// </summary>
        private static Order Load(int id)
        {
            using (var db = new DataContext())
                return db.Order.Include("Made").Include("Material").Single(x => x.OrderId == id);
        }

        /// <summary>
        /// Casts to RedirectToRouteResult, so an action that returned a view instead of redirecting
        /// fails here with a cast error rather than an assertion.
        /// </summary>
        private static string Action(ActionResult r) { return (string)((RedirectToRouteResult)r).RouteValues["action"]; }

        [Fact]
        public void GetListFiltersByStatus()
        {
            var p = TestApp.Partner();
            var open = TestApp.Order(p.PartnerId);
            var taken = TestApp.Order(p.PartnerId, change: o => o.OnTheCase = 1);
            var finished = TestApp.Order(p.PartnerId, change: o => { o.OnTheCase = 1; o.FinishedBy = 1; });
            var approved = TestApp.Order(p.PartnerId, change: o => { o.FinishedBy = 1; o.Approved = true; });
            var invoiced = TestApp.Order(p.PartnerId, change: o => { o.FinishedBy = 1; o.Invoice = "R-1"; });
            var l = new LWorkOrders();
            // Ids are sorted so the comparison does not depend on the order the query returns rows
            // in.
            int[] Ids(int status) => l.GetList(null, null, status, 0).Select(x => x.OrderId).OrderBy(x => x).ToArray();

            // Expected status codes as the fixtures show them: 0 is not finished or only finished,
            // 1 open, 2 taken, 3 finished but neither approved nor invoiced, 4 approved, 5
            // finished or approved, 6 invoiced, 7 any finished order. Orders with StornoBy set are
            // excluded elsewhere.
            Assert.Equal(new[] { open.OrderId, taken.OrderId, finished.OrderId }, Ids(0));
            Assert.Equal(new[] { open.OrderId }, Ids(1));
            Assert.Equal(new[] { taken.OrderId }, Ids(2));
            Assert.Equal(new[] { finished.OrderId }, Ids(3));
            Assert.Equal(new[] { approved.OrderId }, Ids(4));
            Assert.Equal(new[] { finished.OrderId, approved.OrderId }, Ids(5));
            Assert.Equal(new[] { invoiced.OrderId }, Ids(6));
            Assert.Equal(new[] { finished.OrderId, approved.OrderId, invoiced.OrderId }, Ids(7));
        }

        [Fact]
        public void GetFilteredFiltersByStatusAndService()
        {
            var p = TestApp.Partner();
            var open = TestApp.Order(p.PartnerId);
            // The second argument is the service. This order is the only one on service 2, so
            // Ids(0, 2) narrows status 0 down to it.
            var taken = TestApp.Order(p.PartnerId, 2, o => o.OnTheCase = 1);
            var finished = TestApp.Order(p.PartnerId, change: o => { o.OnTheCase = 1; o.FinishedBy = 1; });
            var approved = TestApp.Order(p.PartnerId, change: o => { o.FinishedBy = 1; o.Approved = true; });
            var invoiced = TestApp.Order(p.PartnerId, change: o => { o.FinishedBy = 1; o.Invoice = "R-1"; });
            var l = new LWorkOrders();
            int[] Ids(int status, int service) => l.GetFiltered(status, service).Select(x => x.OrderId).OrderBy(x => x).ToArray();

            Assert.Equal(new[] { open.OrderId, taken.OrderId, finished.OrderId }, Ids(0, 0));
            Assert.Equal(new[] { open.OrderId }, Ids(1, 0));
            Assert.Equal(new[] { taken.OrderId }, Ids(2, 0));
            Assert.Equal(new[] { finished.OrderId }, Ids(3, 0));
            Assert.Equal(new[] { approved.OrderId }, Ids(4, 0));
            Assert.Equal(new[] { finished.OrderId, approved.OrderId }, Ids(5, 0));
            Assert.Equal(new[] { invoiced.OrderId }, Ids(6, 0));
            Assert.Equal(new[] { finished.OrderId, approved.OrderId, invoiced.OrderId }, Ids(7, 0));
            Assert.Equal(new[] { taken.OrderId }, Ids(0, 2));
        }

        [Fact]
        public void NewSavesOrderForPartnerFoundByPartOfName()
        {
            TestApp.SignIn(2, "Admin");
            var p = TestApp.Partner("Acme Holding");
            // Both terms are inner parts of the name in different letter case, so the lookup must
            // match substrings regardless of case.
            foreach (var term in new[] { "cme Ho", "CME hO" })
            {
                // Data holds objects whose id is read by reflection, because the test cannot name
                // their type.
                var found = ((IEnumerable<object>)Orders().PartnerAutoComplete(term).Data).Single();
                Assert.Equal(p.PartnerId, found.GetType().GetProperty("id").GetValue(found));
            }

            // The Section from the form becomes the order's single Made line, and EnteredBy is the
            // signed-in user 2.
            var r = Orders().New(new NewWorkOrderVM { PartnerId = p.PartnerId, ServiceId = 2, Title = "Pump", Section = "Cellar" });

            Assert.Equal("Index", Action(r));
            var o = Load(1);
            Assert.Equal(2, o.EnteredBy);
            Assert.Equal("Cellar", o.Made.Single().Section);
        }

        [Fact]
        public void NewWithoutPartnerShowsTheFormWithTheError()
        {
            TestApp.SignIn(2, "Admin");
            var c = Orders();

            // Without a PartnerId, New returns the form instead of redirecting. It puts the error
            // into TempData and refills the Service list so the view can be shown again.
            var r = (ViewResult)c.New(new NewWorkOrderVM { ServiceId = 2, Title = "Pump" });

            Assert.Equal(Ress.Ress.Error, c.TempData["Err"]);
            Assert.NotEmpty(((NewWorkOrderVM)r.Model).Service);
        }

        [Fact]
        public void IndexRowActionsTakeAddMaterialAndCancel()
        {
            TestApp.SignIn(2, "User");
            var o = TestApp.Order(TestApp.Partner().PartnerId);

            // _Material with a last argument of "Finish" redirects to Finish for that order rather
            // than to Index.
            Assert.Equal("Index", Action(Orders()._OnTheCase(o.OrderId)));
            var toFinish = (RedirectToRouteResult)Orders()._Material(3, "Gasket", o.OrderId, "Finish");
            Assert.Equal(new object[] { "Finish", o.OrderId }, new[] { toFinish.RouteValues["action"], toFinish.RouteValues["order"] });
            var c = Orders();
            // A reason that is only whitespace is rejected: the error goes into TempData and
            // StornoBy stays null.
            c._CancelOrder(o.OrderId, " ");
            Assert.Equal(Ress.Ress.Error, c.TempData["Err"]);
            Assert.Null(Load(o.OrderId).StornoBy);
            // A zero quantity and a blank name are both refused. This is why Gasket, added through
            // _Material, stays the only material.
            Assert.False(new LWorkOrders().AddMaterial(o.OrderId, "Gasket", 0));
            Assert.False(new LWorkOrders().AddMaterial(o.OrderId, " ", -1));
            // A real reason stores the signed-in user as StornoBy together with the reason text.
            Orders()._CancelOrder(o.OrderId, "Entered twice");

            var saved = Load(o.OrderId);
            Assert.Equal(2, saved.OnTheCase);
            Assert.Equal("Gasket", saved.Material.Single().Name);
            Assert.Equal(2, saved.StornoBy);
            Assert.Equal("Entered twice", saved.StornoReason);
        }

        [Fact]
        public void StornoHidesOrderFromListsButNotFromListStorno()
        {
            TestApp.SignIn(2, "Admin");
            var p = TestApp.Partner();
            var kept = TestApp.Order(p.PartnerId, change: o => o.FinishedBy = 2);
            var cancelled = TestApp.Order(p.PartnerId, change: o => o.FinishedBy = 2);
            Assert.True(new LWorkOrders().Storno(cancelled.OrderId, "Wrong partner"));

            // The cancelled order is missing from Index, List and ListById, even though the id
            // range given to ListById covers it.
            Assert.Equal(new[] { kept.OrderId }, ((List<WorkOrdersListVM>)((ViewResult)Orders().Index(0)).Model).Select(x => x.OrderId));
            Assert.Equal(new[] { kept.OrderId }, ((List<ListOrdersVM>)((ViewResult)Orders().List(null, null)).Model).Select(x => x.OrderId));
            Assert.Equal(new[] { kept.OrderId }, ((List<ListOrdersVM>)((ViewResult)Orders().ListById(kept.OrderId, cancelled.OrderId)).Model).Select(x => x.OrderId));
            // ListStorno shows only cancelled orders, with their reason.
            var storno = ((List<ListCanceledVM>)((ViewResult)Orders().ListStorno()).Model).Single();
            Assert.Equal(cancelled.OrderId, storno.OrderId);
            Assert.Equal("Wrong partner", storno.StornoReason);
        }

        [Fact]
        public void FinishReplacesWorkLinesAndComputesTotal()
        {
            TestApp.SignIn(2, "User");
            TestApp.Add(new PriceList { ServiceId = 2, Price = 50 });
            var o = TestApp.Order(TestApp.Partner().PartnerId);
            // The pre-existing Cellar line checks that Finish leaves the lines from the form and
            // does not append to the stored ones.
            TestApp.Add(new OrderWhatWasMade { OrderId = o.OrderId, Section = "Cellar" });
            var vm = new CompleteWorkOrderVM { OrderId = o.OrderId, ServiceId = 2, Arrival = 15, ForDate = DateTime.Today, MadeVM = new List<WhatWasMadeVM> { Line("Cellar", 1.5m), Line("Roof", 2) } };

            Assert.Equal("Index", Action(Orders().Finish(vm)));

            var saved = Load(o.OrderId);
            Assert.Equal(new[] { "Cellar", "Roof" }, saved.Made.OrderBy(x => x.OrderWhatWasMadeId).Select(x => x.Section));
            Assert.Equal(2, saved.FinishedBy);
            Assert.Equal(2, saved.OnTheCase);
            // Total is hours times price plus arrival: (1.5 + 2) × 50 + 15 = 190.
            Assert.Equal(190m, ((List<ListOrdersVM>)((ViewResult)Orders().List(null, null)).Model).Single().TotalTotal);
        }

        [Fact]
        public void FinishWithoutWorkLineShowsTheFormWithTheError()
        {
            TestApp.SignIn(2, "User");
            var o = TestApp.Order(TestApp.Partner().PartnerId);
            var c = Orders();

            // No MadeVM lines is an error. The form comes back with the posted values, Arrival 15
            // here, and the order is not marked finished.
            var r = (ViewResult)c.Finish(new CompleteWorkOrderVM { OrderId = o.OrderId, ServiceId = 2, Arrival = 15, ForDate = DateTime.Today });

            Assert.Equal(Ress.Ress.Error, c.TempData["Err"]);
            Assert.Equal(15m, ((CompleteWorkOrderVM)r.Model).Arrival);
            Assert.Null(Load(o.OrderId).FinishedBy);
        }

        [Fact]
        public void NewOneStepSavesFinishedOrderWithLinesAndMaterials()
        {
            TestApp.SignIn(2, "User");
            var p = TestApp.Partner();
            // The second material name is blank.
            var vm = new OneStepVM { PartnerId = p.PartnerId, ServiceId = 1, Title = "Quick fix", MadeVM = new List<WhatWasMadeVM> { Line("Hall", 0.5m) },
                MaterialNames = new List<DropDown> { new DropDown { Id = 2, Name = "Oil" }, new DropDown { Id = 1, Name = " " } } };

            Assert.Equal("Index", Action(Orders().NewOneStep(vm)));

            var o = Load(1);
            // One step fills all three user fields with the signed-in user and sets ForDate to
            // today, although the form gave none.
            Assert.Equal(new int?[] { 2, 2, 2 }, new int?[] { o.EnteredBy, o.OnTheCase, o.FinishedBy });
            Assert.Equal(DateTime.Today, o.ForDate);
            Assert.Equal(0.5m, o.Made.Single().Hours);
            // The blank material name is dropped, so only Oil is saved.
            Assert.Equal(new[] { "Oil" }, o.Material.Select(x => x.Name));
        }

        [Fact]
        public void ListsSumPerServiceFilterByUserAndSwapReversedIdRange()
        {
            TestApp.SignIn(2, "Admin");
            // On an empty database ListById without arguments still returns an empty list rather
            // than null.
            Assert.Empty((List<ListOrdersVM>)((ViewResult)Orders().ListById()).Model);
            var p = TestApp.Partner();
            var a = TestApp.Order(p.PartnerId, 1, o => { o.FinishedBy = 2; o.Total = 100; });
            var b = TestApp.Order(p.PartnerId, 1, o => { o.FinishedBy = 3; o.Total = 20; });
            var c = TestApp.Order(p.PartnerId, 2, o => { o.FinishedBy = 2; o.Total = 7; });
            foreach (var id in new[] { a.OrderId, b.OrderId, c.OrderId })
                TestApp.Add(new OrderWhatWasMade { OrderId = id, Hours = 1 });

            var list = Orders();
            list.List(null, null);
            var sums = (List<SumOfFinancesVM>)list.ViewBag.Sum;
            // Sums are grouped per service. Service 1 has hours 1 + 1 = 2 and stored totals 100 +
            // 20 = 120. Service 2 has 1 hour and a total of 7.
            Assert.Equal(new[] { 2m, 120m, 1m, 7m }, new[] { sums.Single(x => x.ServiceId == 1).Hours, sums.Single(x => x.ServiceId == 1).Total, sums.Single(x => x.ServiceId == 2).Hours, sums.Single(x => x.ServiceId == 2).Total });

            // Users keeps only orders finished by the signed-in user 2, which drops b (finished by
            // 3). The test expects c before a.
            Assert.Equal(new[] { c.OrderId, a.OrderId }, ((List<ListOrdersVM>)((ViewResult)Orders().Users(null, null)).Model).Select(x => x.OrderId));

            var byId = Orders();
            var r = (ViewResult)byId.ListById(c.OrderId, b.OrderId);
            // The range was passed reversed (c, b). ListById swaps it so From is b and To is c,
            // and both ends are included.
            Assert.Equal(new object[] { b.OrderId, c.OrderId }, new[] { byId.ViewBag.From, byId.ViewBag.To });
            Assert.Equal(new[] { b.OrderId, c.OrderId }, ((List<ListOrdersVM>)r.Model).Select(x => x.OrderId).OrderBy(x => x));
        }

        [Fact]
        public void TotalIsStoredTotalElseHoursTimesPricePlusArrival()
        {
            var p = TestApp.Partner();
            TestApp.Add(new PriceList { ServiceId = 1, Price = 40 });
            // A partner-specific price is chosen over the general price for the same service.
            TestApp.Add(new PriceList { ServiceId = 1, Price = 30, PartnerId = p.PartnerId });
            var computed = TestApp.Order(p.PartnerId, 1, o => o.Arrival = 15);
            var stored = TestApp.Order(p.PartnerId, 1, o => { o.Arrival = 15; o.Total = 99; });
            foreach (var id in new[] { computed.OrderId, stored.OrderId })
            {
                TestApp.Add(new OrderWhatWasMade { OrderId = id, Hours = 1.5m });
                TestApp.Add(new OrderWhatWasMade { OrderId = id, Hours = 1 });
            }
            ListOrdersVM Map(int id) => Mapper.Map<Order, ListOrdersVM>(new LOrder().GetSingle(id));

            var vm = Map(computed.OrderId);
            // Hours 1.5 + 1 = 2.5 at the partner price 30 gives 75, plus arrival 15 gives 90.
            Assert.Equal(new[] { 2.5m, 30m, 90m }, new[] { vm.PriceVM.Hours, vm.PriceVM.Price, vm.TotalTotal });
            // A stored Total of 99 is used as is instead of the computed amount.
            Assert.Equal(99m, Map(stored.OrderId).TotalTotal);
        }

        [Fact]
        public void PrintOpensInvoicedOrderWithCompanyDetails()
        {
            using (var db = new DataContext())
            {
                // The Company_Title app setting is the only company detail, so CompanyDetails
                // holds just that value.
                db.App.Add(new App { Name = "Company_Title", Val = "Fix-It Ltd" });
                db.SaveChanges();
            }
            TestApp.Add(new PriceList { ServiceId = 1, Price = 40 });
            var o = TestApp.Order(TestApp.Partner().PartnerId, 1, x => { x.FinishedBy = 1; x.Invoice = "R-2024-7"; });
            TestApp.Add(new OrderWhatWasMade { OrderId = o.OrderId, Section = "Hall", Hours = 2 });

            var vm = (PrintOrderDetailsVM)((ViewResult)TestApp.Ready(new PrintController(new LPrintOrder())).WorkOrder(o.OrderId)).Model;

            // Invoice is true because the order has an invoice number.
            Assert.True(vm.Invoice);
            Assert.Equal(new[] { "Fix-It Ltd" }, vm.CompanyDetails);
            Assert.Equal("Hall", vm.MadeVM.Single().Section);
            // Two hours at price 40 with no arrival gives 80.
            Assert.Equal(80m, vm.TotalTotal);

            // Anonymous users and the PartnerPortal_User role are refused the WorkOrder action.
            // For a signed-in User the test expects no result, meaning the request is let through.
            TestApp.SignIn(0);
            Assert.IsType<HttpUnauthorizedResult>(TestApp.Authorize(TestApp.Ready(new PrintController(new LPrintOrder())), "WorkOrder"));
            TestApp.SignIn(3, "PartnerPortal_User");
            Assert.IsType<HttpUnauthorizedResult>(TestApp.Authorize(TestApp.Ready(new PrintController(new LPrintOrder())), "WorkOrder"));
            TestApp.SignIn(2, "User");
            Assert.Null(TestApp.Authorize(TestApp.Ready(new PrintController(new LPrintOrder())), "WorkOrder"));
        }

        [Fact]
        public void DisapprovedEditResolvesTheOpenDisapproval()
        {
            TestApp.SignIn(2, "Admin");
            var o = TestApp.Order(TestApp.Partner().PartnerId, change: x => { x.FinishedBy = 2; x.Approved = true; x.ApprovedBy = "Ann"; });
            TestApp.Add(new OrderWhatWasMade { OrderId = o.OrderId, Section = "Hall", Hours = 2 });
            // The order starts approved and with a work line, so the edit below has something to
            // reopen and change.
            Assert.True(new LOrder().Disapprove(o.OrderId, "Ann", "Too many hours"));
            var index = (List<DisapprovedIndexVM>)((ViewResult)TestApp.Ready(new DisapprovedOrdersController()).Index()).Model;
            Assert.Equal("Too many hours", index.Single().Disapproved.Reason);
            var vm = (OneStepVM)((ViewResult)TestApp.Ready(new DisapprovedOrdersController()).Edit(o.OrderId)).Model;
            // Only the hours change, from 2 to 1, so the assertions can tell the edited line from
            // the stored one.
            vm.MadeVM[0].Hours = 1;

            Assert.Equal("Index", Action(TestApp.Ready(new DisapprovedOrdersController()).Edit(vm)));

            var saved = Load(o.OrderId);
            // Saving the edit clears Approved and marks the open disapproval resolved by the
            // signed-in user.
            Assert.False(saved.Approved);
            Assert.Equal(1m, saved.Made.Single().Hours);
            using (var db = new DataContext())
                Assert.Equal(2, db.Disapproved.Single(x => x.Resolved).ResolvedBy);
            // With no open disapproval left, Index returns a null model instead of an empty list.
            Assert.Null(((ViewResult)TestApp.Ready(new DisapprovedOrdersController()).Index()).Model);
            var again = TestApp.Ready(new DisapprovedOrdersController());
            // Editing again fails with an error because the only disapproval is already resolved.
            again.Edit(vm);
            Assert.Equal(Ress.Ress.Error, again.TempData["Err"]);
        }
    }
}
