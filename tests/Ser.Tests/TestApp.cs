/*
 * Lets tests run the web application's controllers and logic without a web server, on a new SQLite
 * file per test. The static constructor sets the paths, the EF provider and a first database once
 * per process. After that, each test calls NewDb to get a fresh schema file, an empty runtime
 * cache and an anonymous request. SignIn replaces HttpContext.Current with a request for a given
 * user and roles, and Ready must then be called on every controller so it sees that request. Add,
 * Partner and Order insert rows through DataContext and hand back the saved entities.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Web;
using System.Web.Caching;
using System.Web.Mvc;
using System.Web.Routing;
using Ser.Models;

namespace Ser.Tests
{
    /// <summary>
    /// Joins the application for a test as Global.asax does: AutoMapper maps, a new SQLite database
    /// from the shipped schema, an HttpContext with the signed-in user.
    /// </summary>
    public static class TestApp
    {
        /// <summary>
        /// Guards the AutoMapper setup so the maps are defined only once per process.
        /// </summary>
        private static bool mapped;

        static TestApp()
        {
            // Mono reads the configuration through System.Web once HttpRuntime is touched, and there
            // finds no App.config; EF gets the SQLite provider and the test database in code instead.
            // Transactions and XML read their settings once: let them do it before System.Web is in.
            AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // EF must get its configuration before any context is made.
            DbConfiguration.SetConfiguration(new TestDbConfiguration());
            // A database file must exist before the first contexts below open a connection.
            NewFile();
            // Querying each context once makes EF build its model and read its settings now.
            using (var db = new DataContext())
                db.App.Count();
            using (var db = new ApplicationDbContext())
                db.Users.Count();
            // Leaves a usable HttpContext.Current from the start.
            SignIn(0);
        }

        /// <summary>
        /// Registers the SQLite ADO.NET and EF providers, and sends every context to the current
        /// test file through the connection factory below.
        /// </summary>
        private class TestDbConfiguration : DbConfiguration
        {
            public TestDbConfiguration()
            {
                SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
                SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
                SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
                SetDefaultConnectionFactory(new TestConnectionFactory());
            }
        }

        private class TestConnectionFactory : IDbConnectionFactory
        {
            public DbConnection CreateConnection(string nameOrConnectionString)
            {
                // The requested name is ignored, so DataContext and ApplicationDbContext share one
                // file; foreign keys=true switches on SQLite's key checks, which are off by
                // default.
                return new SQLiteConnection("Data Source=" + DbFile + ";foreign keys=true");
            }
        }

        /// <summary>
        /// Swapped by NewFile; only connections opened afterwards use the new file.
        /// </summary>
        private static string DbFile;

        public static void NewDb()
        {
            if (!mapped)
            {
                // Found and called by reflection: the type ServerCore.App_Start.AutoMapperConfig
                // and its static DefineMaps method.
                typeof(MvcApplication).Assembly.GetType("Ser.App_Start.AutoMapperConfig").GetMethod("DefineMaps").Invoke(null, null);
                mapped = true;
            }
            NewFile();
            // Cached data from the previous test's database would otherwise leak in. The keys are
            // copied into a list first, because the cache cannot be changed while it is being
            // enumerated.
            foreach (var key in HttpRuntime.Cache.Cast<System.Collections.DictionaryEntry>().Select(x => (string)x.Key).ToList())
                HttpRuntime.Cache.Remove(key);
            SignIn(0);
        }

        private static void NewFile()
        {
            // A GUID-named directory gives every test its own file.
            string dir = Path.Combine(Path.GetTempPath(), "sertest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            DbFile = Path.Combine(dir, "Test.db");
            using (var con = new SQLiteConnection("Data Source=" + DbFile))
            {
                con.Open();
                // Schema.sql, found in the test output directory, is run as a single command that
                // creates all the tables.
                using (var cmd = new SQLiteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql")), con))
                    cmd.ExecuteNonQuery();
            }
        }

        /// <summary>A request of the given user (0: anonymous) with its role claims.</summary>
        public static void SignIn(int userId, params string[] roles)
        {
            // The anonymous identity has no authentication type, so IsAuthenticated is false; a
            // signed-in one is cookie-authenticated and uses ClaimTypes.Role, so IsInRole sees the
            // given roles.
            var identity = userId > 0 ? new ClaimsIdentity("ApplicationCookie", ClaimTypes.Name, ClaimTypes.Role) : new ClaimsIdentity();
            if (userId > 0)
            {
                // The NameIdentifier claim carries the user id, and the name becomes "user" + id,
                // e.g. "user1".
                identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, userId.ToString()));
                identity.AddClaim(new Claim(ClaimTypes.Name, "user" + userId));
                foreach (var r in roles) identity.AddClaim(new Claim(ClaimTypes.Role, r));
            }
            // Each call builds a new request, so the previous user, response and cookies are
            // dropped.
            HttpContext.Current = new HttpContext(new System.Web.Hosting.SimpleWorkerRequest("/", AppDomain.CurrentDomain.BaseDirectory, "", "", new StringWriter()))
            {
                User = new ClaimsPrincipal(identity)
            };
        }

        /// <summary>Gives a controller the current request, as MVC does before an action runs.</summary>
        public static T Ready<T>(T controller) where T : Controller
        {
            var http = new HttpContextWrapper(HttpContext.Current);
            // Without this context the controller has no request, user, TempData or ModelState.
            controller.ControllerContext = new ControllerContext(new RequestContext(http, new RouteData()), controller);
            controller.Url = new UrlHelper(controller.ControllerContext.RequestContext, RouteTable.Routes);
            return controller;
        }

        /// <summary>Runs the action's authorization filters as MVC does before it; null when the request may pass.</summary>
        public static ActionResult Authorize(Controller controller, string action)
        {
            // Each authorization filter runs in turn until one sets a result, and that first
            // result is returned.
            var descriptor = new ReflectedControllerDescriptor(controller.GetType()).FindAction(controller.ControllerContext, action);
            var context = new AuthorizationContext(controller.ControllerContext, descriptor);
            foreach (var filter in FilterProviders.Providers.GetFilters(controller.ControllerContext, descriptor).Select(x => x.Instance).OfType<IAuthorizationFilter>())
                if (context.Result == null) filter.OnAuthorization(context);
            return context.Result;
        }

        public static int Add<T>(T entity) where T : class
        {
            using (var db = new DataContext())
            {
                db.Set<T>().Add(entity);
                db.SaveChanges();
                // The key is read from the property named after the entity type plus "Id", e.g.
                // PartnerId for Partner, so T must have such a key.
                return (int)db.Entry(entity).Property(db.Entry(entity).Entity.GetType().Name + "Id").CurrentValue;
            }
        }

        public static Partner Partner(string name = "Partner A")
        {
            // ShowFinances is on, so the partner appears in the finance lists.
            var p = new Partner { Name = name, FriendlyName = name, Mail = "partner@localhost", ShowFinances = true };
            Add(p);
            return p;
        }

        public static Order Order(int partnerId, int serviceId = 1, Action<Order> change = null)
        {
            // The defaults make an open order entered by user 1, with dates of 1900-01-01 and a
            // 32-character GUID as its access link; change runs before saving, so its values are
            // what gets stored.
            var o = new Order { PartnerId = partnerId, ServiceId = serviceId, Title = "Order", EnteredBy = 1, EnteredAt = DateTime.Now, ForDate = DateTime.Today, FinishedAt = new DateTime(1900, 1, 1), ApprovedAt = new DateTime(1900, 1, 1), AccessLink = Guid.NewGuid().ToString("N") };
            if (change != null) change(o);
            Add(o);
            return o;
        }
    }
}
