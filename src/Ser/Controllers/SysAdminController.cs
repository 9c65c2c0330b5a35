/*
 * Gives system administrators pages to send a test e-mail, edit user accounts with their roles and
 * partner link, and list, create and rename roles. User and role changes go through the ASP.NET
 * Identity managers. These come from the constructor or, failing that, from the OWIN context of
 * the request. A one-time Initialize action seeds the standard roles and a first SysAdmin account.
 * It records the run as an App row in the controller's own DataContext, which Dispose releases.
 */
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using Ser.Logic;
using Ser.Models;
using static Ser.Models.SysAdminVM;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using System.Web;
using System.Web.Mvc;

namespace Ser.Controllers
{
    [Authorize(Roles = "SysAdmin")]
    public class SysAdminController : Controller
    {
        /// <summary>
        /// Read and written only by Initialize, and released in Dispose.
        /// </summary>
        DataContext db = new DataContext();
        /// <summary>
        /// Used when no managers are supplied; the manager properties then fall back to the OWIN
        /// context.
        /// </summary>
        public SysAdminController()
        {
        }

        public SysAdminController(ApplicationUserManager userManager, ApplicationRoleManager roleManager)
        {
            UserManager = userManager;
            RoleManager = roleManager;
        }

        private ApplicationUserManager _userManager;
        public ApplicationUserManager UserManager
        {
            get
            {
                // A manager set through the constructor or setter wins; otherwise the one
                // registered for the current request is fetched on every read.
                return _userManager ?? HttpContext.GetOwinContext().GetUserManager<ApplicationUserManager>();
            }
            set
            {
                _userManager = value;
            }
        }

        private ApplicationRoleManager _roleManager;
        public ApplicationRoleManager RoleManager
        {
            get
            {
                // Same fallback as UserManager, but the setter is private, so only the constructor
                // can supply a role manager.
                return _roleManager ?? HttpContext.GetOwinContext().Get<ApplicationRoleManager>();
            }
            private set
            {
                _roleManager = value;
            }
        }

