/*
 * Basic create, view and edit pages for partners, working directly on the Partner set of a
 * DataContext that the controller owns and disposes. A missing id gives 400 and an unknown id
 * gives 404.
 */
using Ser.Models;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Net;
using System.Web.Mvc;

namespace Ser.Areas.Partners.Controllers
{
    [Authorize(Roles = "SysAdmin,Admin,User,Demo")]
    public class PartnersController : Controller
    {
        private DataContext db = new DataContext();

        public ActionResult Index()
        {
            List<Partner> p = db.Partner.ToList();
            return View(p);
        }

        public ActionResult Details(int? id)
        {
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            Partner partner = db.Partner.Find(id);
            if (partner == null)
            {
                return HttpNotFound();
            }
            return View(partner);
        }

        public ActionResult Create()
        {
            // New partners start with ShowFinances switched on.
            Partner p = new Partner() { ShowFinances = true };
            return View(p);
        }

        /// <summary>
        /// Only the listed fields are bound from the form on create.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create([Bind(Include = "PartnerId,Name,FriendlyName,PersonName,Contact,Mail,Adress,ShowFinances")] Partner partner)
        {
            if (ModelState.IsValid)
            {
                // A blank or whitespace FriendlyName takes the value of Name. For example, Name
                // "X" with an empty FriendlyName saves both as "X".
                if (string.IsNullOrWhiteSpace(partner.FriendlyName))
                {
                    partner.FriendlyName = partner.Name;
                }
                db.Partner.Add(partner);
                db.SaveChanges();
                return RedirectToAction("Index");
            }
            return View(partner);
        }

        public ActionResult Edit(int? id)
        {
            if (id == null)
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
            Partner partner = db.Partner.Find(id);
            if (partner == null)
            {
                return HttpNotFound();
            }
            return View(partner);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(Partner partner)
        {
            if (ModelState.IsValid)
            {
                // The posted object is attached as Modified, so SaveChanges writes every scalar
                // property from it, keyed by its PartnerId. The form must therefore post all
                // fields, because nothing is reloaded from the database.
                db.Entry(partner).State = EntityState.Modified;
                db.SaveChanges();
                return RedirectToAction("Index");
            }
            return View(partner);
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
