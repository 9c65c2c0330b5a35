/*
 * Renders a printable work order. The action asks the injected IPrintOrder for the order's view
 * model and answers 404 for a non-positive id or when none comes back.
 */
using Ser.Areas.WorkOrder.Interfaces;
using System.Web.Mvc;

namespace Ser.Areas.WorkOrder.Controllers
{
    [Authorize(Roles = "SysAdmin,Admin,User,Demo")]
    public class PrintController : Controller
    {
        IPrintOrder ifc;
        public PrintController(IPrintOrder _ifc)
        {
            ifc = _ifc;
        }

        public ActionResult WorkOrder(int id)
        {
            if (id > 0)
            {
                var vm = ifc.GetOrderVM(id);
                if (vm != null)
                {
                    return View(vm);
                }
            }
            return HttpNotFound();
        }
    }
}
