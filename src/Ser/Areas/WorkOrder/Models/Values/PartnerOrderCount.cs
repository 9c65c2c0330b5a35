namespace Ser.Areas.WorkOrder.Models.Values
{
    /// <summary>
    /// A partner and the number of its orders in a selection.
    /// </summary>
    public class PartnerOrderCount<TPartner, TCount>
    {
        public PartnerOrderCount(TPartner partners, TCount count)
        {
            this.partners = partners;
            this.count = count;
        }

        public TPartner partners;
        public TCount count;
    }
}
