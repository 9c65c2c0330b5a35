using AutoMapper;
using Ser.Interfaces;
using Ser.Logic;
using Ser.Models;
using Ser.Models.HomeVM;
using System.Web.Mvc;

namespace Ser.Controllers
{
    public class HomeController : Controller
    {
        private IOrder ifc = new LOrder();

        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// The page an OrderForAuthorization mail links to (anonymous); an unknown link answers 404.
        /// </summary>
        public ActionResult SignOrder(string id)
        {
            Order order = ifc.GetByLink(id);
            if (order == null)
                return HttpNotFound();
            return View(Mapper.Map<Order, SignOrderVM>(order));
        }

        /// <summary>
        /// Approves the order, or disapproves it with the reason; the partner is the one who signs.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult SignOrder(string id, SignOrderVM vm)
        {
            Order order = ifc.GetByLink(id);
            if (order == null)
                return HttpNotFound();
            string who = order.Partner.Name;
            if (vm.Approve ? ifc.Approve(order.OrderId, who) : ifc.Disapprove(order.OrderId, who, vm.DisapproveReason))
                TempData["Mes"] = Ress.Ress.Sucess;
            else
                TempData["Err"] = Ress.Ress.Error;
            return RedirectToAction("SignOrder", new { id = id });
        }
    }
}
