/*
 * Serves the admin pages for application-wide settings: the company details block, the notify-to
 * mail address and the mail settings. Each GET action reads current values through the LApp field
 * and passes them to a view. Each POST action, guarded by an anti-forgery token, sends the edited
 * values back through that field and redirects to Index on success. Company details are stored as
 * name/value rows, and the edit form always shows the same six prefixed names in a fixed order,
 * whether or not rows exist for them yet.
 */
using System;
using System.Linq;
using Ser.Areas.Admin.Models.AdministrateApp;
using Ser.Logic;
using System.Web.Mvc;
using Ser.Models;
using System.Collections.Generic;
using Ress;

namespace Ser.Areas.Admin.Controllers
{
    /// <summary>
    /// Only users in the SysAdmin, Admin or Demo roles reach any action here.
    /// </summary>
    [Authorize(Roles = "SysAdmin,Admin,Demo")]
    public class AdministrateAppController : Controller
    {
        LApp ifc = new LApp();

        public ActionResult Index()
        {
            IndexBasicAppVM vm = new IndexBasicAppVM()
            {
                CompanyDetails = ifc.GetCompanyDetails(),
                NotifyToMail = ifc.GetNotifyTo(),
            };
            return View(vm);
        }

        public ActionResult EditNotifyToMail()
        {
            ViewBag.Val = ifc.GetNotifyTo();
            return View();
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditNotifyToMail(string val)
        {
            // SaveNotifyTo's result is not used, so the action redirects to Index in every case
            // that does not throw.
            ifc.SaveNotifyTo(val);
            return RedirectToAction("Index");
        }

        public ActionResult EditCompanyDetails()
        {
            // Every slot name is this prefix plus a fixed suffix, and the prefix also goes to the
            // view in the model.
            string prefix = "Company_";
            var dbDetails = ifc.GetCompanyDetails();
            if (dbDetails != null && dbDetails.Count > 0)
            {
                EditCompanyDetailsVM eCompany = new EditCompanyDetailsVM()
                {
                    Prefix = prefix,
                    CompanyDetails = new List<CompanyDetailsVM>()
                };
                // Exact names decide whether a slot is already stored. The row then taken is the
                // first whose name contains the slot name, and its Id travels with it so the POST
                // can tell stored rows from new ones.
                List<string> names = dbDetails.Select(x => x.Name).ToList();
                // Example: with stored rows Company_Title (Id 4) and Company_MasterMail (Id 9),
                // the list becomes Title with Id 4 and its value, Line1 to Line4 empty with Id 0,
                // then MasterMail with Id 9.
                if (names.Contains(prefix + "Title"))
                {
                    var item = dbDetails.Where(x => x.Name.Contains(prefix + "Title")).FirstOrDefault();
                    eCompany.CompanyDetails.Add(new CompanyDetailsVM() { Name = item.Name, Val = item.Val, Id = item.Id });
                }
                else
                {
                    // A missing slot is added by name only, with Id 0 and no value, so the form
                    // still shows all six fields in order.
                    eCompany.CompanyDetails.Add(new CompanyDetailsVM() { Name = prefix + "Title" });
                }
                if (names.Contains(prefix + "Line1"))
                {
                    var item = dbDetails.Where(x => x.Name.Contains(prefix + "Line1")).FirstOrDefault();
                    eCompany.CompanyDetails.Add(new CompanyDetailsVM() { Name = item.Name, Val = item.Val, Id = item.Id });
                }
                else
                {
                    eCompany.CompanyDetails.Add(new CompanyDetailsVM() { Name = prefix + "Line1" });
                }
                if (names.Contains(prefix + "Line2"))
                {
                    var item = dbDetails.Where(x => x.Name.Contains(prefix + "Line2")).FirstOrDefault();
                    eCompany.CompanyDetails.Add(new CompanyDetailsVM() { Name = item.Name, Val = item.Val, Id = item.Id });
                }
                else
                {
                    eCompany.CompanyDetails.Add(new CompanyDetailsVM() { Name = prefix + "Line2" });
                }
                if (names.Contains(prefix + "Line3"))
                {
                    var item = dbDetails.Where(x => x.Name.Contains(prefix + "Line3")).FirstOrDefault();
                    eCompany.CompanyDetails.Add(new CompanyDetailsVM() { Name = item.Name, Val = item.Val, Id = item.Id });
                }
                else
                {
                    eCompany.CompanyDetails.Add(new CompanyDetailsVM() { Name = prefix + "Line3" });
                }
                if (names.Contains(prefix + "Line4"))
                {
                    var item = dbDetails.Where(x => x.Name.Contains(prefix + "Line4")).FirstOrDefault();
                    eCompany.CompanyDetails.Add(new CompanyDetailsVM() { Name = item.Name, Val = item.Val, Id = item.Id });
                }
                else
                {
                    eCompany.CompanyDetails.Add(new CompanyDetailsVM() { Name = prefix + "Line4" });
                }
                if (names.Contains(prefix + "MasterMail"))
                {
                    var item = dbDetails.Where(x => x.Name.Contains(prefix + "MasterMail")).FirstOrDefault();
                    eCompany.CompanyDetails.Add(new CompanyDetailsVM() { Name = item.Name, Val = item.Val, Id = item.Id });
                }
                else
                {
                    eCompany.CompanyDetails.Add(new CompanyDetailsVM() { Name = prefix + "MasterMail" });
                }
                return View(eCompany);
            }
            else
            {
                // With no stored rows at all (null or empty), the same six names are offered
                // blank.
                EditCompanyDetailsVM eCompany = new EditCompanyDetailsVM()
                {
                    Prefix = prefix,
                    CompanyDetails = new List<CompanyDetailsVM>()
                    {
                        new CompanyDetailsVM(){Name = prefix + "Title" },
                        new CompanyDetailsVM(){Name = prefix + "Line1" },
                        new CompanyDetailsVM(){Name = prefix + "Line2" },
                        new CompanyDetailsVM(){Name = prefix + "Line3" },
                        new CompanyDetailsVM(){Name = prefix + "Line4" },
                        new CompanyDetailsVM(){Name = prefix + "MasterMail"}
                    }
                };
                return View(eCompany);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditCompanyDetails(EditCompanyDetailsVM vm)
        {
            if (vm != null && ModelState.IsValid)
            {
                List<App> app = new List<App>();
                foreach (var item in vm.CompanyDetails)
                {
                    // Only positive Ids are copied, so a slot that had no stored row reaches
                    // SaveCompanyDetails with the default Id.
                    App i = new App() { Name = item.Name, Val = item.Val };
                    if (item.Id > 0)
                    {
                        i.Id = item.Id;
                    }
                    app.Add(i);
                }
                // A false result from SaveCompanyDetails is handled like invalid input: the error
                // message is set and the form is shown again.
                if (ifc.SaveCompanyDetails(app))
                {
                    TempData["Mes"] = Ress.Ress.Sucess;
                    return RedirectToAction("Index");
                }
            }
            // Reached on invalid input or a failed save. TempData carries the message, and vm is
            // redisplayed as posted.
            TempData["Err"] = Ress.Ress.Error;
            return View(vm);
        }

        public ActionResult EditMailSettings()
        {
            var vm = ifc.GetMailSettings();
            return View(vm);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult EditMailSettings(MailSettingsVM vm)
        {
            // This follows the same pattern as the company details POST: it saves only when the
            // model is valid, redirects on true, and otherwise shows the error with the submitted
            // values.
            if (vm != null && ModelState.IsValid)
            {
                if (ifc.SaveMailSettings(vm))
                {
                    TempData["Mes"] = Ress.Ress.Sucess;
                    return RedirectToAction("Index");
                }
            }
            TempData["Err"] = Ress.Ress.Error;
            return View(vm);
        }
    }
}
