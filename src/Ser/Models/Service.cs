/*
 * Service catalogue entry: a required name, an in-house flag and a disabled flag. Orders and price
 * lists reference it by ServiceId.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Ser.Models
{
    /// <summary>
    /// Послуги
    /// </summary>
    public class Service
    {
        [Key]
        [Display(Name = "Id", ResourceType = typeof(Ress.Ress))]
        public int ServiceId { get; set; }

        [Required]
        [Display(Name = "Name", ResourceType = typeof(Ress.Ress))]
        public string Name { get; set; }

        /// <summary>
        /// Required on a bool never fails after binding, since the value is always true or false.
        /// </summary>
        [Required]
        [Display(Name = "InHouse", ResourceType = typeof(Ress.Ress))]
        public bool InHouse { get; set; }

        [Display(Name = "Disabled", ResourceType = typeof(Ress.Ress))]
        public bool Disabled { get; set; }
    }
}
