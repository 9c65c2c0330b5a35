/*
 * Registers an AutoMapper map from a Disapproved record to a view model holding the record itself
 * and a detailed view of its order. Two nested resolvers fill those members: one hands back the
 * source unchanged, the other maps the record's Order.
 */
using AutoMapper;
using Ser.Areas.WorkOrder.Models.Orders;
using Ser.Interfaces.AutoMapper;
using Ser.Models;

namespace Ser.Areas.WorkOrder.Models.DisapprovedOrders
{
    public class DisapprovedIndexVM : ICustomMapps
    {
        public Disapproved Disapproved { get; set; }
        public DetailedOrderVM OrderVM { get; set; }

        public void CreateMapp(IMapperConfigurationExpression configuration)
        {
            configuration.CreateMap<Disapproved, DisapprovedIndexVM>()
                .ForMember(d => d.Disapproved, o => o.MapFrom<DisapprovedResolver>())
                .ForMember(d => d.OrderVM, o => o.MapFrom<DetailedOrderResolver>());
        }


        public class DisapprovedResolver : IValueResolver<Disapproved, object, Disapproved>
        {
            public Disapproved Resolve(Disapproved source, object destination, Disapproved destMember, ResolutionContext context)
            {
                return source;
            }
        }

        public class DetailedOrderResolver : IValueResolver<Disapproved, object, DetailedOrderVM>
        {
            public DetailedOrderVM Resolve(Disapproved source, object destination, DetailedOrderVM destMember, ResolutionContext context)
            {
                // Uses the static Mapper, so the Order-to-DetailedOrderVM map must be registered
                // before any Disapproved is mapped.
                return Mapper.Map<Order, DetailedOrderVM>(source.Order);
            }
        }

    }
}
