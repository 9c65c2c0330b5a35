/*
 * Business logic for work orders: reading single orders and paged, filtered lists, creating orders
 * in the normal flow or in one step, moving them through being taken, finished, cancelled,
 * disapproved and resolved, and marking them as invoiced. All methods share one DataContext
 * created with the instance. Entities loaded by Find therefore stay tracked and are written by
 * later SaveChanges calls in the same method, including those made inside
 * DeleteOldOrderWhatWasMade. An order's stage is carried by its nullable user fields (OnTheCase,
 * FinishedBy, StornoBy), the Approved flag and the Invoice value, and the list methods turn a
 * numeric status into conditions on these. Writes that need a new order's key save the order first
 * and add the dependent made-work and material rows afterwards, while dates not yet known are
 * stored as the DefDate placeholder.
 */
#region Using ...
using AutoMapper;
using Microsoft.AspNet.Identity;
using Ser.Areas.WorkOrder.Interfaces;
using Ser.Areas.WorkOrder.Models.DisapprovedOrders;
using Ser.Areas.WorkOrder.Models.Orders;
using Ser.Extensions;
using Ser.Logic;
using Ser.Models;
using Ser.Models.MyHelpers;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
#endregion Using ...
namespace Ser.Areas.WorkOrder.Logic
{
    /// <summary>
    /// Logic for Orders
    /// </summary>
    public class LWorkOrders : IWorkOrders
    {
        #region Variables
        /// <summary>
        /// To connect to database
        /// </summary>
        DataContext db = new DataContext();

        /// <summary>
        /// To connect to logic for Order
        /// </summary>
        LOrder lOrder = new LOrder();

        /// <summary>
        /// How much to load date on a page
        /// </summary>
        int PageSize = 999;

        /// <summary>
        /// First page
        /// </summary>
        int IntPage = 1;

        /// <summary>
        /// To connect to logic for Service
        /// </summary>
        LService lService = new LService();

        /// <summary>
        /// This date is for display, when there is not any date. Default one and so we can detect it
        /// </summary>
        DateTime DefDate = DateTime.Parse("1.1.2001");
        #endregion Variables

        #region Methods
        /// <summary>
        /// To get one Order
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CompleteWorkOrderVM GetSingle(int id)
        {
            // Ids of zero or below are not looked up and yield null, as does an id that
            // lOrder.GetSingle cannot find.
            if (id > 0)
            {
                Order Model = lOrder.GetSingle(id);

                if (Model != null)
                {
                    CompleteWorkOrderVM vm = Mapper.Map<Order, CompleteWorkOrderVM>(Model);
                    // For orders entered by a partner, the mapped service is cleared and the full
                    // service drop-down list is supplied instead, so a service has to be picked
                    // when the order is completed; other orders keep their mapped service.
                    if (Model.EnteredByPartner)
                    {
                        vm.ServiceId = 0;
                        vm.ServiceName = "";
                        vm.Service = lService.GetDropDown();
                    }
                    return vm;
                }
            }
            return null;
        }

        /// <summary>
        /// To get list of openned Orders
        /// </summary>
        /// <returns></returns>
        public List<WorkOrdersListVM> GetFiltered()
        {
            // Uses the class defaults of page 1 with 999 rows, no date range, status 0 (not
            // approved and not invoiced), any service and any partner.
            return GetFiltered(null, null, 0, 0, PageSize, IntPage, 0);
        }

        /// <summary>
        /// To get filtered orders
        /// </summary>
        /// <param name="status"></param>
        /// <param name="service"></param>
        /// <returns></returns>
        public List<WorkOrdersListVM> GetFiltered(Int32 status, Int32 service)
        {
            // Same defaults as the parameterless overload, but with the given status code and
            // service id; a service of 0 means any service.
            return GetFiltered(null, null, status, service, PageSize, IntPage, 0);
        }

        /// <summary>
        /// To get filtered orders for partner
        /// </summary>
        /// <param name="from">Date</param>
        /// <param name="to">Date</param>
        /// <param name="status">From Status</param>
        /// <param name="partner">Partner id</param>
        /// <returns></returns>
        public List<WorkOrdersListVM> GetFiltered(DateTime? from, DateTime? to, Int32 status, Int32 partner)
        {
            // Partner overload: the service is left at 0, which means any service.
            return GetFiltered(from, to, status, 0, PageSize, IntPage, partner);
        }

