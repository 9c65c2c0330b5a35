/*
 * Handles work orders end to end: filtered and date-ranged lists, creating orders (in one step or
 * through a plain form), finishing, cancelling and adding material, plus small partial views and a
 * partner autocomplete. Most data work goes through the injected IWorkOrders in ifc, while the L*
 * helpers supply dropdowns and raw order queries. POST actions share one pattern: they validate
 * the input and call ifc. On success they put a message in TempData["Mes"] and redirect to Index.
 * On failure they set TempData["Err"] and redisplay the form with its service dropdown rebuilt.
 * Saving or finishing an order also triggers the static EmailController notifications.
 */
using Ser.Areas.WorkOrder.Interfaces;
using Ser.Areas.WorkOrder.Models.Orders;
using Ser.Models;
using Ser.Models.MyHelpers;
using Ser.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using AutoMapper;
using Ser.Extensions;
using Microsoft.AspNet.Identity;
using Ser.Controllers;

namespace Ser.Areas.WorkOrder.Controllers 
{
    /// <summary>
    /// Applies to every action; the extra attribute on List is checked as well, so List needs
    /// SysAdmin or Admin.
    /// </summary>
    [Authorize(Roles = "SysAdmin,Admin,User,Demo")]

    public class OrdersController : Controller
    {
        #region private property

        /// <summary>
        /// Assigned only in the constructor; every order query and save goes through it.
        /// </summary>
        private IWorkOrders ifc;

        /// <summary>
        /// Each controller instance creates its own helpers with new, so they are not injected like
        /// ifc.
        /// </summary>
        private LPartner lPartner = new LPartner();
        private LService lService = new LService();
        private LIdentity lIdentity = new LIdentity();
        private LOrder lOrder = new LOrder();

        #endregion

        #region Ctor

        public OrdersController(IWorkOrders _ifc)
        {
            ifc = _ifc;
        }

        #endregion

        #region Public Section

        /// <summary>
        /// The chosen status and service are echoed into ViewBag so the view can redisplay the
        /// current filter alongside the filtered rows.
        /// </summary>
        public ActionResult Index(int status = 1, int service = 0)
        {
            List<WorkOrdersListVM> items = ifc.GetFiltered(status, service);
            ViewBag.Status = status;
            ViewBag.Service = service;
            ViewBag.ServiceDropDown = lService.GetDropDown(service);
            return View(items);
        }

        [Authorize(Roles = "SysAdmin,Admin")]
        public ActionResult List(DateTime? dateFrom, DateTime? dateTo, int status = 7,
            int partner = 0)
        {
            // A missing date defaults to today and a missing start to one month earlier; the
            // chained assignment updates both the local and ViewBag.
            ViewBag.DateTo = dateTo = (dateTo.HasValue) ? dateTo : DateTime.Today;
            ViewBag.DateFrom = dateFrom = (dateFrom.HasValue) ? dateFrom : DateTime.Today.AddMonths(-1);
            ViewBag.PartnerDropDown = lPartner.GetDropDown(partner);
            ViewBag.Status = status;
            ViewBag.Partner = partner;
            List<ListOrdersVM> items = ifc.GetList(dateFrom, dateTo, status, partner, 
                0, 999, 1);
            // The total is computed from the rows already loaded, so it matches exactly what the
            // view lists.
            ViewBag.Sum = ifc.SumOfFinances(items);
           
            return View(items);
        }


