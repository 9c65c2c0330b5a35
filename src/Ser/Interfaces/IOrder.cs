/*
 * Order data contract. It covers single lookups by id or link and lists by an id range. It also
 * covers storno lists, approval and disapproval recording who acted and why, and several status
 * drop-down variants. Invoices are queried per year and partner, and materials as drop-downs keyed
 * by one id, an id string or an id list.
 */
using Ser.Models;
using Ser.Models.MyHelpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ser.Interfaces
{
    public interface IOrder
    {
        Order GetSingle(int id);
        OrderWhatWasMade GetSingleWhatWasMade(int id);
        Order GetByLink(string link);
        List<Order> GetById(int from, int to);
        int MaxOrderId();
        List<Order> GetStorno(int num);
        bool Approve(int id, string who);
        bool Disapprove(int id, string who, string why);
        int DisapproveCount();

        /// <summary>
        /// Each status variant has a parameterless form and a nullable-id form.
        /// </summary>
        List<DropDown> GetStatus();
        List<DropDown> GetStatus(int? id);
        List<DropDown> GetStatus0();
        List<DropDown> GetStatus0(int? id);
        List<DropDown> GetStatus6();
        List<DropDown> GetStatus6(int? id);


        List<string> GetInvoices(DateTime year, int partnerId);

        List<Order> GetOrdersByInvoice(string invoice);




        List<Ser.Models.MyHelpers.DropDown> GetMaterial(int id);
        List<Ser.Models.MyHelpers.DropDown> GetMaterial(string ids);
        List<Ser.Models.MyHelpers.DropDown> GetMaterial(List<int> ids);
    }
}
