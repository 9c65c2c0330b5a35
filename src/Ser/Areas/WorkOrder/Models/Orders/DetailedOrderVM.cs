/*
 * Presents an Order in detail, including finance figures, a price breakdown and the work and
 * material lists, and CreateMapp registers the AutoMapper map from Order that fills it. Service
 * and partner names come through navigation properties. People's names, materials, price, grand
 * total, work lines and the ShowFinances flag come from the shared resolvers, and the rest is
 * matched by name. CompleteWorkOrderVM and PrintOrderDetailsVM use several of the same resolvers,
 * so a change to one of them reaches every map that uses it.
 */
using AutoMapper;
using static Ser.Areas.WorkOrder.Logic.Resolvers;
using Ser.Interfaces.AutoMapper;
using Ser.Models;
using Ser.Models.MyHelpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Ser.Areas.WorkOrder.Models.Orders
{
    public class DetailedOrderVM:ICustomMapps
    {
        [Display(Name = "Id", ResourceType = typeof(Ress.Ress))]
        public int OrderId { get; set; }

        /// <summary>
        /// Unlike in CompleteWorkOrderVM, ServiceId carries no [Required] here, so validating this
        /// model does not demand it.
        /// </summary>
        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public int ServiceId { get; set; }

        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public string ServiceName { get; set; }

        /// <summary>
        /// PartnerId and PartnerFriendlyName share the PartnerId label key. PartnerId is matched by
        /// name, while the friendly name is read through Order.Partner.
        /// </summary>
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

        /// <summary>
        /// ApprovedBy has no ForMember rule, so it is copied from the same-named Order member. The
        /// print model maps the same source explicitly into ApprovedByName.
        /// </summary>
        [Display(Name = "ApprovedBy", ResourceType = typeof(Ress.Ress))]
        public string ApprovedBy { get; set; }


        [Display(Name = "MaterialNames", ResourceType = typeof(Ress.Ress))]
        public List<DropDown> MaterialNames { get; set; }

        /// <summary>
        /// Total is nullable and copied by name, while TotalTotal below is non-nullable and
        /// computed by TotalTotalResolver. Both use the Total label key, so the two render under
        /// the same label text.
        /// </summary>
        [DataType(DataType.Currency)]
        [Display(Name = "Total", ResourceType = typeof(Ress.Ress))]
        public decimal? Total { get; set; }

        [DataType(DataType.Currency)]
        [Display(Name = "Total", ResourceType = typeof(Ress.Ress))]
        public decimal TotalTotal { get; set; }

        [DataType(DataType.Currency)]
        [Display(Name = "Arrival", ResourceType = typeof(Ress.Ress))]
        public decimal? Arrival { get; set; }

        [Display(Name = "Made", ResourceType = typeof(Ress.Ress))]
        public PriceForOrderVM PriceVM { get; set; }

        /// <summary>
        /// ShowFinances has no Display attribute and gets its value only from ShowFinancesResolver
        /// in CreateMapp.
        /// </summary>
        public bool ShowFinances { get; set; }

        public List<Orders.WhatWasMadeVM> MadeVM { get; set; }

        /// <summary>
        /// The invoice number, copied by name from Order; the print sheet maps it to a bool that
        /// tells whether the order has one.
        /// </summary>
        [Display(Name = "Invoice", ResourceType = typeof(Ress.Ress))]
        public string Invoice { get; set; }

        /// <summary>
        /// Compared with CompleteWorkOrderVM, this map has no Service dropdown rule and adds
        /// PriceVM, TotalTotal and ShowFinances.
        /// </summary>
        public void CreateMapp(IMapperConfigurationExpression configuration)
        {
            configuration.CreateMap<Order, DetailedOrderVM>()
                .ForMember(d => d.ServiceName, o => o.MapFrom(x => x.Service.Name))
                .ForMember(d => d.PartnerFriendlyName, o => o.MapFrom(x => x.Partner.FriendlyName))
                .ForMember(d => d.EnteredBy, o => o.MapFrom<EnteredByResolver>())
                .ForMember(d => d.OnTheCase, o => o.MapFrom<OnTheCaseResolver>())
                .ForMember(d => d.FinishedBy, o => o.MapFrom<FinishedByResolver>())
                .ForMember(d => d.MaterialNames, o => o.MapFrom<MaterialNamesResolver>())
                .ForMember(d => d.PriceVM, o => o.MapFrom<PriceVMResolver>())
                .ForMember(d => d.TotalTotal, o => o.MapFrom<TotalTotalResolver>())
                .ForMember(d => d.MadeVM, o => o.MapFrom<MadeVMResolver>())
                .ForMember(d => d.ShowFinances, o => o.MapFrom<ShowFinancesResolver>());
        }
    }
}
