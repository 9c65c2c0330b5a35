/*
 * Tests for the start of the system, sign-in, user and role administration, and mail sending. They
 * use the user and role managers that the current request's OWIN context provides, on a fresh
 * database per test. Most tests first call Initialize, which must run before the SysAdmin account
 * exists. The account tests then use that account's password to sign in, register users, link them
 * to partners, and edit and rename roles.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity.Owin;
using Ser.Controllers;
using Ser.Logic;
using Ser.Models;
using Xunit;
using static Ser.Models.SysAdminVM;

namespace Ser.Tests
{
    /// <summary>Start, sign-in, system administration and mails.</summary>
    public class SysAdminTests
    {
        /// <summary>
        /// The password Initialize gives the SysAdmin account; the tests find and sign in that
        /// account with it.
        /// </summary>
        private const string Password = "<SYSADMIN_PASSWORD>";

        public SysAdminTests() { TestApp.NewDb(); }

        /// <summary>
        /// Fetches a service of type T from the OWIN context of the current request.
        /// </summary>
        private static T Owin<T>() { return new HttpContextWrapper(HttpContext.Current).GetOwinContext().Get<T>(); }

        private static SysAdminController SysAdmin()
        {
            return TestApp.Ready(new SysAdminController(Owin<ApplicationUserManager>(), Owin<ApplicationRoleManager>()));
        }

        /// <summary>
        /// Runs the first start and returns the id of the SysAdmin account it created.
        /// </summary>
        private static async Task<int> Initialize()
        {
            await SysAdmin().Initialize();
            return (await Owin<ApplicationUserManager>().FindAsync("SysAdmin", Password)).Id;
        }

        [Fact]
        public async Task InitializeCreatesRolesAndSysAdminOnce()
        {
            // The first start shows a view, creates five roles and one user, and gives that user
            // only the SysAdmin role.
            Assert.IsType<ViewResult>(await SysAdmin().Initialize());

            var users = Owin<ApplicationUserManager>();
            var admin = await users.FindAsync("SysAdmin", Password);
            Assert.Equal(new[] { "SysAdmin" }, await users.GetRolesAsync(admin.Id));
            Assert.Equal(new[] { "Admin", "PartnerPortal_Admin", "PartnerPortal_User", "SysAdmin", "User" }, Owin<ApplicationRoleManager>().Roles.Select(x => x.Name).OrderBy(x => x).ToArray());

            // A second start answers 404 and adds no user.
            Assert.IsType<HttpNotFoundResult>(await SysAdmin().Initialize());
            Assert.Equal(1, users.Users.Count());
        }

        [Fact]
        public async Task LoginSignsInOnlyWithTheRightPassword()
        {
            await Initialize();
            var account = TestApp.Ready(new AccountController());

            // A wrong password shows the form again with a model error, and no one is signed in.
            var wrong = await account.Login(new LoginViewModel { UserName = "SysAdmin", Password = "wrong" }, null);
            Assert.IsType<ViewResult>(wrong);
            Assert.False(account.ModelState.IsValid);
            Assert.False(HttpContext.Current.User.Identity.IsAuthenticated);

            account = TestApp.Ready(new AccountController());
            // The right password redirects to the return URL, signs in with the SysAdmin role and
            // sets the application cookie.
            var right = await account.Login(new LoginViewModel { UserName = "SysAdmin", Password = Password }, "/WorkOrder/Orders");
            Assert.Equal("/WorkOrder/Orders", ((RedirectResult)right).Url);
            Assert.True(HttpContext.Current.User.IsInRole("SysAdmin"));
            Assert.NotEmpty(HttpContext.Current.Response.Cookies[".AspNet.ApplicationCookie"].Value);

            account.LogOff();
            Assert.False(HttpContext.Current.User.Identity.IsAuthenticated);
        }

        [Fact]
        public async Task RegisterLinksThePartnerAndUserEditChangesAndRemovesIt()
        {
            // The signed-in user is the SysAdmin account, so the id in its claims matches a real
            // user.
            TestApp.SignIn(await Initialize(), "SysAdmin");
            var a = TestApp.Partner("A");
            var b = TestApp.Partner("B");
            var register = new RegisterViewModel { UserName = "anna", Name = "Anna", Email = "anna@localhost", Contact = "1", Password = "secret1", ConfirmPassword = "secret1", PartnerId = a.PartnerId };

            // Registering with a PartnerId links the new user to partner A.
            Assert.IsType<RedirectToRouteResult>(await TestApp.Ready(new AccountController()).Register(register));
            var anna = Owin<ApplicationUserManager>().Users.Single(x => x.UserName == "anna");
            Assert.Equal(a.PartnerId, new LPartner().GetPartnerUserId(anna.Id));

            var edit = new EditUserViewModel { Id = anna.Id, UserName = "anna", Name = "Anna B", Email = "anna@localhost", Contact = "2", PartnerId = b.PartnerId };
            // Editing with a role moves the link to partner B, gives that role and updates the
            // display name.
            await SysAdmin().UserEdit(edit, "PartnerPortal_User");
            Assert.Equal(b.PartnerId, new LPartner().GetPartnerUserId(anna.Id));
            Assert.Equal(new[] { "PartnerPortal_User" }, await Owin<ApplicationUserManager>().GetRolesAsync(anna.Id));
            Assert.Equal("Anna B", (await Owin<ApplicationUserManager>().FindByIdAsync(anna.Id)).Name);

            // A null PartnerId removes the link, and editing without a role leaves the user with
            // no roles.
            edit.PartnerId = null;
            await SysAdmin().UserEdit(edit);
            Assert.Null(new LPartner().GetPartnerUserId(anna.Id));
            Assert.Empty(await Owin<ApplicationUserManager>().GetRolesAsync(anna.Id));

            // Registering the same user name again shows the form instead of redirecting.
            var again = await TestApp.Ready(new AccountController()).Register(register);
            Assert.IsType<ViewResult>(again);
        }

        [Fact]
        public async Task RolesAreCreatedAndRenamedWithUniqueNames()
        {
            await Initialize();
            Assert.IsType<RedirectToRouteResult>(await SysAdmin().RoleCreate(new RoleViewModel { Name = "Clerk" }));
            var clerk = Owin<ApplicationRoleManager>().Roles.Single(x => x.Name == "Clerk");

            var duplicate = SysAdmin();
            // The name of an existing role is refused with a model error.
            Assert.IsType<ViewResult>(await duplicate.RoleCreate(new RoleViewModel { Name = "Admin" }));
            Assert.False(duplicate.ModelState.IsValid);

            await SysAdmin().RoleEdit(new RoleViewModel { Id = clerk.Id, Name = "Cashier" });
            Assert.Equal("Cashier", (await Owin<ApplicationRoleManager>().FindByIdAsync(clerk.Id)).Name);
        }

        [Fact]
        public void MailsAnswerFalseWithoutSettingsOrAddress()
        {
            // With no mail settings saved, sending answers false.
            var order = TestApp.Order(TestApp.Partner().PartnerId);
            Assert.False(EmailController.Test("someone@localhost"));
            Assert.False(EmailController.OrderForAuthorization(order.OrderId));

            // Even with settings saved, the test expects false, not an exception, when sending to
            // this host and port.
            new LApp().SaveMailSettings(new MailSettingsVM { From = "app@localhost", Host = "127.0.0.1", Port = 1 });
            Assert.False(EmailController.NewOrderNotifier(order.OrderId));
            Assert.False(EmailController.SendMasterMail(order.OrderId));
        }
    }
}
