using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Ser.Models
{
    /// <summary>
    /// Прайс-лист
    /// Зберігаються загальні послуги по усіх партнерах
    /// А також окремо кожен прайслист кожного партнера по окремих послугах.
    /// </summary>
    public class PriceList
    {
        [Key]
        public int PriceListId { get; set; }

        /// <summary>
        /// With PartnerId null the row is the general price of the service, otherwise that
        /// partner's own price.
        /// </summary>
        [Required]
        [Display(Name = "ServiceId", ResourceType = typeof(Ress.Ress))]
        public int ServiceId { get; set; }
        public virtual Service Service { get; set; }

        [Required]
        [Display(Name = "Price", ResourceType = typeof(Ress.Ress))]
        [DataType(DataType.Currency)]
        public decimal Price { get; set; }

        [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
        public int? PartnerId { get; set; }
        public virtual Partner Partner { get; set; }

        /// <summary>
        /// Disabling keeps the price row for history instead of removing it.
        /// </summary>
        [Display(Name = "Disabled", ResourceType = typeof(Ress.Ress))]
        public bool Disabled { get; set; }
    }
}
