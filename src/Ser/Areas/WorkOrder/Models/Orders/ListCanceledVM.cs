/*
 * Carries one order for the list of canceled orders: ids and names of service and partner, the
 * people involved, date, approval, amounts, work items and the cancellation details. CreateMapp
 * registers an AutoMapper map from Ser.Models.Order. Service and partner names are read through
 * the order's navigation properties, and the people, materials, disapproval, canceller name and
 * work items come from resolver classes. Members with no ForMember rule, such as OrderId, Title,
 * Fault, ForDate, Total and StornoReason, are matched by name. Each label is looked up in the
 * Ress.Ress resource by the key in its Display attribute.
 */
using Ser.Interfaces.AutoMapper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web;

namespace Ser.Areas.WorkOrder.Models.Orders
{
    public class ListCanceledVM : ICustomMapps
    {

        [Display(Name = "Id", ResourceType = typeof(Ress.Ress))]
        public int OrderId { get; set; }

        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public int ServiceId { get; set; }
        /// <summary>
        /// Uses the same label key as ServiceId, so the id and the name appear under one caption.
        /// </summary>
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


        /// <summary>
        /// Shows two-digit day, two-digit month and four-digit year separated by dots; any time
        /// part of the value is not displayed.
        /// </summary>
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
        [DataType(DataType.Currency)]
        [Display(Name = "Arrival", ResourceType = typeof(Ress.Ress))]
        public decimal? Arrival { get; set; }

        /// <summary>
        /// Has no Display attribute, so label helpers fall back to the member name; its value is
        /// set only by DisapprovedResolver.
        /// </summary>
        public bool Disapproved { get; set; }

        [Display(Name = "Invoice", ResourceType = typeof(Ress.Ress))]
        public string Invoice { get; set; }

        public List<WhatWasMadeVM> MadeVM { get; set; }

        /// <summary>
        /// Nullable id, while StornoByName, under the same label key, holds whatever
        /// StornoByResolver returns rather than a lookup of this id done here.
        /// </summary>
        [Display(Name = "StornoBy", ResourceType = typeof(Ress.Ress))]
        public int? StornoBy { get; set; }
        [Display(Name = "StornoBy", ResourceType = typeof(Ress.Ress))]
        public string StornoByName { get; set; }

        [DataType(DataType.MultilineText)]
        [Display(Name = "StornoReason", ResourceType = typeof(Ress.Ress))]
        public string StornoReason { get; set; }

        [Display(Name = "Note", ResourceType = typeof(Ress.Ress))]
        public string Note { get; set; }








        /// <summary>
        /// Only adds a map to the configuration passed in and returns nothing, so it has to run
        /// before the mapper is built from that configuration.
        /// </summary>
        public void CreateMapp(AutoMapper.IMapperConfigurationExpression configuration)
        {
            // Each ForMember replaces the by-name match for one destination member; resolvers
            // given by type are created by AutoMapper when an order is mapped, not when this map
            // is registered.
            configuration.CreateMap<Ser.Models.Order, ListCanceledVM>()
                  .ForMember(d => d.ServiceName, o => o.MapFrom(x => x.Service.Name))
                  .ForMember(d => d.PartnerFriendlyName, o => o.MapFrom(x => x.Partner.FriendlyName))
                  .ForMember(d => d.EnteredBy, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.EnteredByResolver>())
                  .ForMember(d => d.OnTheCase, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.OnTheCaseResolver>())
                  .ForMember(d => d.FinishedBy, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.FinishedByResolver>())
                  .ForMember(d => d.MaterialNames, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.MaterialNamesResolver>())
                  .ForMember(d => d.Disapproved, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.DisapprovedResolver>())
                  .ForMember(d => d.StornoByName, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.StornoByResolver>())
                  .ForMember(d => d.MadeVM, o => o.MapFrom<Areas.WorkOrder.Logic.Resolvers.MadeVMResolver>());
        }

    }
}
