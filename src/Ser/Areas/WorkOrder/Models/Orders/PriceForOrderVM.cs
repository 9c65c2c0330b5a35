/*
 * Pairs a decimal number of hours with a price that views format as currency.
 */
using Ress;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Ser.Areas.WorkOrder.Models.Orders
{
    public class PriceForOrderVM
    {
        public decimal Hours { get; set; }

        [DataType(DataType.Currency)]
        public decimal Price { get; set; }
    }
}
