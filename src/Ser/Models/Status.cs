/*
 * Named status entry keyed by StatusId, with a required name.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Ser.Models
{
    public class Status
    {
        [Key]
        [Display(Name = "Id", ResourceType = typeof(Ress.Ress))]
        public int StatusId { get; set; }

        [Required]
        [Display(Name = "Name", ResourceType = typeof(Ress.Ress))]
        public string Name { get; set; }
    }
}