        /// <summary>
        /// To get filtered orders for partner
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="status"></param>
        /// <param name="service"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="partner"></param>
        /// <returns></returns>
        public List<WorkOrdersListVM> GetFiltered(DateTime? from, DateTime? to, Int32 status = 0, Int32 service = 0, Int32 pageSize = 999, Int32 page = 1, Int32 partner = 0)
        {
            // An open-ended range is closed at today, so giving only a from date means from that
            // date up to today.
            if (from != null && to == null)
                to = DateTime.Today;

            // Storno orders (StornoBy set) are never listed. The related partner, service,
            // made-work and material rows are loaded with the orders for the mapping.
            var allData = db.Order
                .Include(x => x.Partner)
                .Include(x => x.Service)
                .Include(x => x.Made)
                .Include(x => x.Material)
                .Where(x => x.StornoBy == null);

            // The date range applies only when from is not after to; a reversed range, such as the
            // 10th to the 5th, drops the date filter rather than returning nothing.
            if (from != null && to != null && from.Value.Date <= to.Value.Date)
                allData = allData.Where(x => x.ForDate >= from && x.ForDate <= to);

            // Status codes: 0 unapproved, 1 nobody on the case and unfinished and unapproved, 2
            // someone on the case but unfinished, 3 finished and awaiting approval, 4 approved, 5
            // finished, 6 invoiced. Codes 0 to 5 also require no invoice, while 7 is every
            // finished order, invoiced or not. Any other number applies no status filter.
            if (status == 0)
                allData = allData.Where(x => x.Approved == false).Where(x => x.Invoice == null);
            else if (status == 1)
                allData = allData.Where(x => x.OnTheCase == null && x.FinishedBy == null && x.Approved == false).Where(x => x.Invoice == null);
            else if (status == 2)
                allData = allData.Where(x => x.OnTheCase != null && x.FinishedBy == null).Where(x => x.Invoice == null);
            else if (status == 3)
                allData = allData.Where(x => x.FinishedBy != null && x.Approved == false).Where(x => x.Invoice == null);
            else if (status == 4)
                allData = allData.Where(x => x.Approved == true).Where(x => x.Invoice == null);
            else if (status == 5)
                allData = allData.Where(x => x.FinishedBy != null).Where(x => x.Invoice == null);
            else if (status == 6)
                allData = allData.Where(x => x.Invoice != null);
            else if (status == 7)
                allData = allData.Where(x => x.FinishedBy != null);

            // A service or partner of 0 or less means no filter on it.
            if (service > 0)
                allData = allData.Where(x => x.ServiceId == service);

            if (partner > 0)
                allData = allData.Where(x => x.PartnerId == partner);

            // The page count comes from the filtered count before paging. The division is done in
            // double so the remainder survives until the rounding up.
            Double temp = (Double)allData.Count() / pageSize; // 19 / 5 = 3.8
            Double total = Math.Ceiling(temp); // 3.8 => 4

            // The highest OrderId comes first, which gives paging a fixed order.
            allData = allData.OrderByDescending(x => x.OrderId);

            // Page numbers start at 1: page 2 with a page size of 5 skips 5 rows and takes the
            // next 5, and a page past the end gives an empty list.
            List<Order> Models = allData.Skip((page - 1) * (pageSize)).Take(pageSize).ToList();

            // The total page count reaches the view only through the Special field of the first
            // order on the page; on an empty page the loop does nothing.
            foreach (var item in Models)
            {
                item.Special = total.ToString();
                break;
            }

            List<WorkOrdersListVM> vmList = Mapper.Map<List<Order>, List<WorkOrdersListVM>>(Models);

            return vmList;
        }

