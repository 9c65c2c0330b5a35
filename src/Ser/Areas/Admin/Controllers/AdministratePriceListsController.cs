/*
 * Lets admins view and rewrite service price lists, either for one partner or for the default list
 * whose rows have no partner. Edit builds one row per service from LService and fills each price
 * from the stored PriceList row, or zero if there is none. The POST replaces that partner's whole
 * set inside a database transaction: DeleteOld removes the existing rows, then one new row is
 * added per submitted service. Partner id 0 or null stands for the default list throughout, and
 * the controller owns the DataContext field and releases it in Dispose.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Ser.Areas.Admin.Models.PriceLists;
using Ser.Extensions;
using Ser.Logic;
using Ser.Models;
using Ser.Models.MyHelpers;

namespace Ser.Areas.Admin.Controllers
{
    [Authorize(Roles = "SysAdmin,Admin,Demo")]
    public class AdministratePriceListsController : Controller
    {
        DataContext db = new DataContext();
        LService lService = new LService();
        LPartner lPartner = new LPartner();

        public ActionResult Index()
        {
            // Partner and Service are loaded eagerly so the view can show their names.
            // ViewBag.Partner holds the distinct partner ids that already have prices, with a null
            // id marking the default list.
            List<PriceList> model = db.PriceList.Include(p => p.Partner).Include(p => p.Service).ToList();
            ViewBag.Partner = model.Select(x=> x.PartnerId).ToHashSet();
            ViewBag.PartnerDropDown = lPartner.GetDropDown();
            return View(model);
        }

        /// <summary>
        /// Only turns an id into a redirect to Edit with that id in the route.
        /// </summary>
        public ActionResult Redirect(int id)
        {
            return RedirectToAction("Edit", new { id = id });
        }

        public ActionResult Edit(int? id)
        {
            List<Service> allServices = lService.GetAll();
            // A positive id selects that partner's list, while null, zero or a negative id selects
            // the default list.
            if (id != null && id > 0)
            {
                Partner partner = lPartner.GetSingle(id.Value);
                if (partner != null)
                {
                    if (allServices != null && allServices.Count > 0)
                    {
                        EditPriceListsVM vm = new EditPriceListsVM()
                        {
                            PartnerId = partner.PartnerId,
                            PartnerName = partner.Name,
                            PriceListsVM = new List<PriceListsVM>()
                        };
                        foreach (var item in allServices)
                        {
                            vm.PriceListsVM.Add(new PriceListsVM()
                            {
                                ServiceId = item.ServiceId,
                                PartnerId = id,
                                Price = GetDBPrice(item.ServiceId, id.Value),
                                ServiceName = item.Name
                            });
                        }
                        return View(vm);
                    }
                }
            }
            else
            {
                if (allServices != null && allServices.Count > 0)
                {
                    EditPriceListsVM vm = new EditPriceListsVM()
                    {
                        PartnerId = 0,
                        PartnerName = Ress.Ress.NoPartner,
                        PriceListsVM = new List<PriceListsVM>()
                    };
                    foreach (var item in allServices)
                    {
                        vm.PriceListsVM.Add(new PriceListsVM()
                        {
                            ServiceId = item.ServiceId,
                            Price = GetDBPrice(item.ServiceId,0),
                            ServiceName = item.Name
                        });
                    }
                    return View(vm);
                }
            }
            // Reached when the partner id is unknown or when no services exist, in either branch.
            return HttpNotFound();
        }

        /// <summary>
        /// Looks up one stored price per call, so Edit issues one query per service. Example:
        /// service 5 with partner 3 and no matching row returns 0, as does any serviceId of 0 or
        /// less. Partner 0 matches only rows whose PartnerId is null.
        /// </summary>
        private decimal GetDBPrice(int serviceId, int partnerId)
        {
            if (serviceId > 0)
            {
                if (partnerId > 0)
                {
                    var price = db.PriceList.Where(x => x.ServiceId == serviceId && x.PartnerId == partnerId).FirstOrDefault();
                    if (price != null)
                    {
                        return price.Price;
                    }
                }
                else
                {
                    var price = db.PriceList.Where(x => x.ServiceId == serviceId && x.PartnerId == null).FirstOrDefault();
                    if (price != null)
                    {
                        return price.Price;
                    }
                }
                
            }
            return decimal.Zero;
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(EditPriceListsVM vm)
        {
            if (ModelState.IsValid && vm != null)
            {
                // All deletes and inserts share this transaction. SaveChanges runs per row, but
                // nothing is kept unless Commit is reached, because disposing an uncommitted
                // transaction rolls it back.
                using (var transaction = db.Database.BeginTransaction())
                {
                    DeleteOld(vm.PartnerId);
                    foreach (var item in vm.PriceListsVM)
                    {
                        // PartnerId 0 from the form is stored as null, which is the marker of the
                        // default list that GetDBPrice and DeleteOld look for.
                        int? partner = null;
                        if (vm.PartnerId > 0)
                        {
                            partner = vm.PartnerId;
                        }
                        db.PriceList.Add(new PriceList() 
                        {
                            PartnerId = partner,
                            Price = item.Price,
                            ServiceId = item.ServiceId
                        });
                        db.SaveChanges();
                    }
                    transaction.Commit();
                }
                return RedirectToAction("Index");
            }
            return View(vm);
        }

        /// <summary>
        /// Removes every row of one list: the rows of partner id when it is positive, otherwise all
        /// rows with no partner.
        /// </summary>
        private void DeleteOld(int? id)
        {
            List<PriceList> pricelist;
            if (id != null && id > 0)
            {
                pricelist = db.PriceList.Where(x => x.PartnerId == id).ToList();
            }
            else
            {
                pricelist = db.PriceList.Where(x => x.PartnerId == null).ToList();
            }
            if (pricelist != null && pricelist.Count > 0)
            {
                foreach (var item in pricelist)
                {
                    db.PriceList.Remove(item);
                    db.SaveChanges();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
