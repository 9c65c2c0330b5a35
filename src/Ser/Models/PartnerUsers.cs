using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Ser.Models
{
    /// <summary>
    /// Користувачі партнірів, щоб могли заходити в Портал для формування замовлень.
    /// </summary>
    public class PartnerUsers
    {
        /// <summary>
        /// Key found by convention from the class name plus Id.
        /// </summary>
        public int PartnerUsersId { get; set; }

        /// <summary>
        /// Holds an int user id; nothing here links it to a user entity.
        /// </summary>
        [Display(Name = "User", ResourceType = typeof(Ress.Ress))]
        public int UserId { get; set; }

        [Required]
        [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
        public int PartnerId { get; set; }
        public virtual Partner Partner { get; set; }

    }
}