        /// <summary>
        /// To save new Order
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public int? SaveNewWorkOrder(NewWorkOrderVM vm)
        {
            // Returns null for a null view model, when mapping gives no order, or when no user is
            // signed in; in all three cases nothing is written.
            if (vm != null)
            {
                Order Model = Mapper.Map<NewWorkOrderVM, Order>(vm);
                if (Model != null)
                {
                    if (HttpContext.Current.User.Identity.IsAuthenticated)
                    {
                        string userId = HttpContext.Current.User.Identity.GetUserId();
                        // The signed-in user's id string is turned into the integer EnteredBy by
                        // StringToInt.
                        Model.EnteredBy = userId.StringToInt();
                    }
                    else
                        return null;

                    Model.EnteredAt = DateTime.Now;

                    // Finished and approved dates that do not apply yet get DefDate, so they are
                    // never empty and can be recognised as unset.
                    if (Model.FinishedBy == null)
                        Model.FinishedAt = DefDate;

                    if (Model.ApprovedBy == null)
                        Model.ApprovedAt = DefDate;

                    // A ForDate on or before DefDate, including the unset DateTime default, is
                    // replaced by today's date.
                    if (Model.ForDate <= DefDate)
                        Model.ForDate = DateTime.Now.Date;

                    // Each new order gets a random access link from My.GetRandomURL.
                    Model.AccessLink = My.GetRandomURL();

                    Model.Note = My.PrepareNote(vm.Note);
                    
                    db.Order.Add(Model);
                    // The order is saved first so that its OrderId is available for the made-work
                    // row below.
                    db.SaveChanges();

                    // A section is recorded only when the form supplied one, as a made-work row
                    // with only Section and OrderId set.
                    if (!string.IsNullOrWhiteSpace(vm.Section))
                    {
                        OrderWhatWasMade m = new OrderWhatWasMade
                        {
                            Section = vm.Section,
                            OrderId = Model.OrderId
                        };
                        db.OrderWhatWasMade.Add(m);
                        db.SaveChanges();
                    }

                    return Model.OrderId;
                }
            }
            return null;
        }

        /// <summary>
        /// To get one Order what was made
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public WhatWasMadeVM GetSingleWhatWasMade(int id)
        {
            // Ids of zero or below, and ids lOrder.GetSingleWhatWasMade does not find, give null.
            if (id > 0)
            {
                OrderWhatWasMade Model = lOrder.GetSingleWhatWasMade(id);
                if (Model != null)
                    return Mapper.Map<OrderWhatWasMade, WhatWasMadeVM>(Model);
            }
            return null;
        }

