/*
 * Holds the input for creating an order: the chosen service and partner ids, title, section, fault
 * and note. CreateMapp registers maps both ways with Ser.Models.Order. The forward map fills the
 * Service drop-down list through ServiceDropDownResolver. The reverse map copies the entered
 * values onto an order by name.
 */
using Ser.Interfaces.AutoMapper;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Web;

namespace Ser.Areas.WorkOrder.Models.Orders
{
    public class NewWorkOrderVM : ICustomMapps
    {
        [Required(ErrorMessage = "")]
        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public int ServiceId { get; set; }
        /// <summary>
        /// Choices offered for ServiceId; only the int id carries the selection and is required.
        /// </summary>
        [NotMapped]
        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public List<Ser.Models.MyHelpers.DropDown> Service { get; set; }

        [Required]
        [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
        public int PartnerId { get; set; }
        [NotMapped]
        [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
        public string Partner { get; set; }

        [Display(Name = "Title", ResourceType = typeof(Ress.Ress))]
        public string Title { get; set; }

        [Display(Name = "Section", ResourceType = typeof(Ress.Ress))]
        public string Section { get; set; }

        [Display(Name = "Fault", ResourceType = typeof(Ress.Ress))]
        public string Fault { get; set; }

        [Display(Name = "Note", ResourceType = typeof(Ress.Ress))]
        public string Note { get; set; }





        public void CreateMapp(AutoMapper.IMapperConfigurationExpression configuration)
        {
            configuration.CreateMap<Ser.Models.Order, NewWorkOrderVM>()
                .ForMember(d => d.Service, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.ServiceDropDownResolver>());
            // Partner and Service are ignored because here they are a string and a list, while on
            // Order they are objects with fields of their own, such as Partner.FriendlyName; only
            // by-name members such as PartnerId and ServiceId carry the choice across.
            configuration.CreateMap<NewWorkOrderVM,Ser.Models.Order>()
                .ForMember(d => d.Partner, o => o.Ignore())
                .ForMember(d => d.Service, o => o.Ignore());
        }
    }
}
