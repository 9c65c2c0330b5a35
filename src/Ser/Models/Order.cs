/*
 * Service order record with its work lines and materials. Order links to a Service and a Partner
 * by id. It also keeps who entered, worked on, finished, approved or cancelled it, along with
 * money totals. OrderMaterial rows, and the OrderWhatWasMade rows in the Made collection, point
 * back to their order through OrderId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;
using System.Web.Mvc;

namespace Ser.Models
{
    public class Order
    {
        /// <summary>
        /// Starts both child collections empty, so lines can be added to a new order before it is
        /// stored without a null check.
        /// </summary>
        public Order()
        {
            this.Made = new List<OrderWhatWasMade>();
            this.Material = new List<OrderMaterial>();
        }

        [Key]
        [Display(Name = "Id", ResourceType = typeof(Ress.Ress))]
        public int OrderId { get; set; }

        /// <summary>
        /// An int always has a value, so Required takes effect only when a posted form leaves the
        /// field out.
        /// </summary>
        [Required]
        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public int ServiceId { get; set; }
        public virtual Service Service { get; set; }

        [Required]
        [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
        public int PartnerId { get; set; }
        public virtual Partner Partner { get; set; }

        [Display(Name = "Title", ResourceType = typeof(Ress.Ress))]
        public string Title { get; set; }

        [DataType(DataType.MultilineText)]
        [Display(Name = "Fault", ResourceType = typeof(Ress.Ress))]
        public string Fault { get; set; }

        [Display(Name = "Note", ResourceType = typeof(Ress.Ress))]
        public string Note { get; set; }

        [Display(Name = "Serial", ResourceType = typeof(Ress.Ress))]
        public string Serial { get; set; }

        /// <summary>
        /// Ids of the people involved are ints here, while ApprovedBy is a string, so the two kinds
        /// cannot be compared directly.
        /// </summary>
        [Display(Name = "EnteredBy", ResourceType = typeof(Ress.Ress))]
        public int EnteredBy { get; set; }

        [DataType(DataType.DateTime)]
        [Display(Name = "EnteredAt", ResourceType = typeof(Ress.Ress))]
        [DisplayFormat(DataFormatString = "{0:dd.MM.yyyy HH:mm}")]
        public DateTime EnteredAt { get; set; }

        [Display(Name = "OnTheCase", ResourceType = typeof(Ress.Ress))]
        public int? OnTheCase { get; set; }

        [Display(Name = "FinishedBy", ResourceType = typeof(Ress.Ress))]
        public int? FinishedBy { get; set; }

        /// <summary>
        /// Non-nullable even though FinishedBy is nullable: an unfinished order still holds a date,
        /// DateTime.MinValue unless set, so test FinishedBy rather than this value.
        /// </summary>
        [DataType(DataType.DateTime)]
        [Display(Name = "FinishedAt", ResourceType = typeof(Ress.Ress))]
        [DisplayFormat(DataFormatString = "{0:dd.MM.yyyy HH:mm}")]
        public DateTime FinishedAt { get; set; }

        /// <summary>
        /// Shows only day.month.year; DisplayFormat shapes output and, without
        /// ApplyFormatInEditMode, not edit fields.
        /// </summary>
        [DataType(DataType.Date)]
        [Display(Name = "ForDate", ResourceType = typeof(Ress.Ress))]
        [DisplayFormat(DataFormatString = "{0:dd.MM.yyyy}")]
        public DateTime ForDate { get; set; }

        [Display(Name = "Approved", ResourceType = typeof(Ress.Ress))]
        public bool Approved { get; set; }

        [Display(Name = "ApprovedBy", ResourceType = typeof(Ress.Ress))]
        public string ApprovedBy { get; set; }

        /// <summary>
        /// Like FinishedAt, always holds a date, so Approved is the flag to test.
        /// </summary>
        [DataType(DataType.DateTime)]
        [Display(Name = "ApprovedAt", ResourceType = typeof(Ress.Ress))]
        [DisplayFormat(DataFormatString = "{0:dd.MM.yyyy HH:mm}")]
        public DateTime ApprovedAt { get; set; }

        /// <summary>
        /// Virtual, so a proxying data layer can override these members and load the rows on
        /// demand.
        /// </summary>
        public virtual ICollection<OrderWhatWasMade> Made { get; set; }
        public virtual ICollection<OrderMaterial> Material { get; set; }

        /// <summary>
        /// Nullable, so "not yet priced" (null) stays distinct from a total of zero; the same holds
        /// for Arrival.
        /// </summary>
        [DataType(DataType.Currency)]
        [Display(Name = "Total", ResourceType = typeof(Ress.Ress))]
        public decimal? Total { get; set; }

        [DataType(DataType.Currency)]
        [Display(Name = "Arrival", ResourceType = typeof(Ress.Ress))]
        public decimal? Arrival { get; set; }


        #region Client PortalLink

        public string AccessLink { get; set; }

        #endregion

        #region Storno

        [Display(Name = "StornoBy", ResourceType = typeof(Ress.Ress))]
        public int? StornoBy { get; set; }

        [DataType(DataType.MultilineText)]
        [Display(Name = "StornoReason", ResourceType = typeof(Ress.Ress))]
        public string StornoReason { get; set; }

        #endregion

        [Display(Name = "Special", ResourceType = typeof(Ress.Ress))]
        public string Special { get; set; }

        [Display(Name = "Invoice", ResourceType = typeof(Ress.Ress))]
        public string Invoice { get; set; }

        public bool EnteredByPartner { get; set; }
    }

    /// <summary>
    /// One material line used on an order, with a piece count and no range check on it.
    /// </summary>
    public class OrderMaterial
    {
        [Key]
        public int OrderMaterialId { get; set; }

        /// <summary>
        /// Names the Order navigation below as the one this key belongs to.
        /// </summary>
        [ForeignKey("Order")]
        public int OrderId { get; set; }
        public virtual Order Order { get; set; }

        [Required]
        [Display(Name = "Name", ResourceType = typeof(Ress.Ress))]
        public string Name { get; set; }

        [Display(Name = "Piece", ResourceType = typeof(Ress.Ress))]
        public int Piece { get; set; }
    }
}
