/*
 * Carries one entry of work done on an order: its own id, the order id, section, description and
 * decimal hours. CreateMapp maps Ser.Models.OrderWhatWasMade onto it by name.
 */
using Ser.Interfaces.AutoMapper;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Web;

namespace Ser.Areas.WorkOrder.Models.Orders
{
    public class WhatWasMadeVM : ICustomMapps
    {
        public int OrderWhatWasMadeId { get; set; }
        public int OrderId { get; set; }

        [Display(Name = "Section", ResourceType = typeof(Ress.Ress))]
        public string Section { get; set; }

        [DataType(DataType.MultilineText)]
        [Display(Name = "WhatWasMade", ResourceType = typeof(Ress.Ress))]
        public string WhatWasMade { get; set; }

        [Display(Name = "Hours", ResourceType = typeof(Ress.Ress))]
        public decimal Hours { get; set; }

        /// <summary>
        /// Ignored by the map, so it stays at zero after mapping; any position in a list has to be
        /// assigned afterwards.
        /// </summary>
        [NotMapped]
        public int Index { get; set; }


        public void CreateMapp(AutoMapper.IMapperConfigurationExpression configuration)
        {
            configuration.CreateMap<Ser.Models.OrderWhatWasMade, WhatWasMadeVM>()
                   .ForMember(d => d.Index, o => o.Ignore());
        }



    }
}
