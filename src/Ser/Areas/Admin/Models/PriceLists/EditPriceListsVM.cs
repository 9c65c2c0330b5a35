/*
 * Edit form for one price list: the partner's name and id, where id 0 means the default list, plus
 * one entry per service.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Ser.Areas.Admin.Models.PriceLists
{
    public class EditPriceListsVM
    {
        [Display(ResourceType = typeof(Ress.Ress), Name = "PartnerId")]
        public string PartnerName { get; set; }

        [Display(ResourceType = typeof(Ress.Ress), Name = "PartnerId")]
        public int PartnerId { get; set; }

        public List<PriceListsVM> PriceListsVM { get; set; }
    }
}
