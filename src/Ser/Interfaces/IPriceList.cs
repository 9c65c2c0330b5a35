/*
 * Price-list contract: listing price lists by optional partner and by service, and resolving a
 * price from a service, a service and partner, or an order.
 */
using Ser.Models;
using Ser.Models.MyHelpers;
using System.Collections.Generic;

namespace Ser.Interfaces
{
    public interface IPriceList
    {
        List<PriceList> GetAllPriceLists(int? partnerId);
        List<PriceList> GetAllPriceLists(int serviceId, int? partnerId);
        decimal GetPrice(int serviceId);
        decimal GetPrice(int serviceId, int? partnerId);
        decimal GetPrice(Order orderModel);



    }
}
