/*
 * Work-order service contract, bound to LWorkOrders. It covers creating orders, filtered and paged
 * listing, completion, cancellation (Storno) with a reason, materials, handling disapproved
 * orders, finance sums and invoicing.
 */
using Ser.Areas.WorkOrder.Models.Orders;
using Ser.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ser.Areas.WorkOrder.Interfaces
{
    public interface IWorkOrders
    {
        int? SaveNewWorkOrder(NewWorkOrderVM vm);
        List<WorkOrdersListVM> GetFiltered();
        List<WorkOrdersListVM> GetFiltered(int status, int service);
        List<WorkOrdersListVM> GetFiltered(DateTime? from, DateTime? to, int status, int partner);
        List<WorkOrdersListVM> GetFiltered(DateTime? from, DateTime? to, int status, int service, int pageSize, int page, int partner);
        List<ListOrdersVM> GetList(DateTime? from, DateTime? to, int status, int partner, int service, int pageSize, int page);
        /// <summary>
        /// Same as the previous overload apart from the trailing nullable user filter.
        /// </summary>
        List<ListOrdersVM> GetList(DateTime? from, DateTime? to, int status, int partner, int service, int pageSize, int page, int? user);
        CompleteWorkOrderVM GetSingle(int id);
        List<ListOrdersVM> GetOrdersByIds(int[] ids);
        bool FinishOrder(CompleteWorkOrderVM vm);
        int SaveOneStep(OneStepVM vm);
        bool OnTheCase(int id);
        bool Storno(int id, string reason);
        bool AddMaterial(int id, string MaterialName, int Piece);
        WhatWasMadeVM GetSingleWhatWasMade(int id);
        void DeleteOldOrderWhatWasMade(int id);
        List<Models.DisapprovedOrders.DisapprovedIndexVM> GetDisapproved();
        OneStepVM GetOneStepVM(int id);
        bool ResolveDisapproved(OneStepVM vm);
        List<SumOfFinancesVM> SumOfFinances(List<ListOrdersVM> vm);
        /// <summary>
        /// The order ids arrive as one string rather than an array, together with the invoice
        /// value.
        /// </summary>
        bool CompleteInvoicing(string ids, string invoice);
    }
}
