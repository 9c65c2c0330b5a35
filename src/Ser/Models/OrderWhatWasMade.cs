/*
 * One line of work done on an order. It belongs to its Order through OrderId and the ForeignKey
 * attribute, and records a section, a text description and the hours spent.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;
using System.Web.Mvc;

namespace Ser.Models
{
    public class OrderWhatWasMade
    {
        [Key]
        public int OrderWhatWasMadeId { get; set; }

        /// <summary>
        /// Binds this key to the Order navigation, so the row cannot exist without a parent order
        /// id.
        /// </summary>
        [ForeignKey("Order")]
        public int OrderId { get; set; }
        public virtual Order Order { get; set; }

        [Display(Name = "Section", ResourceType = typeof(Ress.Ress))]
        public string Section { get; set; }

        [DataType(DataType.MultilineText)]
        [Display(Name = "WhatWasMade", ResourceType = typeof(Ress.Ress))]
        public string WhatWasMade { get; set; }

        /// <summary>
        /// A decimal, so fractional hours such as 1.5 are kept exactly.
        /// </summary>
        [Display(Name = "Hours", ResourceType = typeof(Ress.Ress))]
        public decimal Hours { get; set; }
    }
}