        public ActionResult NewOneStep()
        {
            // Mapping a fresh Order gives the form the entity's default values.
            OneStepVM vm = Mapper.Map<Order, OneStepVM>(new Order());
            return View(vm);
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult NewOneStep(OneStepVM vm)
        {
            if (ModelState.IsValid && vm != null)
            {
                // A positive id is treated as a successful save; any other value falls through to
                // the error path.
                int saveOrderId = ifc.SaveOneStep(vm);
                if (saveOrderId > 0)
                {
                    TempData["Mes"] = Ress.Ress.Sucess;
                    //pokud se uzaviraj zpracovavani teto zakazky je vse v poradku,
                    //tak se posle email hlavnimu sprvci a pokud
                    //je mene jak nula vsech schvalovacich kol je posilan email pracovnikovy pouze ze je mu zakazka prirazena - jako kdyby
                    //byla prirazena pres admina
                    if (!EmailController.SendMasterMail(saveOrderId) | (!vm.DontSendEmail && !EmailController.OrderForAuthorization(saveOrderId)))
                    {
                        // The condition uses a single |, so SendMasterMail always runs, while
                        // OrderForAuthorization runs only when DontSendEmail is false because &&
                        // short-circuits; a false result from either mail call lands here.
                        TempData["Err"] = Ress.Ress.ErrorSendEmail;
                    }
                    // Both Mes and Err may be set on this path: the order was saved but a mail
                    // failed.
                    return RedirectToAction("Index");
                }
            }
            TempData["Err"] = Ress.Ress.Error;
            // The dropdown is not posted back, so it is rebuilt before redisplaying the form.
            vm.Service = lService.GetDropDown(vm.ServiceId);
            return View(vm);
          
        }

        public ActionResult New()
        {
            Order model = new Order();
            NewWorkOrderVM vm = Mapper.Map<Order, NewWorkOrderVM>(model);
            return View(vm);
        }


        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult New(NewWorkOrderVM vm)
        {
            //Musime zkontrolovat ruzne itemy. Jelikoz zde generuji externi zakazky
            if (ModelState.IsValid && vm != null && vm.ServiceId > 0 && vm.PartnerId > 0)
            {
                // Besides model validation, both ServiceId and PartnerId must be positive; a
                // non-null result from SaveNewWorkOrder counts as saved, and no email is sent on
                // this path.
                if(ifc.SaveNewWorkOrder(vm).HasValue)
                {
                    TempData["Mes"] = Ress.Ress.Sucess;
                    return RedirectToAction("Index");
                }
            }

            TempData["Err"] = Ress.Ress.Error;
            vm.Service = lService.GetDropDown(vm.ServiceId);
            return View(vm);
        }


        public ActionResult Finish(int order)
        {
            //ze MODEL se zakazkami se musi posilat pouze ForDate a Arrival, ostatni byude se jen editovat
            if (order > 0)
            {
                // A positive order loads the record and presets ForDate to today; any other value
                // returns 404.
                CompleteWorkOrderVM vm = ifc.GetSingle(order);
                vm.ForDate = DateTime.Today.Date;
                return View(vm);
            }
            else
                return HttpNotFound();
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult Finish(CompleteWorkOrderVM vm)
        {
            // Finishing requires the what-was-made data and a chosen service in addition to a
            // valid model.
            if (ModelState.IsValid && vm != null && vm.MadeVM != null && vm.ServiceId > 0)
            {
                if (ifc.FinishOrder(vm))
                {
                    // The authorization mail is optional, but the master mail below is sent after
                    // every successful finish and its result is ignored.
                    if (!vm.DontSendEmail)
                    {
                        //poslat mail o schvaleni
                        if (!EmailController.OrderForAuthorization(vm.OrderId))
                        {
                            TempData["Err"] = Ress.Ress.ErrorSendEmail;
                        }
                    }
                    //email pro globalniho komisare, pokud je globalni komisar niz
                    //jestli je to mozne, tak posle mail vsem pracovnikum
                    EmailController.SendMasterMail(vm.OrderId);
                    TempData["Mes"] = Ress.Ress.Sucess;
                    return RedirectToAction("Index");
                }
            }
            // On failure the order is reloaded and the user's entries are copied over it, so the
            // view shows fresh stored data without losing the typed values.
            CompleteWorkOrderVM finishVM = ifc.GetSingle(vm.OrderId);
            finishVM.MadeVM = vm.MadeVM;
            finishVM.Arrival = vm.Arrival;
            finishVM.Total = vm.Total;
            finishVM.ForDate = vm.ForDate;
            finishVM.Service = lService.GetDropDown(vm.ServiceId);
            TempData["Err"] = Ress.Ress.Error;
            return View(finishVM);
            
        }

        /// <summary>
        /// Return need JSON
        /// </summary>
        public JsonResult PartnerAutoComplete(string term)
        {
            using (DataContext dc = new DataContext())
            {
                // Matches case-insensitively on a substring of FriendlyName, Name or PersonName,
                // but always labels the result with FriendlyName; GET is allowed so an
                // autocomplete widget can call it.
                var result = dc.Partner.Where(x => x.FriendlyName.ToLower().Contains(term.ToLower()) || x.Name.ToLower().Contains(term.ToLower()) || x.PersonName.ToLower().Contains(term.ToLower()))
                    .Select(x => new { id = x.PartnerId, label = x.FriendlyName }).ToList();
                return Json(result, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult _WhatWasMade(int? id, int i = 0)
        {
            if (id.HasValue && id > 0)
            {
                // A missing, non-positive or unknown id falls through to an empty model; i is
                // copied into Index in both cases.
                WhatWasMadeVM vm = ifc.GetSingleWhatWasMade(id.Value);
                if (vm != null)
                {
                    vm.Index = i;
                    return PartialView(vm);
                }
            }
            WhatWasMadeVM model = new WhatWasMadeVM()
            {
                Index = i
            };
            return PartialView(model);
        }

        public ActionResult _MaterialInOneStep(int? id, int i = 0)
        {
            // id is not used; only i reaches the view, as Selected.
            DropDown model = new DropDown()
            {
                Selected = i
            };
            return PartialView(model);
        }

        public ActionResult _OnTheCase(int order)
        {
            if (order > 0)
            {
                // The order is updated from a plain GET; both outcomes redirect to Index with a
                // different message.
                if (ifc.OnTheCase(order))
                {
                    TempData["Mes"] = Ress.Ress.Sucess;
                    return RedirectToAction("Index");
                }
            }
            TempData["Err"] = Ress.Ress.Error;
            return RedirectToAction("Index");
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult _CancelOrder(int id = 0, string reason = "")
        {
            // Cancelling requires a positive id, a non-blank reason and an authenticated user.
            if (id >= 1 && !string.IsNullOrWhiteSpace(reason) && HttpContext.User.Identity.IsAuthenticated)
            {
                if (ifc.Storno(id, reason))
                {
                    TempData["Mes"] = Ress.Ress.Sucess;
                    return RedirectToAction("Index");
                }
            }
            TempData["Err"] = Ress.Ress.Error;
            return RedirectToAction("Index");
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult _Material(int Piece, string MaterialName, int id, string returnTo = "")
        {
            if (id >= 1 && !string.IsNullOrWhiteSpace(MaterialName) && Piece > 0)
            {
                // On success returnTo chooses the target: "Finish" reopens that order's finish
                // page, "List" goes to List, anything else to Index.
                if (ifc.AddMaterial(id, MaterialName, Piece))
                {
                    TempData["Mes"] = Ress.Ress.Sucess;
                    if (!string.IsNullOrWhiteSpace(returnTo) && returnTo == "Finish")
                    {
                        return RedirectToAction(returnTo, new { order = id });
                    }
                    if (!string.IsNullOrWhiteSpace(returnTo) && returnTo == "List")
                    {
                        return RedirectToAction(returnTo);
                    }
                    return RedirectToAction("Index");

                }
            }
            TempData["Err"] = Ress.Ress.Error;
            // On failure only "Finish" is honoured; "List" falls back to Index.
            if (!string.IsNullOrWhiteSpace(returnTo) && returnTo == "Finish")
            {
                return RedirectToAction(returnTo, new { order = id });
            }           
            return RedirectToAction("Index");          
        }

        public ActionResult Users(DateTime? dateFrom, DateTime? dateTo, int status = 7,
            int user = 0)
        {
            if (user == 0)
            {
                if (HttpContext.User.Identity.IsAuthenticated)
                {
                    // With no user chosen, the current user's id is used, so the page defaults to
                    // the caller's own orders.
                    user = HttpContext.User.Identity.GetUserId().StringToInt();
                }
            }
            ViewBag.Users = lIdentity.GetSystemUsersDropDown(user);
            ViewBag.Status = status;
            ViewBag.DateTo = dateTo = (dateTo.HasValue) ? dateTo : DateTime.Today;
            ViewBag.DateFrom = dateFrom = (dateFrom.HasValue) ? dateFrom : DateTime.Today.AddMonths(-1);
            // Partner is fixed to 0 here and the chosen user is passed as the extra last argument,
            // unlike List.
            List<ListOrdersVM> items = ifc.GetList(dateFrom, dateTo, status, 0, 0, 999,
                1, user);
            ViewBag.Sum = ifc.SumOfFinances(items);
            return View(items);
        }

        public ActionResult ListById(int from = 0, int to = 0)
        {
            if(to == 0)
            {
                // Missing bounds default to the newest ten-id window. For example, with both at 0
                // and a max id of 250, to becomes 250 and from 240. An explicit to of 8 with from
                // 0 gives from = -2.
                to = lOrder.MaxOrderId();
            }
            if (from == 0)
            {
                from = to - 10;
            }
            if (from > to)
            {
                // Inverted bounds are swapped, so from=5, to=3 queries 3 to 5.
                int swap = from;
                from = to;
                to = swap;
            }
            ViewBag.From = from;
            ViewBag.To = to;
            List<Order> orders = lOrder.GetById(from, to);
            if(orders != null)
            {
                List<ListOrdersVM> items = Mapper.Map<List<Order>, List<ListOrdersVM>>(orders);
                ViewBag.Sum = ifc.SumOfFinances(items);
                return View(items);
            }
            
            // A null result renders the view with no model.
            return View();
        }

        public ActionResult ListStorno(int num = 10)
        {
            if(num == 0)
            {
                // Only 0 is replaced by the default of 10; other values, including negatives, go
                // straight to GetStorno.
                num = 10;
            }
            ViewBag.Num = num;
            List<Order> orders = lOrder.GetStorno(num);
            if(orders != null && orders.Count > 0)
            {
                List<ListCanceledVM> items = Mapper.Map<List<Order>, List<ListCanceledVM>>(orders);
                return View(items);
            }
            // A null or empty result renders the view with no model.
            return View();
        }
        #endregion
    }

}
