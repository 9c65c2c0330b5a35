/*
 * Partner record: name, display name, address, contact person and mail. Orders, prices and partner
 * users reference it by PartnerId, and two flags control whether finances are shown and whether
 * the partner is disabled.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Ser.Models
{
    /// <summary>
    /// Партнір
    /// </summary>
    public class Partner
    {
        [Key]
        [Display(Name = "Id", ResourceType = typeof(Ress.Ress))]
        public int PartnerId { get; set; }

        /// <summary>
        /// Only Name is required; every other text field may be left empty.
        /// </summary>
        [Required]
        [Display(Name = "Name", ResourceType = typeof(Ress.Ress))]
        public string Name { get; set; }

        [Display(Name = "FriendlyName", ResourceType = typeof(Ress.Ress))]
        public string FriendlyName { get; set; }

        [DataType(DataType.MultilineText)]
        [Display(Name = "Adress", ResourceType = typeof(Ress.Ress))]
        public string Adress { get; set; }

        [Display(Name = "PersonName", ResourceType = typeof(Ress.Ress))]
        public string PersonName { get; set; }

        [Display(Name = "Contact", ResourceType = typeof(Ress.Ress))]
        public string Contact { get; set; }

        /// <summary>
        /// A DataType rule is mainly a rendering hint; unlike the EmailAddress rule, it does not
        /// reject badly formed addresses. MailError supplies the message if it is reported.
        /// </summary>
        [DataType(DataType.EmailAddress, ErrorMessageResourceName = "MailError", ErrorMessageResourceType = typeof(Ress.Ress))]
        [Display(Name = "Mail", ResourceType = typeof(Ress.Ress))]
        public string Mail { get; set; }

        /// <summary>
        /// Plain flags, false by default for a newly created partner.
        /// </summary>
        [Display(Name = "ShowFinances", ResourceType = typeof(Ress.Ress))]
        public bool ShowFinances { get; set; }

        [Display(Name = "Special", ResourceType = typeof(Ress.Ress))]
        public string Special { get; set; }

        [Display(Name = "Disabled", ResourceType = typeof(Ress.Ress))]
        public bool Disabled { get; set; }
    }
}
