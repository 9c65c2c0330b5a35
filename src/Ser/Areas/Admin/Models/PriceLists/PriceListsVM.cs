/*
 * One service's price within a price list form. The Edit actions fill ServiceId, ServiceName,
 * Price and, for a partner's list, PartnerId.
 */
using System.ComponentModel.DataAnnotations;

namespace Ser.Areas.Admin.Models.PriceLists
{
    public class PriceListsVM
    {
        public int PriceListId { get; set; }

        [Required]
        [Display(ResourceType = typeof(Ress.Ress), Name = "ServiceId")]
        public int ServiceId { get; set; }

        public string ServiceName { get; set; }


        [Required]
        [Display(ResourceType = typeof(Ress.Ress), Name = "Price")]
        [DataType(DataType.Currency)]
        public decimal Price { get; set; }

        /// <summary>
        /// Left null in entries built for the default list.
        /// </summary>
        [Display(ResourceType = typeof(Ress.Ress), Name = "PartnerId")]
        public int? PartnerId { get; set; }

        [Display(ResourceType = typeof(Ress.Ress), Name = "Disabled")]
        public bool Disabled { get; set; }
    }
}
