using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Ser.Models
{
    /// <summary>
    /// A partner's disapproval of a finished order, open until staff resolve it.
    /// </summary>
    public class Disapproved
    {
        [Key]
        public int DisapprovedId { get; set; }

        [ForeignKey("Order")]
        public int OrderId { get; set; }
        public virtual Order Order { get; set; }

        [Display(Name = "User", ResourceType = typeof(Ress.Ress))]
        public string DisapprovedBy { get; set; }

        [Display(Name = "DisapproveReason", ResourceType = typeof(Ress.Ress))]
        public string Reason { get; set; }

        [DisplayFormat(DataFormatString = "{0:dd.MM.yyyy HH:mm}")]
        public DateTime At { get; set; }

        public bool Resolved { get; set; }
        public int? ResolvedBy { get; set; }
    }
}
