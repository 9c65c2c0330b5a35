/*
 * Serves order data out of one Entity Framework context. Approvals and disapprovals are written
 * straight to the database. Single orders and ranges are read with their Service, Partner, Made
 * and Material navigations loaded, and order material rows are flattened into DropDown lists. The
 * count of unresolved disapprovals is held in the ASP.NET runtime cache for the number of seconds
 * in the LongCache app setting, so it is shared across requests and is not refreshed when
 * Disapprove adds a row. The status lists are fixed in code, with their names taken from
 * resources.
 */
using Ser.Models;
using Ser.Models.MyHelpers;
using Ser.Interfaces;
using Ser.Extensions;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Configuration;

namespace Ser.Logic
{
    public class LOrder : IOrder
    {
        /// <summary>
        /// One context per instance, shared by every method here, so entities read by one method
        /// are tracked by the same context that later SaveChanges calls use.
        /// </summary>
        DataContext db = new DataContext();
        #region IOrder Members

        /// <summary>
        /// Returns false without touching the database when id is not positive, who is blank or no
        /// order has that id. Approving an order that is already approved overwrites ApprovedAt and
        /// ApprovedBy with the new values.
        /// </summary>
        public bool Approve(int id,string who)
        {
            if(id>0 && !string.IsNullOrWhiteSpace(who))
            {
                Order item=db.Order.Find(id);
                if (item != null)
                {
                    item.Approved = true;
                    item.ApprovedAt = DateTime.Now;
                    item.ApprovedBy = who;
                    // Flags the whole entity as modified, so every column is written on save, not
                    // only the three set above.
                    db.Entry(item).State = System.Data.Entity.EntityState.Modified;
                    db.SaveChanges();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Leaves the order row itself unchanged and records the disapproval as a new unresolved
        /// Disapproved row, so repeated calls add one row each. The id, who and why must all be
        /// present, otherwise false is returned.
        /// </summary>
        public bool Disapprove(int id, string who,string why)
        {
            if (id > 0 && !string.IsNullOrWhiteSpace(who) && !string.IsNullOrWhiteSpace(why))
            {
                Order item = db.Order.Find(id);
                if (item != null)
                {
                    db.Disapproved.Add(new Disapproved() { DisapprovedBy=who,OrderId=id,Reason=why,Resolved=false,At=DateTime.Now});
                    db.SaveChanges();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads the navigations eagerly so callers can read them after the query, and returns null
        /// for a blank link or when no order matches.
        /// </summary>
        public Order GetByLink(string link)
        {
            if (!string.IsNullOrWhiteSpace(link))
                return db.Order.Include(x=>x.Service).Include(x=>x.Partner).Include(x=>x.Made).Include(x=>x.Material).Where(x => x.AccessLink == link).FirstOrDefault();
            else
                return null;
        }

        public Order GetSingle(int id)
        {
            if (id < 1)
                return null;
            else
                return db.Order.Include(x => x.Service).Include(x => x.Partner).Include(x => x.Made).Include(x => x.Material).Where(x=>x.OrderId==id).FirstOrDefault();
        }

        public OrderWhatWasMade GetSingleWhatWasMade(int id)
        {
            if (id < 1)
                return null;
            else
                return db.OrderWhatWasMade.Find(id);
        }

        /// <summary>
        /// Counts the Disapproved rows that are not yet resolved. The value sits in the runtime
        /// cache under a fixed key, with an absolute expiry of LongCache seconds and no sliding
        /// expiry. Every instance and request therefore sees the same number until it expires, even
        /// after Disapprove adds rows.
        /// </summary>
        public int DisapproveCount()
        {
            string cacheKey = "DisapproveCount-1";
            int? tmp = HttpRuntime.Cache[cacheKey] as int?;
            if (!tmp.HasValue)
            {
                tmp = db.Disapproved.Where(x => x.Resolved == false).Count();
                HttpRuntime.Cache.Insert(cacheKey, tmp, null, DateTime.Now.AddSeconds(ConfigurationManager.AppSettings["LongCache"].StringToInt()), TimeSpan.Zero);
            }
            return tmp.Value;
        }

        /// <summary>
        /// Lets callers without an instance read the count. A fresh LOrder and context are built on
        /// each call, but a cache hit runs no query.
        /// </summary>
        public static int StaticDisapproveCount()
        {
            return new LOrder().DisapproveCount();
        }

        /// <summary>
        /// The full list, with the All entry at Id 0 and nothing marked selected.
        /// </summary>
        public List<DropDown> GetStatus()
        {
            return new List<DropDown>() { 
            new DropDown(){Id=0,Name=Ress.Ress.All },
            new DropDown() {Id=1,Name=Ress.Ress.Status1},
            new DropDown(){Id=2,Name=Ress.Ress.Status2},
            new DropDown(){Id=3,Name=Ress.Ress.Status3},
            new DropDown(){Id=4,Name=Ress.Ress.Status4}};
        }

        /// <summary>
        /// For a positive id the All entry is dropped and each of the four entries carries that id
        /// in Selected. A null, 0 or negative id falls back to the full unselected list.
        /// </summary>
        public List<DropDown> GetStatus(int? id)
        {
            if (id.HasValue && id.Value > 0)
                return new List<DropDown>() { new DropDown() { Id = 1, Name = Ress.Ress.Status1,Selected=id.Value }, new DropDown() { Id = 2, Name = Ress.Ress.Status2, Selected = id.Value }, new DropDown() { Id = 3, Name = Ress.Ress.Status3, Selected = id.Value }, new DropDown() { Id = 4, Name = Ress.Ress.Status4, Selected = id.Value } };
            else
                return GetStatus();
        }

        public List<DropDown> GetStatus0()
        {
            return new List<DropDown>() { 
            new DropDown(){Id=0,Name=Ress.Ress.All },
            new DropDown() {Id=1,Name=Ress.Ress.Status1},
            new DropDown(){Id=2,Name=Ress.Ress.Status2},
            new DropDown(){Id=3,Name=Ress.Ress.Status3},
            new DropDown(){Id=4,Name=Ress.Ress.Status4}};
        }

        /// <summary>
        /// Unlike GetStatus(int?), this keeps the All entry in the list when an id is chosen.
        /// </summary>
        public List<DropDown> GetStatus0(int? id)
        {
            if (id.HasValue && id.Value > 0)
                return new List<DropDown>() {  
                    new DropDown(){ Id=0,Name=Ress.Ress.All,Selected=id.Value},
                    new DropDown() { Id = 1, Name = Ress.Ress.Status1,Selected=id.Value }, 
                    new DropDown() { Id = 2, Name = Ress.Ress.Status2, Selected = id.Value }, 
                    new DropDown() { Id = 3, Name = Ress.Ress.Status3, Selected = id.Value }, 
                    new DropDown() { Id = 4, Name = Ress.Ress.Status4, Selected = id.Value } 
                };
            else
                return GetStatus0();
        }

        public List<DropDown> GetStatus6()
        {
            return new List<DropDown>() { 
            new DropDown(){Id=0,Name=Ress.Ress.All },
            new DropDown() {Id=1,Name=Ress.Ress.Status1},
            new DropDown(){Id=2,Name=Ress.Ress.Status2},
            new DropDown(){Id=3,Name=Ress.Ress.Status3},
            new DropDown(){Id=4,Name=Ress.Ress.Status4},
            new DropDown(){Id=5,Name=Ress.Ress.Status5},
            new DropDown(){Id=6,Name=Ress.Ress.Status6}};
        }

        public List<DropDown> GetStatus6(int? id)
        {
            if (id.HasValue && id.Value > 0)
                return new List<DropDown>() {  
                    new DropDown(){ Id=0,Name=Ress.Ress.All,Selected=id.Value},
                    new DropDown() { Id = 1, Name = Ress.Ress.Status1,Selected=id.Value }, 
                    new DropDown() { Id = 2, Name = Ress.Ress.Status2, Selected = id.Value }, 
                    new DropDown() { Id = 3, Name = Ress.Ress.Status3, Selected = id.Value }, 
                    new DropDown() { Id = 4, Name = Ress.Ress.Status4, Selected = id.Value },
                    new DropDown() { Id = 5, Name = Ress.Ress.Status5, Selected = id.Value }, 
                    new DropDown() { Id = 6, Name = Ress.Ress.Status6, Selected = id.Value } 
                };
            else
                return GetStatus6();
        }
        
        /// <summary>
        /// Only the Year of the argument is used, so any DateTime in the wanted year gives the same
        /// result. The list holds one invoice value per matching order of that partner.
        /// </summary>
        public List<string> GetInvoices(DateTime year, int partnerId)
        {
            List<string> inv = db.Order.Where(x => x.ForDate.Year == year.Year).Where(x=>x.PartnerId==partnerId).Select(x => x.Invoice).ToList();
            return inv;
        }

        /// <summary>
        /// Matches by substring, not by equality, so a short invoice text can return orders from
        /// many invoices. Blank input returns null rather than an empty list.
        /// </summary>
        public List<Order> GetOrdersByInvoice(string invoice)
        {
            if (!string.IsNullOrWhiteSpace(invoice))
            {
                return db.Order.Where(x => x.Invoice.Contains(invoice)).ToList();
            }
            return null;
        }

        /// <summary>
        /// Both bounds are inclusive and stornoed orders are left out; for example, from=10 and
        /// to=12 returns orders 10, 11 and 12 where StornoBy is null. When from is equal to or
        /// above to, the method returns null, so a single id cannot be fetched here.
        /// </summary>
        public List<Order> GetById(int from, int to)
        {
            if (from < to)
            {
                return db.Order.Include(x => x.Service).Include(x => x.Partner).Include(x => x.Made).Include(x => x.Material).Where(x => x.StornoBy == null).Where(x => x.OrderId <= to && x.OrderId >= from).ToList();
            }
            return null;
        }

        /// <summary>
        /// The cast to int? lets Max over an empty table yield null instead of throwing, and the
        /// coalesce then turns that null into 0.
        /// </summary>
        public int MaxOrderId()
        {
            // 0 when there is no order yet.
            return db.Order.Max(x => (int?)x.OrderId) ?? 0;
        }

        /// <summary>
        /// Returns the num most recent stornoed orders, highest OrderId first, with the same
        /// navigations loaded.
        /// </summary>
        public List<Order> GetStorno(int num)
        {
            return db.Order.Include(x => x.Service).Include(x => x.Partner).Include(x => x.Made).Include(x => x.Material).Where(x=>x.StornoBy.HasValue).OrderByDescending(x=>x.OrderId).Take(num).ToList();
        }

        /// <summary>
        /// The id is an order id. Each OrderMaterial row of that order becomes one entry, with
        /// Piece in Id and Name in Name. An order with no material gives an empty list, and a
        /// non-positive id gives null.
        /// </summary>
        public List<DropDown> GetMaterial(int id)
        {
            if (id > 0)
            {
                List<OrderMaterial> list = db.OrderMaterial.Where(x => x.OrderId == id).ToList();
                if (list != null)
                {
                    List<DropDown> result = new List<Models.MyHelpers.DropDown>();
                    foreach (var i in list)
                    {
                        result.Add(new Models.MyHelpers.DropDown() { Id = i.Piece, Name = i.Name });
                    }
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Parses ids with StringToListInt and concatenates the material of each order in the
        /// parsed order, so a repeated id repeats its material. Blank input or a null parse result
        /// returns null.
        /// </summary>
        public List<DropDown> GetMaterial(string ids)
        {
            if (!string.IsNullOrWhiteSpace(ids))
            {
                List<int> listIds = ids.StringToListInt();
                if (listIds != null)
                {
                    List<DropDown> result = new List<Models.MyHelpers.DropDown>();
                    foreach (int i in listIds)
                    {
                        List<DropDown> tmp = GetMaterial(i);
                        if (tmp != null && tmp.Count > 0)
                        {
                            foreach (var t in tmp)
                            {
                                result.Add(t);
                            }
                        }
                    }
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Does the same merge as the string overload for a list that is already parsed.
        /// Non-positive ids add nothing because GetMaterial(int) returns null for them.
        /// </summary>
        public List<DropDown> GetMaterial(List<int> ids)
        {
            if (ids != null)
            {
                List<DropDown> result = new List<DropDown>();
                foreach(int i in ids)
                {
                    List<DropDown> tmp=GetMaterial(i);
                    if(tmp!=null && tmp.Count>0)
                    {
                        foreach(var t in tmp)
                        {
                            result.Add(t);
                        }
                    }
                }
                return result;
            }
            return null;
        }
        #endregion
    }
}
