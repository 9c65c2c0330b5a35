/*
 * Serves the finance screens for work orders by reading orders, partners and materials through the
 * injected IWorkOrders and locally created LPartner and LOrder helpers, then passing results to
 * views through ViewBag or view models. Listing filters orders by date range, status and partner
 * and adds a finance sum. Invoicing takes selected order ids, shows partner names and materials,
 * then marks those orders invoiced on post. Failed invoicing steps redirect to Index with an error
 * message in TempData.
 */
using Ser.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using AutoMapper;
using Ser.Models;
using Ser.Areas.WorkOrder.Models.Values;
using Ser.Areas.WorkOrder.Models.Finances;
using Ser.Areas.WorkOrder.Interfaces;
using Ser.Logic;
using Ser.Areas.WorkOrder.Models.Orders;

namespace Ser.Areas.WorkOrder.Controllers
{
    [Authorize(Roles = "SysAdmin,Admin,Demo")]
    public class FinancesController : Controller
    {
        IWorkOrders ifc;
        LPartner lPartner = new LPartner();
        LService lService = new LService();
        LOrder lOrder = new LOrder();

        public FinancesController(IWorkOrders _ifc)
        {
            ifc = _ifc;
        }

        public ActionResult Index(DateTime? dateFrom, DateTime? dateTo, int status = 5, int partner = 0)
        {
            // Missing dates default to the month ending today, so a bare request lists the last
            // month of orders.
            if (!dateTo.HasValue)
                ViewBag.DateTo = dateTo = DateTime.Today;
            else
                ViewBag.DateTo = dateTo;

            if (!dateFrom.HasValue)
                ViewBag.DateFrom = dateFrom = DateTime.Today.AddMonths(-1);
            else
                ViewBag.DateFrom = dateFrom;


            ViewBag.PartnerDropDown = lPartner.GetDropDown(partner);
            ViewBag.Status = status;
            ViewBag.Partner = partner;
            var model = ifc.GetList(dateFrom, dateTo, status, partner, 0, 999, 1);
            ViewBag.Sum = ifc.SumOfFinances(model);
            // Replaces the raw status stored above with the value from GetStatus6, so the view
            // sees that value and not the integer.
            ViewBag.Status = lOrder.GetStatus6(status);
                

            return View(model);
        }

        public ActionResult Invoice(int[] ids, DateTime from, DateTime to)
        {
            // A null or empty id array skips building the view and redirects to Index with an
            // error.
            if (ids != null && ids.Length > 0)
            {
                var model = ifc.GetOrdersByIds(ids);

                // Grouping yields one entry per distinct partner, so orders from partners 3, 3 and
                // 7 produce two names.
                var groups = model.GroupBy(x => x.PartnerId).Select(x => new PartnerOrderCount<int, int>(x.Key, x.Count()));

                var partnerNames = new List<String>();
                foreach (var p in groups)
                {
                    var partner = lPartner.GetSingle(p.partner);
                    partnerNames.Add(partner.Name);
                }

                GroupInvoiceOrdersVM vm = new GroupInvoiceOrdersVM
                {
                    Orders = model,
                    Ids = ids.IntArrayToStringSort(true),
                    PartnerNames = partnerNames,
                    SumOfFinances = ifc.SumOfFinances(model),
                    From = from,
                    To = to,
                    Mat = lOrder.GetMaterial(ids.IntArrayToStringSort(true)),

                };

                return View(vm);
            }

            TempData["Err"] = Ress.Ress.Error;
            return RedirectToAction("Index");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult CompleteInvoicing(string Ids, string Invoice)
        {
            if(!String.IsNullOrWhiteSpace(Ids))
            {
                // Only a blank Ids fails outright; a blank invoice number still completes
                // invoicing and is recorded as "x".
                if (String.IsNullOrWhiteSpace(Invoice))
                    Invoice = "x";

                // A false result falls through to the error redirect below.
                if (ifc.CompleteInvoicing(Ids, Invoice))
                {
                    TempData["Mes"] = Ress.Ress.Sucess;
                    return RedirectToAction("Index");
                }
            }
            TempData["Err"] = Ress.Ress.Error;
            return RedirectToAction("Index");
        }

        public ActionResult ListInvoices(int? year, int? partner, string invoice="")
        {
            var defYear = DateTime.Today.Year;
            // A null year compares false, as does 2000 or lower, so both use the current year.
            if (year > 2000)
                defYear = year.Value;

            ViewBag.Year = defYear;
            ViewBag.PartnerDropDown = lPartner.GetDropDown(partner);
            ViewBag.Partner = partner;

            // A null partner also compares false, returning the view with no model or invoice
            // list.
            if (partner > 0)
            {
                // The "1.1.year" string is parsed with the current culture to get the start of the
                // chosen year.
                ViewBag.Invoices = lOrder.GetInvoices(DateTime.Parse("1.1." + defYear.ToString()), partner.Value);
                if (!String.IsNullOrWhiteSpace(invoice))
                {
                    var ord = lOrder.GetOrdersByInvoice(invoice);
                    // An invoice with no matching orders falls back to the empty view.
                    if(ord!=null && ord.Count>0)
                    {
                        var model = Mapper.Map<List<Order>,List<ListOrdersVM>>(ord);
                        ViewBag.Sum = ifc.SumOfFinances(model);
                        ViewBag.Material = lOrder.GetMaterial(ord.Select(x => x.OrderId).ToList());
                        return View(model);
                    }
                }
            }
            return View();
        }
    }
}
