using System.Collections.Generic;
using System.Linq;
using Ser.Interfaces;
using Ser.Models;

namespace Ser.Logic
{

    public class LPriceList : IPriceList
    {
        DataContext db = new DataContext();
        
        public List<PriceList> GetAllPriceLists(int? partnerId)
        {
            // Loads all enabled price lists into memory before filtering by partner.
            var model = db.PriceList.Where(x => x.Disabled == false).ToList();

            // A null or non-positive partnerId returns enabled price lists for every partner,
            // including general ones.
            if (partnerId > 0 && partnerId != null)
            {
                model = model.Where(x => x.PartnerId == partnerId).ToList();
            }

            return model;
        }



        /// <summary>
        /// Seznam cen posameznega servisa
        /// </summary>
        /// <param name="serviceId"></param>
        public List<PriceList> GetAllPriceLists(int serviceId, int? partnerId)
        {
            // Partner-specific prices win; only when the partner has none, or no partner is given,
            // are general prices (PartnerId null) used.
            if (partnerId > 0 && partnerId != null)
            {
                //vendar partner ma posebno ceno
                var model = db.PriceList.Where(x => x.Disabled == false).Where(x => x.ServiceId == serviceId).Where(x => x.PartnerId == partnerId).ToList();
                if (model != null && model.Count > 0)
                {
                    //ceno partnerja
                    return model;
                }
            }
            

            //ceno partnerja nima izpišem ceno vseh partnerjev
            return db.PriceList.Where(x => x.Disabled == false).Where(x => x.ServiceId == serviceId).Where(x => x.PartnerId == null).ToList();
                
        }

        public decimal GetPrice(Order orderModel)
        {
            return GetPrice(orderModel.ServiceId, orderModel.PartnerId);
        }



        /// <summary>
        /// Metoda s pomočjo service id in in partnerId izračuna ceno
        /// </summary>
        /// <param name="serviceId"></param>
        public decimal GetPrice(int serviceId)
        {
            return GetPrice(serviceId, null);
        }


        /// <summary>
        /// Metoda s pomočjo service id in in partnerId izračuna ceno
        /// </summary>
        /// <param name="serviceId"></param>
        public decimal GetPrice(int serviceId, int? partnerId)
        {
            if (serviceId > 0)
            {
                // With several matching rows the first one returned is taken, and no ordering is
                // applied.
                var model = GetAllPriceLists(serviceId, partnerId).FirstOrDefault();
                if (model != null)
                {
                    return  model.Price;
                }
            }
            // Zero means no price was found or the service id was not positive; it is not
            // distinguishable from a real zero price.
            return 0;
        }


    }
}
