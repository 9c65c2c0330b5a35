/*
 * Contract for building the print view model of one work order by id.
 */
using Ser.Areas.WorkOrder.Models.Print;

namespace Ser.Areas.WorkOrder.Interfaces
{
    public interface IPrintOrder
    {
        PrintOrderDetailsVM GetOrderVM(int id);
    }
}
