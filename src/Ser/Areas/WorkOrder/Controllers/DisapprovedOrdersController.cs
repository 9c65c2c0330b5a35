/*
 * Serves the screens for orders with open disapprovals: Index lists the view models from
 * lWorkOrders.GetDisapproved, the GET Edit loads one order as a OneStepVM, and the POST Edit hands
 * the form to ResolveDisapproved. After a successful resolve it sends emails and returns to the
 * list; otherwise it redisplays the form.
 */
using Ser.Areas.WorkOrder.Models.DisapprovedOrders;
using Ser.Areas.WorkOrder.Models.Orders;
using Ser.Controllers;
using Ser.Logic;
using Ser.Models.MyHelpers;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Ser.Areas.WorkOrder.Controllers {
    [Authorize(Roles = "SysAdmin,Admin,Demo")]
    public class DisapprovedOrdersController : Controller {
        private Logic.LWorkOrders lWorkOrders = new Logic.LWorkOrders();
        private LService lService = new LService();

        public ActionResult Index() {

            List<DisapprovedIndexVM> vms = lWorkOrders.GetDisapproved();
            return View(vms);
        }

        public ActionResult Edit(int id) {
            // Ids of zero or below never reach the logic layer and go back to the list.
            if (id > 0) {
                return View(lWorkOrders.GetOneStepVM(id));
            }
            return RedirectToAction("Index");
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(OneStepVM vm) {
            if (ModelState.IsValid && vm != null) {
                if (lWorkOrders.ResolveDisapproved(vm)) {
                    // The authorization email is optional, and a failed send only records an error
                    // message. The resolve still counts as a success, so the master mail is still
                    // sent and both Err and Mes may be set.
                    if (vm.DontSendEmail == false) {
                        if (!EmailController.OrderForAuthorization(vm.OrderId)) {
                            TempData["Err"] = Ress.Ress.ErrorSendEmail;
                        }
                    }
                    //notification
                    EmailController.SendMasterMail(vm.OrderId);
                    TempData["Mes"] = Ress.Ress.Sucess;
                    return RedirectToAction("Index");
                }
            }
            TempData["Err"] = Ress.Ress.Error;
            // Rebuilds the service drop-down from the selected ServiceId before the form is shown
            // again.
            vm.Service = lService.GetDropDown(vm.ServiceId);
            return View(vm);
        }
    }
}
