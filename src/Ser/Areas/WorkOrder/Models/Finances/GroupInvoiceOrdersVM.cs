/*
 * Holds the data for one group invoice: the orders, their ids as one string, finance sums, a date
 * range, partner names and material choices.
 */
using Ress;
using Ser.Areas.WorkOrder.Models.Orders;
using Ser.Models;
using Ser.Models.MyHelpers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Ser.Areas.WorkOrder.Models.Finances
{
    public class GroupInvoiceOrdersVM
    {
        public List<ListOrdersVM> Orders { get; set; }

        public String Ids { get; set; }

        public List<SumOfFinancesVM> SumOfFinances { get; set; }

        public DateTime From { get; set; }

        public DateTime To { get; set; }

        public List<string> PartnerNames { get; set; }

        /// <summary>
        /// Because Invoice is required, model validation fails when no invoice number is posted.
        /// </summary>
        [Required]
        [Display(Name = "InvoiceNo", ResourceType = typeof(Ress.Ress))]
        public string Invoice { get; set; }

        [Display(Name = "Material", ResourceType = typeof(Ress.Ress))]
        public List<DropDown> Mat { get; set; }
    }
}
