/*
 * Carries an Order into the completion form: the properties hold the order's service, people,
 * date, amounts, storno fields and lists, and CreateMapp registers the AutoMapper map from Order
 * that fills them. Service and partner names are read through navigation properties. The person
 * names, service dropdown, work lines and material list come from the resolvers imported from
 * Ser.Areas.WorkOrder.Logic.Resolvers. Members without a rule are left to AutoMapper's same-name
 * matching. CreateMapp must have run on the configuration before an Order is mapped to this type.
 */
using AutoMapper;
using static Ser.Areas.WorkOrder.Logic.Resolvers;
using Ser.Interfaces.AutoMapper;
using Ser.Models;
using Ser.Models.MyHelpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Ser.Areas.WorkOrder.Models.Orders
{
    /// <summary>
    /// The ICustomMapps contract is met by CreateMapp below; every other member is a plain settable
    /// property used by views and model binding.
    /// </summary>
    public class CompleteWorkOrderVM : ICustomMapps
    {
        /// <summary>
        /// Each Display attribute names a key in the Ress.Ress resource class, so labels come from
        /// resources. ServiceId, ServiceName and Service share the ServiceId key and so show the
        /// same label text.
        /// </summary>
        [Display(Name = "Id", ResourceType = typeof(Ress.Ress))]
        public int OrderId { get; set; }

        /// <summary>
        /// On a non-nullable int, [Required] makes validation fail when the posted form carries no
        /// ServiceId value.
        /// </summary>
        [Required]
        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public int ServiceId { get; set; }

        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public string ServiceName { get; set; }


        /// <summary>
        /// [NotMapped] is the Entity Framework schema attribute; the AutoMapper map still fills
        /// this list, through ServiceDropDownResolver.
        /// </summary>
        [NotMapped]
        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public List<DropDown> Service { get; set; }

        [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
        public string PartnerFriendlyName { get; set; }

        [Display(Name = "Title", ResourceType = typeof(Ress.Ress))]
        public string Title { get; set; }

        [Display(Name = "Fault", ResourceType = typeof(Ress.Ress))]
        public string Fault { get; set; }

        [Display(Name = "Note", ResourceType = typeof(Ress.Ress))]
        public string Note { get; set; }

        [Display(Name = "Serial", ResourceType = typeof(Ress.Ress))]
        public string Serial { get; set; }

        [Display(Name = "EnteredBy", ResourceType = typeof(Ress.Ress))]
        public string EnteredBy { get; set; }

        [Display(Name = "OnTheCase", ResourceType = typeof(Ress.Ress))]
        public string OnTheCase { get; set; }

        [Display(Name = "FinishedBy", ResourceType = typeof(Ress.Ress))]
        public string FinishedBy { get; set; }


        /// <summary>
        /// The format prints a two-digit day, a two-digit month and a four-digit year, separated by
        /// dots. Without ApplyFormatInEditMode it applies only to display, not to editor input.
        /// </summary>
        [DataType(DataType.Date)]
        [Display(Name = "ForDate", ResourceType = typeof(Ress.Ress))]
        [DisplayFormat(DataFormatString = "{0:dd.MM.yyyy}")]
        public DateTime ForDate { get; set; }

        [Display(Name = "Approved", ResourceType = typeof(Ress.Ress))]
        public bool Approved { get; set; }

        public List<Orders.WhatWasMadeVM> MadeVM { get; set; }

        /// <summary>
        /// Total is nullable, so an order with no amount renders an empty currency field rather
        /// than zero.
        /// </summary>
        [DataType(DataType.Currency)]
        [Display(Name = "Total", ResourceType = typeof(Ress.Ress))]
        public decimal? Total { get; set; }

        [DataType(DataType.Currency)]
        [Display(Name = "Arrival", ResourceType = typeof(Ress.Ress))]
        public decimal? Arrival { get; set; }
        [NotMapped]
        public string AccessLink { get; set; }

        [NotMapped]
        public bool Storno { get; set; }

        [Display(Name = "StornoBy", ResourceType = typeof(Ress.Ress))]
        public int? StornoBy { get; set; }


        [DataType(DataType.MultilineText)]
        [Display(Name = "StornoReason", ResourceType = typeof(Ress.Ress))]
        public string StornoReason { get; set; }

        [Display(Name = "Special", ResourceType = typeof(Ress.Ress))]
        public string Special { get; set; }


        [Display(Name = "MaterialNames", ResourceType = typeof(Ress.Ress))]
        public List<DropDown> MaterialNames { get; set; }

        [Display(Name = "DontSendEmail", ResourceType = typeof(Ress.Ress))]
        public bool DontSendEmail { get; set; }

        /// <summary>
        /// Registers the Order-to-CompleteWorkOrderVM map. Members not named in a ForMember rule,
        /// such as Title, Fault, ForDate, Total and Arrival, fall to AutoMapper's same-name
        /// matching.
        /// </summary>
        public void CreateMapp(IMapperConfigurationExpression configuration)
        {
            // An expression MapFrom such as x.Service.Name yields null instead of throwing when
            // the navigation property is null. Resolver-based members run the resolver classes,
            // whose result types must fit the destination members.
            configuration.CreateMap<Order, CompleteWorkOrderVM>()
                  .ForMember(d => d.ServiceName, o => o.MapFrom(x => x.Service.Name))
                  .ForMember(d => d.Service, o => o.MapFrom<ServiceDropDownResolver>())
                  .ForMember(d => d.PartnerFriendlyName, o => o.MapFrom(x => x.Partner.FriendlyName))
                  .ForMember(d => d.EnteredBy, o => o.MapFrom<EnteredByResolver>())
                  .ForMember(d => d.OnTheCase, o => o.MapFrom<OnTheCaseResolver>())
                  .ForMember(d => d.FinishedBy, o => o.MapFrom<FinishedByResolver>())
                  .ForMember(d => d.MadeVM, o => o.MapFrom<MadeVMResolver>())
                  .ForMember(d => d.MaterialNames, o => o.MapFrom<MaterialNamesResolver>())
                  ;
        }
    }
}
