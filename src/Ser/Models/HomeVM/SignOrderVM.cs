/*
 * Carries an order to a signing form, where a user approves it or gives a reason to disapprove,
 * next to read-only order details, prices and company details. Field labels come from the
 * Ress.Ress resource class through the Display attributes. CreateMapp registers the
 * Order-to-SignOrderVM map. Derived names, lists and totals are filled by resolvers imported
 * statically from Resolvers, and members without a ForMember rule are left to AutoMapper's name
 * matching.
 */
using static Ser.Areas.WorkOrder.Logic.Resolvers;
using Ser.Areas.WorkOrder.Models.Orders;
using Ser.Interfaces.AutoMapper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Ser.Models.HomeVM
{
    /// <summary>
    /// Implementing ICustomMapps lets this view model supply its own AutoMapper configuration
    /// through CreateMapp.
    /// </summary>
    public class SignOrderVM : ICustomMapps
    {
        /// <summary>
        /// This is input from the signer, and MultilineText makes editor templates render it as a
        /// text area.
        /// </summary>
        [Display(Name = "DisapproveReason", ResourceType = typeof(Ress.Ress))]
        [DataType(DataType.MultilineText)]
        public string DisapproveReason { get; set; }
        [Display(Name = "Approve", ResourceType = typeof(Ress.Ress))]
        public bool Approve { get; set; }
        [Display(Name = "Id", ResourceType = typeof(Ress.Ress))]
        public int OrderId { get; set; }
        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public string ServiceName { get; set; }
        [Display(Name = "Title", ResourceType = typeof(Ress.Ress))]
        public string Title { get; set; }
        [Display(Name = "Fault", ResourceType = typeof(Ress.Ress))]
        [DataType(DataType.MultilineText)]
        public string Fault { get; set; }
        [Display(Name = "EnteredBy", ResourceType = typeof(Ress.Ress))]
        public string EnteredByName { get; set; }
        [Display(Name = "OnTheCase", ResourceType = typeof(Ress.Ress))]
        public string OnTheCaseName { get; set; }
        [Display(Name = "FinishedBy", ResourceType = typeof(Ress.Ress))]
        public string FinishedByName { get; set; }
        /// <summary>
        /// The display format pads day and month to two digits and separates the parts with dots,
        /// with a four-digit year last.
        /// </summary>
        [Display(Name = "ForDate", ResourceType = typeof(Ress.Ress))]
        [DataType(DataType.Date)]
        [DisplayFormat(DataFormatString = "{0:dd.MM.yyyy}")]
        public DateTime ForDate { get; set; }
        [Display(Name = "Approved", ResourceType = typeof(Ress.Ress))]
        public bool Approved { get; set; }
        [Display(Name = "ApprovedBy", ResourceType = typeof(Ress.Ress))]
        public string ApprovedByName { get; set; }
        /// <summary>
        /// Filled by MadeVMResolver, while Materials below comes from MaterialNamesResolver as
        /// dropdown items.
        /// </summary>
        public List<WhatWasMadeVM> MadeVM { get; set; }
        public List<MyHelpers.DropDown> Materials { get; set; }
        [Display(Name = "Total", ResourceType = typeof(Ress.Ress))]
        [DataType(DataType.Currency)]
        public decimal? Total { get; set; }
        [Display(Name = "Arrival", ResourceType = typeof(Ress.Ress))]
        [DataType(DataType.Currency)]
        public decimal? Arrival { get; set; }
        /// <summary>
        /// Shares the "Total" resource key with Total, so both show the same label. Its value comes
        /// from TotalTotalResolver, and unlike Total and Arrival it is not nullable.
        /// </summary>
        [Display(Name = "Total", ResourceType = typeof(Ress.Ress))]
        [DataType(DataType.Currency)]
        public decimal TotalTotal { get; set; }
        /// <summary>
        /// True whenever the source order's Invoice is not null, as set by the map below.
        /// </summary>
        [Display(Name = "Invoice", ResourceType = typeof(Ress.Ress))]
        public bool Invoice { get; set; }
        [Display(Name = "Made", ResourceType = typeof(Ress.Ress))]
        public PriceForOrderVM PriceVM { get; set; }
        public Partner Partner { get; set; }
        public List<string> CompanyDetails { get; set; }
        /// <summary>
        /// Receives the configuration expression while AutoMapper is being set up, and adds this
        /// class's map to it.
        /// </summary>
        public void CreateMapp(AutoMapper.IMapperConfigurationExpression configuration)
        {
            // ServiceName is flattened from Order.Service.Name. An expression passed to MapFrom is
            // null-checked by AutoMapper, so a missing Service leaves ServiceName null instead of
            // throwing.
            configuration.CreateMap<Order, SignOrderVM>()
                .ForMember(d => d.ServiceName, o => o.MapFrom(x => x.Service.Name))
                .ForMember(d => d.EnteredByName, o => o.MapFrom<EnteredByResolver>())
                .ForMember(d => d.OnTheCaseName, o => o.MapFrom<OnTheCaseResolver>())
                .ForMember(d => d.FinishedByName, o => o.MapFrom<FinishedByResolver>())
                .ForMember(d => d.Materials, o => o.MapFrom<MaterialNamesResolver>())
                .ForMember(d => d.PriceVM, o => o.MapFrom<PriceVMResolver>())
                .ForMember(d => d.TotalTotal, o => o.MapFrom<TotalTotalResolver>())
                .ForMember(d => d.CompanyDetails, o => o.MapFrom<CompanyDetailsResolver>())
                .ForMember(d => d.MadeVM, o => o.MapFrom<MadeVMResolver>())
                .ForMember(d => d.ApprovedByName, o => o.MapFrom(x => x.ApprovedBy))
                .ForMember(d => d.Invoice, o => o.MapFrom(x => x.Invoice != null))
                ;
        }
    }
}
