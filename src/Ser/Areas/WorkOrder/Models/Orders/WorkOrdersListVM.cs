/*
 * Flattens an Order into one row of a work-order list, with localized labels and display formats
 * per column. CreateMapp registers the AutoMapper map: service and partner names come from the
 * order's navigation properties, and the EnteredBy, OnTheCase, FinishedBy and MaterialNames
 * columns from resolvers in the statically imported Resolvers class. Members not configured there
 * are filled by AutoMapper's naming conventions from Order.
 */
using AutoMapper;
using Ress;
using static Ser.Areas.WorkOrder.Logic.Resolvers;
using Ser.Interfaces.AutoMapper;
using Ser.Models;
using Ser.Models.MyHelpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Ser.Areas.WorkOrder.Models.Orders
{
    public class WorkOrdersListVM : ICustomMapps
    {
        [Display(Name = "Id", ResourceType = typeof(Ress.Ress))]
        public int OrderId { get; set; }

        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public int ServiceId { get; set; }
        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public String ServiceName { get; set; }

        [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
        public int PartnerId { get; set; }
        [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
        public String PartnerFriendlyName { get; set; }

        [Display(Name = "Title", ResourceType = typeof(Ress.Ress))]
        public String Title { get; set; }

        [Display(Name = "Fault", ResourceType = typeof(Ress.Ress))]
        public String Fault { get; set; }

        [Display(Name = "Note", ResourceType = typeof(Ress.Ress))]
        public String Note { get; set; }

        /// <summary>
        /// Rendered as a dot-separated two-digit day and month with a four-digit year, then 24-hour
        /// hours and minutes.
        /// </summary>
        [Display(Name = "EnteredAt", ResourceType = typeof(Ress.Ress))]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd.MM.yyyy HH:mm}")]
        public DateTime EnteredAt { get; set; }

        [Display(Name = "EnteredBy", ResourceType = typeof(Ress.Ress))]
        public String EnteredBy { get; set; }

        [Display(Name = "OnTheCase", ResourceType = typeof(Ress.Ress))]
        public String OnTheCase { get; set; }

        [Display(Name = "FinishedBy", ResourceType = typeof(Ress.Ress))]
        public String FinishedBy { get; set; }

        /// <summary>
        /// Same day.month.year pattern as EnteredAt, without the time.
        /// </summary>
        [Display(Name = "ForDate", ResourceType = typeof(Ress.Ress))]
        [DataType(DataType.Date)]
        [DisplayFormat(DataFormatString = "{0:dd.MM.yyyy}")]
        public DateTime ForDate { get; set; }


        [Display(Name = "Approved", ResourceType = typeof(Ress.Ress))]
        public Boolean Approved { get; set; }

        [Display(Name = "MaterialNames", ResourceType = typeof(Ress.Ress))]
        public List<DropDown> MaterialNames { get; set; }


        public void CreateMapp(IMapperConfigurationExpression configuration)
        {
            configuration.CreateMap<Order, WorkOrdersListVM>()
                .ForMember(d => d.ServiceName, o => o.MapFrom(x => x.Service.Name))
                .ForMember(d => d.PartnerFriendlyName, o => o.MapFrom(x => x.Partner.FriendlyName))
                .ForMember(d => d.EnteredBy, o => o.MapFrom<EnteredByResolver>())
                .ForMember(d => d.OnTheCase, o => o.MapFrom<OnTheCaseResolver>())
                .ForMember(d => d.FinishedBy, o => o.MapFrom<FinishedByResolver>())
                .ForMember(d => d.MaterialNames, o => o.MapFrom<MaterialNamesResolver>());
        }
    }
}
