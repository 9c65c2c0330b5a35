/*
 * Shapes an Order for a printable sheet. It holds the service name, person names, approval and
 * invoice state, totals, price breakdown, work lines, materials, partner and company details, and
 * CreateMapp registers the AutoMapper map from Order that fills them. Members whose names differ
 * from the other order models, such as EnteredByName and Materials, are bound explicitly to the
 * shared resolvers or source members. OrderId, Title, Fault, ForDate, Approved, Total, Arrival and
 * Partner are left to same-name matching.
 */
using AutoMapper;
using static Ser.Areas.WorkOrder.Logic.Resolvers;
using Ser.Interfaces.AutoMapper;
using Ser.Models;
using Ser.Models.MyHelpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Ser.Areas.WorkOrder.Models.Print
{
    public class PrintOrderDetailsVM:ICustomMapps
    {
        [Display(Name = "Id", ResourceType = typeof(Ress.Ress))]
        public int OrderId { get; set; }

        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public string ServiceName { get; set; }

        [Display(Name = "Title", ResourceType = typeof(Ress.Ress))]
        public string Title { get; set; }

        [DataType(DataType.MultilineText)]
        [Display(Name = "Fault", ResourceType = typeof(Ress.Ress))]
        public string Fault { get; set; }

        /// <summary>
        /// These three Name members are bound in CreateMapp to the same resolvers the order models
        /// use for EnteredBy, OnTheCase and FinishedBy.
        /// </summary>
        [Display(Name = "EnteredBy", ResourceType = typeof(Ress.Ress))]
        public string EnteredByName { get; set; }

        [Display(Name = "OnTheCase", ResourceType = typeof(Ress.Ress))]
        public string OnTheCaseName { get; set; }

        [Display(Name = "FinishedBy", ResourceType = typeof(Ress.Ress))]
        public string FinishedByName { get; set; }

        [DataType(DataType.Date)]
        [Display(Name = "ForDate", ResourceType = typeof(Ress.Ress))]
        [DisplayFormat(DataFormatString = "{0:dd.MM.yyyy}")]
        public DateTime ForDate { get; set; }

        [Display(Name = "Approved", ResourceType = typeof(Ress.Ress))]
        public bool Approved { get; set; }

        [Display(Name = "ApprovedBy", ResourceType = typeof(Ress.Ress))]
        public string ApprovedByName { get; set; }

        public List<Areas.WorkOrder.Models.Orders.WhatWasMadeVM> MadeVM { get; set; }

        public List<DropDown> Materials { get; set; }

        [DataType(DataType.Currency)]
        [Display(Name = "Total", ResourceType = typeof(Ress.Ress))]
        public decimal? Total { get; set; }

        [DataType(DataType.Currency)]
        [Display(Name = "Arrival", ResourceType = typeof(Ress.Ress))]
        public decimal? Arrival { get; set; }

        [DataType(DataType.Currency)]
        [Display(Name = "Total", ResourceType = typeof(Ress.Ress))]
        public decimal TotalTotal { get; set; }

        /// <summary>
        /// Invoice is a flag here: CreateMapp sets it to true for any non-null Order.Invoice and to
        /// false for null, so the sheet shows whether an invoice exists but not its number.
        /// </summary>
        [Display(Name = "Invoice", ResourceType = typeof(Ress.Ress))]
        public bool Invoice { get; set; }

        [Display(Name = "Made", ResourceType = typeof(Ress.Ress))]
        public Areas.WorkOrder.Models.Orders.PriceForOrderVM PriceVM { get; set; }
        /// <summary>
        /// Partner holds the Order's Partner entity type, filled by same-name matching, so the
        /// sheet can read partner fields directly.
        /// </summary>
        public Partner Partner { get; set; }
        /// <summary>
        /// Filled by CompanyDetailsResolver.
        /// </summary>
        public List<string> CompanyDetails { get; set; }
        public void CreateMapp(IMapperConfigurationExpression configuration)
        {
            // ApprovedByName is read directly from Order.ApprovedBy rather than through a
            // resolver. Materials receives the MaterialNamesResolver output that the other two
            // models put into MaterialNames.
            configuration.CreateMap<Order, PrintOrderDetailsVM>()
                .ForMember(d => d.ServiceName, o => o.MapFrom(x => x.Service.Name))
                .ForMember(d => d.EnteredByName, o => o.MapFrom<EnteredByResolver>())
                .ForMember(d => d.OnTheCaseName, o => o.MapFrom<OnTheCaseResolver>())
                .ForMember(d => d.FinishedByName, o => o.MapFrom<FinishedByResolver>())
                .ForMember(d => d.Materials, o => o.MapFrom<MaterialNamesResolver>())
                .ForMember(d => d.PriceVM, o => o.MapFrom<PriceVMResolver>())
                .ForMember(d => d.TotalTotal, o => o.MapFrom<TotalTotalResolver>())
                .ForMember(d=>d.CompanyDetails,o=>o.MapFrom<CompanyDetailsResolver>())
                .ForMember(d=>d.MadeVM,o=>o.MapFrom<MadeVMResolver>())
                .ForMember(d=>d.ApprovedByName,o=>o.MapFrom(x=>x.ApprovedBy))
                .ForMember(d=>d.Invoice,o=>o.MapFrom(x=>x.Invoice != null));
        }
    }
}
