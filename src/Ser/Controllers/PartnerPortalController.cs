/*
 * Serves the partner portal, where users tied to a partner list their work orders, submit new
 * ones, approve or disapprove them and browse invoices. Index, approval and disapproval resolve
 * the signed-in user's partner through LPartner and pass it on or check it against the order.
 * Saving new orders goes through the injected IPartnerPortal, while approval and disapproval go
 * through LOrder. List and invoice totals come from LWorkOrders.SumOfFinances. Outcome messages
 * travel to the next request in TempData under "Mes" and "Err".
 */
using Microsoft.AspNet.Identity;
using Ser.Extensions;
using Ser.Interfaces;
using Ser.Logic;
using Ser.Models;
using Ser.Models.PartnerPortalVM;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;


namespace Ser.Controllers
{
    [Authorize(Roles = "SysAdmin,PartnerPortal_Admin,PartnerPortal_User")]
    public class PartnerPortalController : Controller
    {
        /// <summary>
        /// Supplied through the constructor and used for the order count in Index and for saving
        /// new orders.
        /// </summary>
        private Ser.Interfaces.IPartnerPortal ifc;
        /// <summary>
        /// These logic helpers are created with each controller instance rather than injected.
        /// </summary>
        private Areas.WorkOrder.Logic.LWorkOrders lWorkOrders = new Areas.WorkOrder.Logic.LWorkOrders();
        private Logic.LService lService = new Logic.LService();
        private LPartner lPartner = new LPartner();
        private LOrder lOrder = new LOrder();
        private LIdentity lIdentity = new LIdentity();


        public PartnerPortalController(IPartnerPortal _ifc) { ifc = _ifc; }

        // GET: PartnerPortal
        public ActionResult Index(DateTime? dateFrom, DateTime? dateTo, int status = 0)
        {
            // A user with no linked partner is sent to the login page instead of seeing any
            // orders.
            int? partnerId = lPartner.GetPartnerUserId();
            if (partnerId == null) return RedirectToAction("Login", "Account");

            // Missing dates default to the month ending today, and the values actually used go
            // into ViewBag so the filter form shows them.
            if (dateTo == null) { dateTo = DateTime.Today; ViewBag.DateTo = dateTo; }
            else ViewBag.DateTo = dateTo;
            if (dateFrom == null) { dateFrom = DateTime.Today.AddMonths(-1); ViewBag.DateFrom = dateFrom; }
            else ViewBag.DateFrom = dateFrom;
            ViewBag.Status = status;
            ViewBag.FinishedCount = ifc.NumberOfOrders(3);

            // The list is filtered by the date range, the status and the caller's partner id.
            var model = lWorkOrders.GetList(dateFrom, dateTo, status, partnerId.Value, 0, 999, 1);

            ViewBag.Sum = lWorkOrders.SumOfFinances(model);

            return View(model);
        }

        public ActionResult New()
        {
            Order order = new Order();
            NewOrderPartnerPortalVM vm = AutoMapper.Mapper.Map<Order, NewOrderPartnerPortalVM>(order);

            return View(vm);
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult New(NewOrderPartnerPortalVM vm)
        {

            if (ModelState.IsValid && vm != null)
            {
                int? Id = ifc.SaveNewWorkOrder(vm);
                if (Id != null && Id > 0)
                {
                    // A failed notification e-mail does not undo the save: the error is stored and
                    // the success message is still set, so both can appear after the redirect.
                    if (!EmailController.NewOrderNotifier(Id.Value))
                    {
                        TempData["Err"] = Ress.Ress.ErrorSendEmail;
                    }
                    TempData["Mes"] = Ress.Ress.Sucess;
                    return RedirectToAction("Index");
                }
            }
            // Reached when validation fails, the model is null or saving returns no positive id,
            // and the form is shown again with the entered values.
            TempData["Err"] = Ress.Ress.Error;
            return View(vm);

        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult _DisapproveOrder(int OrderId, string DisapproveReason, DateTime? dateFrom, DateTime? dateTo, int status)
        {
            string user = lIdentity.GetName();
            // Needs a positive id, a non-blank reason and a match between the order's PartnerId
            // and the caller's partner id before anything is changed.
            if (OrderId > 0 && !string.IsNullOrWhiteSpace(DisapproveReason) && lOrder.GetSingle(OrderId)?.PartnerId == lPartner.GetPartnerUserId())
            {
                if (lOrder.Disapprove(OrderId, user, DisapproveReason))
                {
                    TempData["Mes"] = Ress.Ress.Sucess;
                    // The list filters go back to Index on both outcomes, so the user returns to
                    // the same range and status.
                    return RedirectToAction("Index", new { dateFrom = dateFrom, dateTo = dateTo, status = status });
                }
            }
            TempData["Err"] = Ress.Ress.Error;
            return RedirectToAction("Index", new { dateFrom = dateFrom, dateTo = dateTo, status = status });
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult _ApproveOrder(int OrderId)
        {
            string user = lIdentity.GetName();

            // Answers with a small partial view instead of a redirect, one for success and one for
            // any failure, including an order that belongs to another partner.
            if (OrderId > 0 && lOrder.GetSingle(OrderId)?.PartnerId == lPartner.GetPartnerUserId())
            {
                if (lOrder.Approve(OrderId, user))
                {
                    return PartialView("_SucessGlyph");
                }
            }
            return PartialView("_ErrorGlyph");
        }

        /// <summary>
        /// Narrows the class-wide roles to SysAdmin and PartnerPortal_Admin.
        /// </summary>
        [Authorize(Roles = "SysAdmin,PartnerPortal_Admin")]
        public ActionResult Invoices(int? year, string invoice = "")
        {
            int defYear = DateTime.Today.Year;
            // A null year fails the lifted comparison, so the current year is used; year 1999 also
            // falls back, while 2023 is kept.
            if (year > 2000)
            {
                defYear = year.Value;
            }
            ViewBag.Year = defYear;
            // The invoice list starts at 1 January of the chosen year, where day and month are
            // both 1 in the parsed text. It belongs to the signed-in user's partner, or to partner
            // id 0 when none is linked.
            ViewBag.Invoices = lOrder.GetInvoices(DateTime.Parse("1.1." + defYear), lPartner.GetPartnerUserId(MyExtensions.StringToInt(HttpContext.User.Identity.GetUserId())).GetValueOrDefault());


            // When an invoice number is given and has orders, they are mapped to the work-order
            // list model and totalled; otherwise the view gets no model.
            if (!string.IsNullOrWhiteSpace(invoice))
            {
                var model = lOrder.GetOrdersByInvoice(invoice);
                if (model != null && model.Count > 0)
                {
                    var list = AutoMapper.Mapper.Map<List<Order>, List<Areas.WorkOrder.Models.Orders.ListOrdersVM>>(model);
                    ViewBag.Sum = lWorkOrders.SumOfFinances(list);

                    return View(list);
                }
            }

            return View();
        }
    }
}
