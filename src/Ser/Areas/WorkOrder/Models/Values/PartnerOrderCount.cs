namespace Ser.Areas.WorkOrder.Models.Values
{
    /// <summary>
    /// A partner and the number of its orders in a selection.
    /// </summary>
    public class PartnerOrderCount<TPartner, TCount>
    {
        public PartnerOrderCount(TPartner partner, TCount count)
        {
            this.partner = partner;
            this.count = count;
        }

        public TPartner partner;
        public TCount count;
    }
}
