/*
 * Loads one order by id and maps it with AutoMapper's static Mapper into the print view model.
 */
using AutoMapper;
using Ser.Areas.WorkOrder.Interfaces;
using Ser.Areas.WorkOrder.Models.Print;
using Ser.Logic;
using Ser.Models;

namespace Ser.Areas.WorkOrder.Logic
{
    public class LPrintOrder : IPrintOrder
    {
        LOrder lOrder = new LOrder();

        public PrintOrderDetailsVM GetOrderVM(int id)
        {
            // An id of zero or below, a missing order or a null mapping result all return null.
            if (id > 0)
            {
                Order order = lOrder.GetSingle(id);

                if (order != null)
                {
                    PrintOrderDetailsVM vmOrder = Mapper.Map<Order, PrintOrderDetailsVM>(order);

                    if (vmOrder != null)
                    {
                        return vmOrder;
                    }
                }

            }
            return null;
        }
    }
}
