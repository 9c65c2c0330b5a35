/*
 * Form models for the account screens (external login confirmation, login, forgot password and
 * registration). They carry the validation rules that MVC model binding checks before an action
 * runs. Their field labels are looked up by key in the Ress.Ress resource type, so each Display
 * Name must exist there as a resource.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Ser.Models
{
    public class ExternalLoginConfirmationViewModel
    {
        [Required]
        [Display(Name = "Email", ResourceType = typeof(Ress.Ress))]
        public string Email { get; set; }
    }

    public class ExternalLoginListViewModel
    {
        public string ReturnUrl { get; set; }
    }

    public class ForgotViewModel
    {
        [Required]
        [Display(Name = "Email", ResourceType = typeof(Ress.Ress))]
        public string Email { get; set; }
    }

    public class LoginViewModel
    {
        [Required]
        [Display(Name = "UserName", ResourceType = typeof(Ress.Ress))]
        public string UserName { get; set; }

        [Required]
        [DataType(DataType.Password)]
        [Display(Name = "Password", ResourceType = typeof(Ress.Ress))]
        public string Password { get; set; }

        /// <summary>
        /// No Required here: a bool always binds to true or false, so an unchecked box simply
        /// yields false.
        /// </summary>
        [Display(Name = "Remember", ResourceType = typeof(Ress.Ress))]
        public bool RememberMe { get; set; }
    }

    public class RegisterViewModel
    {
        [Required]
        [EmailAddress]
        [Display(Name = "Email", ResourceType = typeof(Ress.Ress))]
        public string Email { get; set; }

        [Required]
        [Display(Name = "Name", ResourceType = typeof(Ress.Ress))]
        public string Name { get; set; }

        [Required]
        [Display(Name = "UserName", ResourceType = typeof(Ress.Ress))]
        public string UserName { get; set; }

        [Required]
        [Display(Name = "Contact", ResourceType = typeof(Ress.Ress))]
        public string Contact { get; set; }

        /// <summary>
        /// Accepts 6 to 100 characters; in the message {0} becomes the field's display label and
        /// {2} the minimum length, so a 5-character password reports a minimum of 6.
        /// </summary>
        [Required]
        [StringLength(100, ErrorMessage = "The {0} must be at least {2} characters long.", MinimumLength = 6)]
        [DataType(DataType.Password)]
        [Display(Name = "Password", ResourceType = typeof(Ress.Ress))]
        public string Password { get; set; }

        /// <summary>
        /// Only the Compare rule applies, so an empty confirmation fails whenever Password is
        /// non-empty, because the two values differ.
        /// </summary>
        [DataType(DataType.Password)]
        [Display(Name = "ConfirmPassword", ResourceType = typeof(Ress.Ress))]
        [System.ComponentModel.DataAnnotations.Compare("Password", ErrorMessage = "The password and confirmation password do not match.")]
        public string ConfirmPassword { get; set; }

        /// <summary>
        /// Nullable and not required, so registration succeeds without a partner; a missing value
        /// binds as null rather than 0.
        /// </summary>
        [Display(Name = "PartnerId", ResourceType = typeof(Ress.Ress))]
        public int? PartnerId { get; set; }
    }
}