        // GET: SysAdmin
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult MailTest()
        {
            return View();
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult MailTest(string to)
        {
            // Sending happens only for a non-blank address, and the redirect to Index happens
            // either way.
            if (!string.IsNullOrWhiteSpace(to))
            {
                EmailController.Test(to);
            }
            return RedirectToAction("Index");
        }

        // USERS
        public ActionResult UserIndex()
        {
            return View(UserManager.Users.ToList());
        }

        public async Task<ActionResult> UserEdit(int id)
        {
            var user = await UserManager.FindByIdAsync(id);
            if (user == null)
            {
                return HttpNotFound();
            }
            // The partner link is looked up through LPartner rather than taken from the user
            // object.
            var editUser = new EditUserViewModel()
            {
                Id = user.Id,
                Email = user.Email,
                Name = user.Name,
                Contact = user.Contact,
                UserName = user.UserName,
                PartnerId = new LPartner().GetPartnerUserId(user.Id)
            };
            await FillUserChoices(editUser);
            return View(editUser);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> UserEdit([Bind(Include = "Email,Id,Name,Contact,UserName,PartnerId")] EditUserViewModel editUser, params string[] selectedRole)
        {
            var user = await UserManager.FindByIdAsync(editUser.Id);
            if (user == null)
            {
                return HttpNotFound();
            }
            if (ModelState.IsValid)
            {
                user.Email = editUser.Email;
                user.Name = editUser.Name;
                user.Contact = editUser.Contact;
                user.UserName = editUser.UserName;
                var result = await UserManager.UpdateAsync(user);
                if (result.Succeeded)
                {
                    // When no box is ticked nothing is posted, so selectedRole is null and is
                    // treated as empty, which removes every role the user holds.
                    selectedRole = selectedRole ?? new string[] { };
                    var userRoles = await UserManager.GetRolesAsync(user.Id);
                    // Roles are reconciled by set difference. For held {Admin, User} and ticked
                    // {Admin, SysAdmin}, SysAdmin is added, User is removed and Admin is left
                    // untouched.
                    await UserManager.AddToRolesAsync(user.Id, selectedRole.Except(userRoles).ToArray());
                    await UserManager.RemoveFromRolesAsync(user.Id, userRoles.Except(selectedRole).ToArray());
                    // The partner link changes only after the account update has succeeded.
                    new LPartner().UpdateUserToPartner(user.Id, editUser.PartnerId);
                    TempData["Mes"] = Ress.Ress.Sucess;
                    return RedirectToAction("UserIndex");
                }
                // Only the first Identity error message is shown.
                ModelState.AddModelError("", result.Errors.First());
            }
            // The role list and the partner drop-down are not posted back, so they are rebuilt
            // before the form is shown again.
            await FillUserChoices(editUser);
            return View(editUser);
        }

        /// <summary>
        /// The role check boxes (the user's roles ticked) and the partner drop-down of the user form.
        /// </summary>
        private async Task FillUserChoices(EditUserViewModel editUser)
        {
            // Roles are read from the store for editUser.Id, so a redisplayed form ticks the
            // stored roles, not the ones just posted.
            var userRoles = await UserManager.GetRolesAsync(editUser.Id);
            // Each role becomes a check box whose text and value are both the role name.
            editUser.RolesList = RoleManager.Roles.ToList().Select(x => new SelectListItem() { Selected = userRoles.Contains(x.Name), Text = x.Name, Value = x.Name });
            // The current partner id preselects the matching drop-down entry.
            ViewBag.PartnerId = new SelectList(new LPartner().GetDropDown(), "Id", "Name", editUser.PartnerId);
        }

        // ROLES
        public ActionResult RoleIndex()
        {
            return View(RoleManager.Roles);
        }

        public ActionResult RoleCreate()
        {
            return View();
        }

        [HttpPost]
        public async Task<ActionResult> RoleCreate(RoleViewModel roleViewModel)
        {
            if (ModelState.IsValid)
            {
                var role = new ApplicationRole(roleViewModel.Name);
                var roleresult = await RoleManager.CreateAsync(role);
                if (!roleresult.Succeeded)
                {
                    // On a creation error, the first message is shown above an empty form.
                    ModelState.AddModelError("", roleresult.Errors.First());
                    return View();
                }
                return RedirectToAction("RoleIndex");
            }
            return View();
        }

        public async Task<ActionResult> RoleEdit(int id)
        {
            // A non-positive id is answered with 400 before any lookup.
            if (id > 0)
            {
                var role = await RoleManager.FindByIdAsync(id);
                if (role == null)
                {
                    return HttpNotFound();
                }

                RoleViewModel roleModel = new RoleViewModel() { Id = role.Id, Name = role.Name };

                return View(roleModel);
            }
            else
            {
                return new HttpStatusCodeResult(HttpStatusCode.BadRequest);
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> RoleEdit([Bind(Include = "Name,Id")] RoleViewModel roleModel)
        {
            if (ModelState.IsValid)
            {
                var role = await RoleManager.FindByIdAsync(roleModel.Id);
                // A role that no longer exists by the time of the post gives 404.
                if (role == null)
                {
                    return HttpNotFound();
                }
                role.Name = roleModel.Name;
                await RoleManager.UpdateAsync(role);
                return RedirectToAction("RoleIndex");
            }
            return View();
        }

        /// <summary>
        /// Reachable without signing in, which lifts the class-level SysAdmin requirement for this
        /// action.
        /// </summary>
        [AllowAnonymous]
        public async Task<ActionResult> Initialize()
        {
            // Initialization counts as done once any App row's name contains "Initialize", and
            // every later call gets 404.
            App app = db.App.Where(x => x.Name.Contains("Initialize")).FirstOrDefault();
            if (app == null)
            {
                // Roles are created first because InitUser adds the new account to the SysAdmin
                // role.
                await InitRoleCreate();
                await InitUser();

                // The marker row is written only after both seeding steps have been awaited.
                db.App.Add(new App() { Name = "Initialize", Val = "true" });
                db.SaveChanges();

                return View();
            }

            return HttpNotFound();
        }

        private async Task InitRoleCreate()
        {
            // The five role names include the three that PartnerPortalController authorizes.
            var model = new List<string>() { "SysAdmin", "Admin", "User", "PartnerPortal_Admin", "PartnerPortal_User" };
            foreach (string RoleName in model)
            {
                var role = new ApplicationRole(RoleName);
                await RoleManager.CreateAsync(role);
            }

        }

        /// <summary>
        /// Seeds one account with a confirmed e-mail, lockout turned off and two-factor off, then
        /// adds it to SysAdmin.
        /// </summary>
        private async Task InitUser()
        {
            //SysAdmin
            var user = new ApplicationUser
            {
                UserName = "SysAdmin",
                Email = "SysAdmin@localhost.loc",
                Name = "Sys Admin",
                Contact = "00 00 00 00 00",
                TwoFactorEnabled = false,
                LockoutEnabled = false,
                EmailConfirmed = true,

            };

            await UserManager.CreateAsync(user, "<SYSADMIN_PASSWORD>");
            await UserManager.AddToRolesAsync(user.Id, new string[] { "SysAdmin" });

        }

        /// <summary>
        /// Disposes the DataContext only on an explicit dispose, then lets the base class release
        /// its own resources.
        /// </summary>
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
