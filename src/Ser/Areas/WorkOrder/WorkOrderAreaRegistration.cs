/*
 * Registers the WorkOrder MVC area and its default route, which sends
 * WorkOrder/{controller}/{action}/{id} URLs to the named controller, with the action defaulting to
 * Index and id optional.
 */
using System.Web.Mvc;

namespace Ser.Areas.WorkOrder
{
    public class WorkOrderAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "WorkOrder";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "WorkOrder_default",
                "WorkOrder/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
