/*
 * Carries one order for the general order list, with the same core fields as the canceled list
 * plus price, grand total and finance data. CreateMapp registers a map from Ser.Models.Order.
 * Service and partner names are read through navigation properties, and the people, materials,
 * price, grand total, disapproval, work items and ShowFinances flag come from resolver classes.
 * The remaining members, such as OrderId, Title, ForDate, Total, Arrival and Invoice, are matched
 * by name. No reverse map to Order is registered here.
 */
using Ser.Interfaces.AutoMapper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web;

namespace Ser.Areas.WorkOrder.Models.Orders
{
    public class ListOrdersVM : ICustomMapps
    {

        [Display(Name = "Id", ResourceType = typeof(Ress.Ress))]
        public int OrderId { get; set; }

        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public int ServiceId { get; set; }
        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public string ServiceName { get; set; }

        [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
        public int PartnerId { get; set; }
        [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
        public string PartnerFriendlyName { get; set; }

        [Display(Name = "Title", ResourceType = typeof(Ress.Ress))]
        public string Title { get; set; }
        [DataType(DataType.MultilineText)]
        [Display(Name = "Fault", ResourceType = typeof(Ress.Ress))]
        public string Fault { get; set; }

        [Display(Name = "EnteredBy", ResourceType = typeof(Ress.Ress))]
        public string EnteredBy { get; set; }
        [Display(Name = "OnTheCase", ResourceType = typeof(Ress.Ress))]
        public string OnTheCase { get; set; }
        [Display(Name = "FinishedBy", ResourceType = typeof(Ress.Ress))]
        public string FinishedBy { get; set; }


        [DataType(DataType.Date)]
        [Display(Name = "ForDate", ResourceType = typeof(Ress.Ress))]
        [DisplayFormat(DataFormatString = "{0:dd.MM.yyyy}")]
        public DateTime ForDate { get; set; }



        [Display(Name = "Approved", ResourceType = typeof(Ress.Ress))]
        public bool Approved { get; set; }
        [Display(Name = "ApprovedBy", ResourceType = typeof(Ress.Ress))]
        public string ApprovedBy { get; set; }

        [Display(Name = "MaterialNames", ResourceType = typeof(Ress.Ress))]
        public List<Ser.Models.MyHelpers.DropDown> MaterialNames { get; set; }

        [DataType(DataType.Currency)]
        [Display(Name = "Total", ResourceType = typeof(Ress.Ress))]
        public decimal? Total { get; set; }

        /// <summary>
        /// Non-nullable, unlike Total, so it always holds a number; it is filled only by
        /// TotalTotalResolver and shares Total's label key, so both appear under the same caption.
        /// </summary>
        [DataType(DataType.Currency)]
        [Display(Name = "Total", ResourceType = typeof(Ress.Ress))]
        public decimal TotalTotal { get; set; }

        
        [DataType(DataType.Currency)]
        [Display(Name = "Arrival", ResourceType = typeof(Ress.Ress))]
        public decimal? Arrival { get; set; }

        /// <summary>
        /// Built by PriceVMResolver and labeled with the Made key rather than a price key; views
        /// reading Hours or Price through it depend on the resolver setting this object.
        /// </summary>
        [Display(Name = "Made", ResourceType = typeof(Ress.Ress))]
        public PriceForOrderVM PriceVM { get; set; }

        /// <summary>
        /// Has no Display attribute and is set only by ShowFinancesResolver, which runs per order,
        /// so its value can differ between rows of the same list.
        /// </summary>
        public bool ShowFinances { get; set; }
        
        public bool Disapproved { get; set; }

        [Display(Name = "Invoice", ResourceType = typeof(Ress.Ress))]
        public string Invoice { get; set; }

        public List<WhatWasMadeVM> MadeVM { get; set; }





        public void CreateMapp(AutoMapper.IMapperConfigurationExpression configuration)
        {
            // Compared with the canceled-list map, this one has no canceller name to fill and adds
            // PriceVM, TotalTotal and ShowFinances.
            configuration.CreateMap<Ser.Models.Order, ListOrdersVM>()
                  .ForMember(d => d.ServiceName, o => o.MapFrom(x => x.Service.Name))
                  .ForMember(d => d.PartnerFriendlyName, o => o.MapFrom(x => x.Partner.FriendlyName))
                  .ForMember(d => d.EnteredBy, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.EnteredByResolver>())
                  .ForMember(d => d.OnTheCase, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.OnTheCaseResolver>())
                  .ForMember(d => d.FinishedBy, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.FinishedByResolver>())
                  .ForMember(d => d.MaterialNames, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.MaterialNamesResolver>())
                  .ForMember(d => d.PriceVM, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.PriceVMResolver>())
                  .ForMember(d => d.TotalTotal, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.TotalTotalResolver>())
                  .ForMember(d => d.Disapproved, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.DisapprovedResolver>())
                  .ForMember(d => d.MadeVM, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.MadeVMResolver>())
                  .ForMember(d => d.ShowFinances, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.ShowFinancesResolver>());
        }
    }
}
