/*
 * Form models for system administration. RoleViewModel edits a role name. EditUserViewModel edits
 * a user's email, name, contact, user name and optional partner, and carries a role list for the
 * view to render.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Ser.Models
{
    /// <summary>
    /// View Models for the SysAdminController methods.
    /// </summary>
    public class SysAdminVM
    {
        public class RoleViewModel
        {
            public int Id { get; set; }

            /// <summary>
            /// AllowEmptyStrings = false makes empty or whitespace-only names fail validation.
            /// </summary>
            [Required(AllowEmptyStrings = false)]
            [Display(Name = "Name", ResourceType = typeof(Ress.Ress))]
            public string Name { get; set; }
        }

        public class EditUserViewModel
        {
            public int Id { get; set; }

            [Required(AllowEmptyStrings = false)]
            [Display(Name = "Email", ResourceType = typeof(Ress.Ress))]
            [EmailAddress] //Add validation rules so that registered users are required to provide an email address.
            public string Email { get; set; }

            /// <summary>
            /// No validation attribute, so the list is only for rendering and may come back null on
            /// post.
            /// </summary>
            public IEnumerable<SelectListItem> RolesList { get; set; }

            [Required(AllowEmptyStrings = false)]
            [Display(Name = "Name", ResourceType = typeof(Ress.Ress))]
            public string Name { get; set; }

            [Required]
            [Display(Name = "Contact", ResourceType = typeof(Ress.Ress))]
            public string Contact { get; set; }

            [Required]
            [Display(Name = "UserName", ResourceType = typeof(Ress.Ress))]
            public string UserName { get; set; }

            /// <summary>
            /// Nullable, so a user need not belong to a partner.
            /// </summary>
            [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
            public int? PartnerId { get; set; }

            /// <summary>
            /// Reuses the PartnerId label, so the name shows under the same caption as the id.
            /// </summary>
            [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
            public string PartnerName { get; set; }
        }
    }
}
