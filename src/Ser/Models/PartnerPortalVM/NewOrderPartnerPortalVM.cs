/*
 * Form model for an order a partner enters through the portal. It holds the title, fault and
 * section, and registers AutoMapper maps in both directions between itself and Order.
 */
using AutoMapper;
using Ser.Interfaces.AutoMapper;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Ser.Models.PartnerPortalVM
{
    public class NewOrderPartnerPortalVM : ICustomMapps
    {
        [Display(Name = "Title", ResourceType = typeof(Ress.Ress))]
        public string Title { get; set; }

        [Display(Name = "Fault", ResourceType = typeof(Ress.Ress))]
        public string Fault { get; set; }

        [Display(Name = "Section", ResourceType = typeof(Ress.Ress))]
        public string Section { get; set; }

        /// <summary>
        /// AutoMapper matches members by name: Title and Fault copy in both directions. Section has
        /// no member of that name on Order, so it stays on the view model and is not copied.
        /// Mapping into a new Order leaves the remaining Order members at their defaults.
        /// </summary>
        public void CreateMapp(IMapperConfigurationExpression configuration)
        {
            configuration.CreateMap<Order, NewOrderPartnerPortalVM>();
            configuration.CreateMap<NewOrderPartnerPortalVM, Order>();
        }
    }
}
