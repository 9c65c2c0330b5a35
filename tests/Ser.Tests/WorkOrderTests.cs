using System.Linq;
using Ser.Areas.WorkOrder.Logic;
using Xunit;

namespace Ser.Tests
{
    public class WorkOrderTests
    {
        public WorkOrderTests() { TestApp.NewDb(); }

        [Fact]
        public void GetListFiltersByStatus()
        {
            var p = TestApp.Partner();
            var open = TestApp.Order(p.PartnerId);
            var taken = TestApp.Order(p.PartnerId, change: o => o.OnTheCase = 1);
            var finished = TestApp.Order(p.PartnerId, change: o => { o.OnTheCase = 1; o.FinishedBy = 1; });
            var approved = TestApp.Order(p.PartnerId, change: o => { o.FinishedBy = 1; o.Approved = true; });
            var invoiced = TestApp.Order(p.PartnerId, change: o => { o.FinishedBy = 1; o.Invoice = "R-1"; });
            var l = new LWorkOrders();
            int[] Ids(int status) => l.GetList(null, null, status, 0).Select(x => x.OrderId).OrderBy(x => x).ToArray();

            Assert.Equal(new[] { open.OrderId, taken.OrderId, finished.OrderId }, Ids(0));
            Assert.Equal(new[] { open.OrderId }, Ids(1));
            Assert.Equal(new[] { taken.OrderId }, Ids(2));
            Assert.Equal(new[] { finished.OrderId }, Ids(3));
            Assert.Equal(new[] { approved.OrderId }, Ids(4));
            Assert.Equal(new[] { finished.OrderId, approved.OrderId }, Ids(5));
            Assert.Equal(new[] { invoiced.OrderId }, Ids(6));
            Assert.Equal(new[] { finished.OrderId, approved.OrderId, invoiced.OrderId }, Ids(7));
        }
    }
}
