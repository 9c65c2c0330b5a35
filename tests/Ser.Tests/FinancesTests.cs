/*
 * Tests for the finance pages, all on one fresh database per test with user 1 signed in as Admin.
 * Each test first builds finished orders for one or two partners through the Finished helper. It
 * then drives the controller actions in the order a user would: Index to list and sum, Invoice to
 * gather chosen orders, CompleteInvoicing to stamp an invoice number, and ListInvoices to find
 * that number again. Results are checked from view models, ViewBag values, TempData messages and
 * the Invoice column read back from the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Ser.Areas.WorkOrder.Controllers;
using Ser.Areas.WorkOrder.Logic;
using Ser.Areas.WorkOrder.Models.Finances;
using Ser.Areas.WorkOrder.Models.Orders;
using Ser.Models;
using Xunit;

namespace Ser.Tests
{
    public class FinancesTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own empty database and
        /// the Admin sign-in.
        /// </summary>
        public FinancesTests() { TestApp.NewDb(); TestApp.SignIn(1, "Admin"); }

        private static FinancesController Finances() { return TestApp.Ready(new FinancesController(new LWorkOrders())); }

        private static Order Finished(int partnerId, decimal total)
        {
            // Marks the order as taken and finished by user 1 with the given total, plus one work
            // line of 2 hours; the tests expect such orders to show in the finance lists.
            var o = TestApp.Order(partnerId, change: x => { x.OnTheCase = 1; x.FinishedBy = 1; x.Total = total; });
            TestApp.Add(new OrderWhatWasMade { OrderId = o.OrderId, Section = "S", WhatWasMade = "W", Hours = 2 });
            return o;
        }

        /// <summary>
        /// A new context is used so the value comes from the database as the controller saved it,
        /// not from an entity still held in memory.
        /// </summary>
        private static string InvoiceOf(int id) { using (var db = new DataContext()) return db.Order.Find(id).Invoice; }

        [Fact]
        public void SelectInvoiceAndFindTheInvoice()
        {
            var p = TestApp.Partner();
            var a = Finished(p.PartnerId, 100);
            var b = Finished(p.PartnerId, 50);
            TestApp.Add(new OrderMaterial { OrderId = b.OrderId, Name = "Cable", Piece = 3 });
            var other = Finished(TestApp.Partner("Other").PartnerId, 10);

            // Filtered to partner p, so the other partner's order is left out and the sum is 100 +
            // 50 = 150.
            var index = (ViewResult)Finances().Index(null, null, 5, p.PartnerId);
            Assert.Equal(new[] { a.OrderId, b.OrderId }, ((List<ListOrdersVM>)index.Model).Select(x => x.OrderId).OrderBy(x => x).ToArray());
            Assert.Equal(150m, ((List<SumOfFinancesVM>)index.ViewBag.Sum).Single().Total);

            // The ids are passed as b, a, yet Ids comes back as "a,b", in ascending order of
            // creation.
            var invoice = (GroupInvoiceOrdersVM)((ViewResult)Finances().Invoice(new[] { b.OrderId, a.OrderId }, DateTime.Today.AddMonths(-1), DateTime.Today)).Model;
            Assert.Equal(new[] { "Partner A" }, invoice.PartnerNames);
            Assert.Equal(a.OrderId + "," + b.OrderId, invoice.Ids);
            Assert.Equal("Cable", invoice.Mat.Single().Name);

            // CompleteInvoicing takes the comma-joined Ids string that Invoice produced; orders
            // not in it keep a null invoice.
            Assert.IsType<RedirectToRouteResult>(Finances().CompleteInvoicing(invoice.Ids, "R-7"));
            Assert.Null(InvoiceOf(other.OrderId));

            var list = (ViewResult)Finances().ListInvoices(DateTime.Today.Year, p.PartnerId, "R-7");
            // The invoice list can hold nulls and repeats, so they are filtered out before
            // comparing.
            Assert.Equal(new[] { "R-7" }, ((List<string>)list.ViewBag.Invoices).Where(x => x != null).Distinct());
            Assert.Equal(2, ((List<ListOrdersVM>)list.Model).Count);
            Assert.Equal(150m, ((List<SumOfFinancesVM>)list.ViewBag.Sum).Single().Total);
        }

        [Fact]
        public void CompleteInvoicingStampsOnlyListedOrdersAndEmptyNumberBecomesX()
        {
            var p = TestApp.Partner();
            var a = Finished(p.PartnerId, 1);
            var b = Finished(p.PartnerId, 1);
            var c = Finished(p.PartnerId, 1);

            var f = Finances();
            // A number of only whitespace is stored as "x", and order b, not listed, stays null.
            f.CompleteInvoicing(a.OrderId + "," + c.OrderId, " ");
            Assert.Equal(new[] { "x", null, "x" }, new[] { InvoiceOf(a.OrderId), InvoiceOf(b.OrderId), InvoiceOf(c.OrderId) });
            Assert.Equal(Ress.Ress.Sucess, f.TempData["Mes"]);

            f = Finances();
            // An empty id string sets the error message instead of the success message.
            f.CompleteInvoicing("", "R-1");
            Assert.Equal(Ress.Ress.Error, f.TempData["Err"]);
            f = Finances();
            Assert.IsType<RedirectToRouteResult>(f.Invoice(new int[0], DateTime.Today, DateTime.Today));
            Assert.Equal(Ress.Ress.Error, f.TempData["Err"]);
        }

        [Fact]
        public void ListInvoicesListsNothingUntilPartnerChosen()
        {
            var p = TestApp.Partner();
            var a = Finished(p.PartnerId, 1);
            var b = Finished(p.PartnerId, 1);
            Finances().CompleteInvoicing(a.OrderId + "," + b.OrderId, "R-1");

            // Without year and partner nothing is listed, and the year falls back to the current
            // one.
            var none = (ViewResult)Finances().ListInvoices(null, null, "R-1");
            Assert.Null(none.Model);
            Assert.Null(none.ViewBag.Invoices);
            Assert.Equal(DateTime.Today.Year, none.ViewBag.Year);

            // With a partner chosen the invoice numbers are offered even for year 1999, but with
            // an empty number no orders are listed.
            var chosen = (ViewResult)Finances().ListInvoices(1999, p.PartnerId, "");
            Assert.Null(chosen.Model);
            Assert.Equal(new[] { "R-1" }, ((List<string>)chosen.ViewBag.Invoices).Where(x => x != null).Distinct());
        }
    }
}
