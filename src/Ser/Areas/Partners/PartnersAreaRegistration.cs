/*
 * Registers the Partners area so that URLs of the form Partners/{controller}/{action}/{id} reach
 * its controllers, with Index as the default action and id optional.
 */
using System.Web.Mvc;

namespace Ser.Areas.Partners
{
    public class PartnersAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "Partners";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            context.MapRoute(
                "Partners_default",
                "Partners/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
