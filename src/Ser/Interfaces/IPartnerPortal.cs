/*
 * Partner portal contract, bound to LPartnerPortal: saving a new order and counting orders by
 * status.
 */
using Ser.Models;
using Ser.Models.MyHelpers;
using Ser.Models.PartnerPortalVM;



namespace Ser.Interfaces
{
    public interface IPartnerPortal
    {
        int? SaveNewWorkOrder(NewOrderPartnerPortalVM vm);
        int NumberOfOrders(int status);

        

    }
}