        /// <summary>
        /// To finish Order
        /// </summary>
        /// <param name="vm">CompleteWorkOrderVM</param>
        public Boolean FinishOrder(CompleteWorkOrderVM vm)
        {
            // Finishing needs a positive order id and at least one made-work entry; otherwise
            // nothing changes and false is returned.
            if (vm != null && vm.OrderId > 0)
            {
                if (vm.MadeVM.Count > 0)
                {
                    // Find loads the order into the shared context, so the field changes below are
                    // written by the following SaveChanges.
                    Order Model = db.Order.Find(vm.OrderId);

                    if (Model != null)
                    {
                        Model.Arrival = vm.Arrival;
                        Model.Total = vm.Total;
                        Model.ForDate = vm.ForDate;
                        // FinishedAt gets the current time, replacing the DefDate placeholder set
                        // when the order was created.
                        Model.FinishedBy = My.GetLoggedUserId();
                        Model.FinishedAt = DateTime.Now;
                        Model.ServiceId = vm.ServiceId;
                        // If nobody had taken the case, the finishing user is recorded as on the
                        // case too, so a finished order always has OnTheCase set.
                        Model.OnTheCase = (Model.OnTheCase == null) ? Model.FinishedBy : Model.OnTheCase; // ako nije bio stavljen u On The Cace, i on je stavljen
                        // The new note is added to the existing one by My.AppendNote rather than
                        // replacing it.
                        Model.Note = My.AppendNote(Model.Note, vm.Note);

                        // New made-work rows are built from the view model before the old ones are
                        // removed, and they are added after the order is saved. As a result, the
                        // order's made-work list is replaced, not extended.
                        List<OrderWhatWasMade> madeList = new List<OrderWhatWasMade>();
                        foreach (WhatWasMadeVM item in vm.MadeVM)
                        {
                            OrderWhatWasMade made = new OrderWhatWasMade
                            {
                                OrderId = Model.OrderId,
                                Hours = item.Hours,
                                Section = item.Section,
                                WhatWasMade = item.WhatWasMade
                            };
                            madeList.Add(made);
                        }

                        // The navigation collection is cleared and the old rows are deleted before
                        // the order is marked modified and saved, so the old made-work rows are
                        // gone before the new ones are inserted.
                        Model.Made = null;
                        DeleteOldOrderWhatWasMade(Model.OrderId); // State is set to modified in next row
                        db.Entry(Model).State = EntityState.Modified;
                        db.SaveChanges();

                        foreach (var item in madeList)
                        {
                            db.OrderWhatWasMade.Add(item);
                        }
                        
                        // A single SaveChanges inserts all the new made-work rows together.
                        db.SaveChanges();

                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// To delete old Order what was made
        /// </summary>
        /// <param name="id"></param>
        public void DeleteOldOrderWhatWasMade(int id)
        {
            // Matching rows are removed and saved one at a time. When the id has no rows the list
            // is empty and nothing is deleted.
            if(id > 0)
            {
                List<OrderWhatWasMade> madeOld = db.OrderWhatWasMade.Where(x => x.OrderId == id).ToList();

                if (madeOld != null)
                {
                    foreach (var item in madeOld)
                    {
                        db.OrderWhatWasMade.Remove(item);
                        db.SaveChanges();
                    }

                }
            }
        }

        /// <summary>
        /// We click on Predivi... butto as employee
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Boolean OnTheCase(int id)
        {
            // Records the signed-in user as working on the order, overwriting anyone already set.
            // In the list filters this moves an unfinished order from status 1 to status 2.
            if (id > 0)
            {
                Order Model = db.Order.Find(id);

                if (Model != null)
                {
                    Model.OnTheCase = My.GetLoggedUserId();
                    db.Entry(Model).State = EntityState.Modified;
                    db.SaveChanges();

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// To make Order 'Storno'
        /// </summary>
        /// <param name="id"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public Boolean Storno(int id, String reason)
        {
            // Both a positive id and a non-blank reason are required. Once StornoBy is set, the
            // order is excluded from GetFiltered, GetList and GetOrdersByIds.
            if (id >= 1 && !String.IsNullOrWhiteSpace(reason))
            {
                Order Model = db.Order.Find(id);
                if (Model != null)
                {
                    Model.StornoBy = My.GetLoggedUserId();
                    Model.StornoReason = reason;
                    db.Entry(Model).State = EntityState.Modified;
                    db.SaveChanges();

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// To save material
        /// </summary>
        /// <param name="id">Order id</param>
        /// <param name="MaterialName">Name of material</param>
        /// <param name="Piece">Number of that material</param>
        /// <returns></returns>
        public Boolean AddMaterial(int id, String MaterialName, int Piece)
        {
            // An order id, a material name and a positive quantity are required.
            if (id > 0 && !String.IsNullOrWhiteSpace(MaterialName) && Piece > 0)
            {
                // The order is looked up only to check that it exists; the material row is linked
                // to it by the id alone.
                Order Model = db.Order.Find(id);
                if (Model != null)
                {
                    OrderMaterial material = new OrderMaterial
                    {
                        OrderId = id,
                        Name = MaterialName,
                        Piece = Piece
                    };
                    db.OrderMaterial.Add(material);
                    db.SaveChanges();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// To get list of Orders
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="status"></param>
        /// <param name="partner"></param>
        /// <param name="service"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        public List<ListOrdersVM> GetList(DateTime? from, DateTime? to, Int32 status, Int32 partner, Int32 service, Int32 pageSize, Int32 page)
        {
            // Passes no user, so this overload never filters by who finished the order.
            return GetList(from, to, status, partner, service, pageSize, page, null);
        }

        /// <summary>
        /// HOW TO USE:
        /// byUser => get orders for one user | partner => get orders for one partner | service = get orders by service
        /// Also user could be filtered by service, or partner or just with status.
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="status">Od kog statusa da prikaze podatke</param>
        /// <param name="partner"></param>
        /// <param name="service"></param>
        /// <param name="pageSize"></param>
        /// <param name="page"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public List<ListOrdersVM> GetList(DateTime? from, DateTime? to, Int32 status, Int32 partner, Int32 service = 0, Int32 pageSize = 999, Int32 page = 1, Int32? user = null)
        {
            // Filtering and paging follow the same steps and status codes as GetFiltered; only the
            // view model type and the optional user filter differ.
            if (from != null && to == null)
                to = DateTime.Today;

            var allData = db.Order
                .Include(x => x.Partner)
                .Include(x => x.Service)
                .Include(x => x.Made)
                .Include(x => x.Material)
                .Where(x => x.StornoBy == null);

            if (from != null && to != null && from.Value.Date <= to.Value.Date)
                allData = allData.Where(x => x.ForDate >= from && x.ForDate <= to);

            if (status == 0)
                allData = allData.Where(x => x.Approved == false).Where(x => x.Invoice == null);
            else if (status == 1)
                allData = allData.Where(x => x.OnTheCase == null && x.FinishedBy == null && x.Approved == false).Where(x => x.Invoice == null);
            else if (status == 2)
                allData = allData.Where(x => x.OnTheCase != null && x.FinishedBy == null).Where(x => x.Invoice == null);
            else if (status == 3)
                allData = allData.Where(x => x.FinishedBy != null && x.Approved == false).Where(x => x.Invoice == null);
            else if (status == 4)
                allData = allData.Where(x => x.Approved == true).Where(x => x.Invoice == null);
            else if (status == 5)
                allData = allData.Where(x => x.FinishedBy != null).Where(x => x.Invoice == null);
            else if (status == 6)
                allData = allData.Where(x => x.Invoice != null);
            else if (status == 7)
                allData = allData.Where(x => x.FinishedBy != null);

            if (service > 0)
                allData = allData.Where(x => x.ServiceId == service);

            if (partner > 0)
                allData = allData.Where(x => x.PartnerId == partner);

            // Narrows the list to orders finished by one user. A null or non-positive user means
            // no user filter.
            if (user != null && user > 0)
                allData = allData.Where(x => x.FinishedBy == user);

            Double temp = (Double)allData.Count() / pageSize; // 19 / 5 = 3.8
            Double total = Math.Ceiling(temp); // 3.8 => 4

            allData = allData.OrderByDescending(x => x.OrderId);

            List<Order> Models = allData.Skip((page - 1) * (pageSize)).Take(pageSize).ToList();

            foreach (var item in Models)
            {
                item.Special = total.ToString();
                break;
            }

            List<ListOrdersVM> vmList = Mapper.Map<List<Order>, List<ListOrdersVM>>(Models);

            return vmList;
        }

        /// <summary>
        /// To save Order with only one step
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public int SaveOneStep(OneStepVM vm)
        {
            // Requires a view model with positive service and partner ids and returns 0 otherwise,
            // so 0 means nothing was saved.
            if (vm != null && vm.ServiceId > 0 && vm.PartnerId > 0)
            {
                Order Model = Mapper.Map<OneStepVM, Order>(vm);

                // The signed-in user enters, takes and finishes the order at the same moment.
                // Because FinishedBy is set straight away, the order never appears under status 1
                // or 2.
                int userId = My.GetLoggedUserId();
                Model.EnteredBy = userId;
                Model.OnTheCase = userId; // Set that employee is on the case
                Model.FinishedBy = userId;
                Model.EnteredAt = Model.FinishedAt = DateTime.Now;

                // For example, an unset ForDate, which is on or before DefDate, becomes today,
                // while a later date is kept.
                Model.ForDate = (vm.ForDate <= DefDate) ? DateTime.Today : vm.ForDate;

                Model.AccessLink = My.GetRandomURL();
                Model.Arrival = vm.Arrival;
                Model.Total = vm.Total;
                // Approval is left open and marked by the DefDate placeholder.
                Model.ApprovedAt = DefDate;

                Model.Note = My.PrepareNote(vm.Note);

                db.Order.Add(Model);
                // The order is saved before the made-work and material rows so that OrderId holds
                // its key.
                db.SaveChanges();

                List<OrderWhatWasMade> madeList = new List<OrderWhatWasMade>();
                foreach (WhatWasMadeVM item in vm.MadeVM)
                {
                    OrderWhatWasMade made = new OrderWhatWasMade
                    {
                        OrderId = Model.OrderId,
                        Hours = item.Hours,
                        Section = item.Section,
                        WhatWasMade = item.WhatWasMade
                    };
                    madeList.Add(made);
                }
                foreach (var item in madeList)
                {
                    db.OrderWhatWasMade.Add(item);
                }
                db.SaveChanges();

                // Each DropDown entry carries the piece count in Id and the material name in Name.
                // Entries with Id 0 or a blank name are skipped, and each accepted material is
                // saved separately.
                if (vm.MaterialNames != null && vm.MaterialNames.Count > 0)
                {
                    foreach (DropDown item in vm.MaterialNames)
                    {
                        if (item.Id != 0 && !String.IsNullOrWhiteSpace(item.Name))
                        {
                            db.OrderMaterial.Add(new OrderMaterial
                            {
                                Piece = item.Id,
                                Name = item.Name,
                                OrderId = Model.OrderId
                            });
                            db.SaveChanges();
                        }
                    }
                }

                // Returns the new order's id, which is positive only after a successful save.
                return Model.OrderId;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// To get all Disapproved orders
        /// </summary>
        /// <returns></returns>
        public List<DisapprovedIndexVM> GetDisapproved()
        {
            // Only unresolved disapprovals are read, together with their orders. An empty result
            // gives null rather than an empty list.
            var AllData = db.Disapproved.Where(x => x.Resolved == false).Include(x => x.Order).ToList();

            if(AllData != null && AllData.Count > 0)
            {
                return Mapper.Map<List<Disapproved>, List<DisapprovedIndexVM>>(AllData);
            }

            return null;
        }

        /// <summary>
        /// To get OneStepVM
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public OneStepVM GetOneStepVM(int id)
        {
            if (id > 0)
            {
                Order Model = db.Order
                   .Include(x => x.Partner)
                   .Include(x => x.Service)
                   .Include(x => x.Made)
                   .Include(x => x.Material)
                   .Where(x => x.OrderId == id).FirstOrDefault();

                if (Model != null)
                {
                    OneStepVM vm = Mapper.Map<Order, OneStepVM>(Model);
                    // ForDate is copied from the stored order after mapping, so the view model
                    // holds the stored date whatever the mapping set.
                    vm.ForDate = Model.ForDate;
                    return vm;
                }
            }
            return null;
        }

        /// <summary>
        /// To resolve disapproved order for the partner
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public Boolean ResolveDisapproved(OneStepVM vm)
        {
            // Applies the corrected values, clears the approval so the order goes back to awaiting
            // approval, and replaces its made-work rows.
            if (vm != null)
            {
                Order Model = db.Order.Find(vm.OrderId);
                if (Model != null)
                {
                    Model.Title = vm.Title;
                    Model.ServiceId = vm.ServiceId;
                    Model.Fault = vm.Fault;
                    Model.Note = My.AppendNote(Model.Note, vm.Note);
                    Model.Arrival = vm.Arrival;
                    Model.Total = vm.Total;
                    Model.ForDate = vm.ForDate;

                    // Approval is reset: Approved false, ApprovedBy an empty string and ApprovedAt
                    // back to the DefDate placeholder.
                    Model.Approved = false;
                    Model.ApprovedBy = "";
                    Model.ApprovedAt = DefDate;

                    db.Entry(Model).State = EntityState.Modified;
                    db.SaveChanges();

                    // Old made-work rows are deleted after the order is saved and before the new
                    // ones are added, the same replace pattern as in FinishOrder.
                    DeleteOldOrderWhatWasMade(Model.OrderId);
                    List<OrderWhatWasMade> madeList = new List<OrderWhatWasMade>();
                    foreach (WhatWasMadeVM item in vm.MadeVM)
                    {
                        OrderWhatWasMade made = new OrderWhatWasMade
                        {
                            OrderId = Model.OrderId,
                            Hours = item.Hours,
                            Section = item.Section,
                            WhatWasMade = item.WhatWasMade
                        };
                        madeList.Add(made);
                    }
                    foreach (var item in madeList)
                    {
                        db.OrderWhatWasMade.Add(item);
                    }
                    db.SaveChanges();

                    // The first open disapproval for the order is closed, with the current user as
                    // resolver. True is returned only when such a record exists, but the order and
                    // made-work changes are already saved before this check, so they stay even
                    // when false is returned.
                    Disapproved dis = db.Disapproved.Where(x => x.OrderId == Model.OrderId && x.Resolved == false).FirstOrDefault();
                    if(dis != null)
                    {
                        dis.Resolved = true;
                        dis.ResolvedBy = My.GetLoggedUserId();
                        db.Entry(dis).State = EntityState.Modified;
                        db.SaveChanges();

                        return true;
                    }

                    
                }
            }
            return false;
        }

        /// <summary>
        /// To get orders by given ids (We want them for one invoice)
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public List<ListOrdersVM> GetOrdersByIds(int[] ids)
        {
            // Null or empty input returns null. Storno orders among the ids are left out, and ids
            // without an order are ignored.
            if(ids != null && ids.Length > 0)
            {
                List<Order> Models = db.Order
                    .Include(x => x.Partner)
                    .Include(x => x.Service)
                    .Include(x => x.Made)
                    .Include(x => x.Material)
                    .Where(x => x.StornoBy == null)
                    .Where(x => ids.Contains(x.OrderId)).ToList();

                // When none of the ids give a listable order, null is returned rather than an
                // empty list.
                if(Models != null && Models.Count > 0)
                {
                    return Mapper.Map<List<Order>, List<ListOrdersVM>>(Models);
                }
            }

            return null;
        }
        
        /// <summary>
        /// To create collection for invoicing page
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        public List<SumOfFinancesVM> SumOfFinances(List<ListOrdersVM> vm)
        {
            // A null or empty list returns null; otherwise the orders are grouped by ServiceId and
            // one sum row is made per service.
            if(vm != null && vm.Count > 0)
            {
                List<IGrouping<Int32, ListOrdersVM>> grList = vm.GroupBy(x => x.ServiceId).ToList();

                List<SumOfFinancesVM> sumList = new List<SumOfFinancesVM>();
                foreach (var group in grList)
                {
                    // sId is the service id shared by every order in the group.
                    int sId = group.Select(x => x.ServiceId).FirstOrDefault();
                    decimal hours = 0;
                    decimal total = 0;

                    List<ListOrdersVM> os = group.Where(x => x.ServiceId == sId).ToList();

                    if (os != null)
                    {
                        foreach (ListOrdersVM item in os)
                        {
                            // Only positive hours and totals add to the sums. For two orders of
                            // one service with 2 and 1.5 hours and totals of 100 and 50, the row
                            // holds 3.5 hours and 150.
                            if (item.PriceVM != null && item.PriceVM.Hours > 0)
                            {
                                hours += item.PriceVM.Hours;
                            }
                            if (item.TotalTotal > 0)
                            {
                                total += item.TotalTotal;
                            }
                        }
                        // The service name for each group is looked up through lService.GetName.
                        sumList.Add(new SumOfFinancesVM
                        {
                            ServiceId = sId,
                            ServiceName = lService.GetName(sId),
                            Hours = hours,
                            Total = total
                        });
                    }
                }

                return sumList;
            }
            
            return null;
        }

        /// <summary>
        /// Make invoicing is completed
        /// </summary>
        /// <param name="ids">String od ids that needs to save</param>
        /// <param name="invoice">Invoice Id</param>
        /// <returns></returns>
        public Boolean CompleteInvoicing(String ids, String invoice)
        {
            if(!String.IsNullOrWhiteSpace(ids))
            {
                // The ids string is turned into integers by StringToListInt; a null or empty
                // result makes the method return false.
                List<Int32> intIds = ids.StringToListInt();

                if(intIds != null && intIds.Count > 0)
                {
                    foreach (var id in intIds)
                    {
                        // Each existing order gets the invoice value and is saved on its own,
                        // while ids with no order are skipped. Setting Invoice moves an order into
                        // status 6 and out of statuses 0 to 5.
                        Order order = db.Order.Find(id);
                        if(order != null)
                        {
                            order.Invoice = invoice;
                            db.Entry(order).State = EntityState.Modified;
                            db.SaveChanges();
                        }
                    }

                    // True is returned once the parsed list is non-empty, even if none of the ids
                    // matched an order.
                    return true;
                }
            }

            return false;
        }
        #endregion Methods
    }
}
