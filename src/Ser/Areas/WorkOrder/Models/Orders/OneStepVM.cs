/*
 * Holds the input for creating and completing an order in one form: service, partner, text fields,
 * date, work items, amounts, materials and an e-mail option. CreateMapp maps Order to this type.
 * The service list comes from ServiceDropDownResolver, the date from TodayResolver, the work items
 * from MadeVMResolver, and the partner as its friendly name. The reverse map skips Partner and
 * Service, whose types here differ from the order's, and copies the remaining members by name.
 */
using Ser.Interfaces.AutoMapper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Web;

namespace Ser.Areas.WorkOrder.Models.Orders
{
    public class OneStepVM : ICustomMapps
    {
        [Display(Name = "Id", ResourceType = typeof(Ress.Ress))]
        public int OrderId { get; set; }


        [Required(ErrorMessage = "")]
        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public int ServiceId { get; set; }
        [NotMapped]
        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public List<Ser.Models.MyHelpers.DropDown> Service { get; set; }


        /// <summary>
        /// Display text only, read from Partner.FriendlyName; PartnerId is the required value that
        /// travels back to the order.
        /// </summary>
        [NotMapped]
        [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
        public string Partner { get; set; }
        [Required]
        [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
        public int PartnerId { get; set; }

        [Display(Name = "Title", ResourceType = typeof(Ress.Ress))]
        public string Title { get; set; }

        [Display(Name = "Fault", ResourceType = typeof(Ress.Ress))]
        public string Fault { get; set; }

        [Display(Name = "Note", ResourceType = typeof(Ress.Ress))]
        public string Note { get; set; }

        [DataType(DataType.Date)]
        [Display(Name = "ForDate", ResourceType = typeof(Ress.Ress))]
        [DisplayFormat(DataFormatString = "{0:dd.MM.yyyy}")]
        public DateTime ForDate { get; set; }

        /// <summary>
        /// Filled by MadeVMResolver in the forward map; the reverse map has no rule for it, so it
        /// is left to matching by name.
        /// </summary>
        public List<WhatWasMadeVM> MadeVM { get; set; }
        [DataType(DataType.Currency)]
        [Display(Name = "Total", ResourceType = typeof(Ress.Ress))]
        public decimal? Total { get; set; }
        [DataType(DataType.Currency)]
        [Display(Name = "Arrival", ResourceType = typeof(Ress.Ress))]
        public decimal? Arrival { get; set; }

        /// <summary>
        /// Has no resolver in this type's map, unlike in the list models, so it is filled only if a
        /// by-name match exists.
        /// </summary>
        [Display(Name = "MaterialNames", ResourceType = typeof(Ress.Ress))]
        public List<Ser.Models.MyHelpers.DropDown> MaterialNames { get; set; }


        [Display(Name = "DontSendEmail", ResourceType = typeof(Ress.Ress))]
        public bool DontSendEmail { get; set; }





        public void CreateMapp(AutoMapper.IMapperConfigurationExpression configuration)
        {
            configuration.CreateMap<Ser.Models.Order, OneStepVM>()
                .ForMember(d => d.Service, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.ServiceDropDownResolver>())
                .ForMember(d => d.ForDate, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.TodayResolver>())
                .ForMember(d => d.MadeVM, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.MadeVMResolver>())
                .ForMember(d => d.Partner, o => o.MapFrom(x => x.Partner.FriendlyName));
            configuration.CreateMap<OneStepVM,Ser.Models.Order>()
                .ForMember(d => d.Partner, o => o.Ignore())
                .ForMember(d => d.Service, o => o.Ignore());
        }
    }
}
