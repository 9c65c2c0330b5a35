// Stand-in for Owin, Microsoft.Owin, Microsoft.Owin.Host.SystemWeb and Microsoft.Owin.Security.Cookies
// (not served here): a per-request context with its stored objects, a Startup class found and run
// once, and cookie sign-in that keeps the signed-in identity's claims in a protected cookie.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Claims;
using System.Text;
using System.Web;
using System.Web.Security;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Cookies;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
    }

    public static class CookieAuthenticationExtensions
    {
        /// <summary>
        /// In this stub the options are only stored in Properties under "CookieOptions", where
        /// OwinHttpModule and CookieAuthenticationManager read them; Katana's
        /// UseCookieAuthentication adds cookie middleware to the pipeline.
        /// </summary>
        public static IAppBuilder UseCookieAuthentication(this IAppBuilder app, CookieAuthenticationOptions options)
        {
            app.Properties["CookieOptions"] = options;
            return app;
        }
    }
}

namespace Microsoft.Owin
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class OwinStartupAttribute : Attribute
    {
        public OwinStartupAttribute(Type startupType) { StartupType = startupType; }
        public Type StartupType { get; private set; }
    }

    public struct PathString
    {
        /// <summary>
        /// Unlike Microsoft.Owin, whose PathString throws for a value that does not start with "/",
        /// this stub accepts any string.
        /// </summary>
        public PathString(string value) { Value = value; }
        public string Value { get; private set; }
        public override string ToString() { return Value; }
    }

    public interface IOwinContext
    {
        IAuthenticationManager Authentication { get; }
        T Get<T>(string key);
        IOwinContext Set<T>(string key, T value);
    }

    public class OwinContext : IOwinContext
    {
        private readonly Dictionary<string, object> env = new Dictionary<string, object>();
        public OwinContext(HttpContextBase http) { Authentication = new Host.SystemWeb.CookieAuthenticationManager(http); }
        public IAuthenticationManager Authentication { get; private set; }
        public T Get<T>(string key) { object v; return env.TryGetValue(key, out v) ? (T)v : default(T); }
        public IOwinContext Set<T>(string key, T value) { env[key] = value; return this; }
        public IEnumerable<object> Values { get { return env.Values; } }
    }
}

namespace Microsoft.Owin.Security
{
    public class AuthenticationProperties
    {
        public bool IsPersistent { get; set; }
    }

    public interface IAuthenticationManager
    {
        void SignIn(AuthenticationProperties properties, params ClaimsIdentity[] identities);
        void SignOut(params string[] authenticationTypes);
    }
}

namespace Microsoft.Owin.Security.Cookies
{
    public class CookieAuthenticationOptions
    {
        public string AuthenticationType { get; set; }
        public PathString LoginPath { get; set; }
    }
}

namespace Microsoft.Owin.Host.SystemWeb
{
    /// <summary>
    /// The application's OWIN pipeline: runs the Startup class once, gives each request its
    /// OwinContext (with the objects the Startup registered), reads the sign-in cookie into
    /// HttpContext.User and sends unauthorised anonymous requests to the login path.
    /// </summary>
    public class OwinHttpModule : IHttpModule
    {
        internal static readonly AppBuilder App = new AppBuilder();
        private static readonly object sync = new object();
        private static bool configured;

        public static void EnsureStarted()
        {
            lock (sync)
            {
                if (configured) return;
                configured = true;
                var startup = FindStartup();
                if (startup != null)
                {
                    var instance = Activator.CreateInstance(startup);
                    startup.GetMethod("Configuration", new[] { typeof(global::Owin.IAppBuilder) }).Invoke(instance, new object[] { App });
                }
            }
        }

        private static Type FindStartup()
        {
            // The application's bin assemblies, or those loaded already when not hosted by ASP.NET.
            var assemblies = System.Web.Compilation.BuildManager.GetReferencedAssemblies().Cast<Assembly>()
                .Concat(AppDomain.CurrentDomain.GetAssemblies()).Distinct().Where(a => !a.IsDynamic).ToList();
            foreach (var a in assemblies)
            {
                var attr = a.GetCustomAttributes(typeof(OwinStartupAttribute), false).Cast<OwinStartupAttribute>().FirstOrDefault();
                if (attr != null) return attr.StartupType;
            }
            foreach (var a in assemblies)
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                var t = types.FirstOrDefault(x => x.Name == "Startup" && x.GetMethod("Configuration", new[] { typeof(global::Owin.IAppBuilder) }) != null);
                if (t != null) return t;
            }
            return null;
        }

        public void Init(HttpApplication application)
        {
            EnsureStarted();
            application.AuthenticateRequest += (s, e) => CookieAuthenticationManager.ReadCookie(new HttpContextWrapper(((HttpApplication)s).Context));
            application.EndRequest += (s, e) => EndRequest(((HttpApplication)s).Context);
        }

        private static void EndRequest(HttpContext http)
        {
            var options = App.CookieOptions;
            if (http.Response.StatusCode == 401 && options != null && options.LoginPath.Value != null)
            {
                http.Response.ClearContent();
                http.Response.Redirect(VirtualPathUtility.ToAbsolute("~" + options.LoginPath.Value) + "?ReturnUrl=" + HttpUtility.UrlEncode(http.Request.RawUrl), false);
            }
            var ctx = http.Items[System.Web.HttpContextExtensions.ItemKey] as OwinContext;
            if (ctx != null)
            {
                foreach (var d in ctx.Values.OfType<IDisposable>()) d.Dispose();
                http.Items.Remove(System.Web.HttpContextExtensions.ItemKey);
            }
        }

        public void Dispose() { }
    }

    internal class AppBuilder : global::Owin.IAppBuilder
    {
        public AppBuilder() { Properties = new Dictionary<string, object>(); }
        public IDictionary<string, object> Properties { get; private set; }
        public List<Action<IOwinContext>> PerContext = new List<Action<IOwinContext>>();
        public CookieAuthenticationOptions CookieOptions { get { object o; return Properties.TryGetValue("CookieOptions", out o) ? (CookieAuthenticationOptions)o : null; } }
    }

    /// <summary>
    /// Signs in by writing the identity's claims into an encrypted forms ticket cookie and sets
    /// HttpContext.User; signs out by expiring the cookie.
    /// </summary>
    public class CookieAuthenticationManager : IAuthenticationManager
    {
        private const string CookieName = ".AspNet.ApplicationCookie";
        private readonly HttpContextBase http;
        public CookieAuthenticationManager(HttpContextBase http) { this.http = http; }

        /// <summary>
        /// This stub signs in only the first identity and sets HttpContext.User at once, so the
        /// current request already sees the user; Katana's cookie middleware writes the cookie as
        /// the response starts and leaves the current request's user as it was.
        /// </summary>
        public void SignIn(AuthenticationProperties properties, params ClaimsIdentity[] identities)
        {
            var identity = identities.First();
            var data = string.Join("\n", identity.Claims.Select(c => Escape(c.Type) + "\t" + Escape(c.Value)));
            var persistent = properties != null && properties.IsPersistent;
            var ticket = new FormsAuthenticationTicket(1, identity.Name ?? "", DateTime.Now, DateTime.Now.AddDays(14), persistent, data);
            var cookie = new HttpCookie(CookieName, FormsAuthentication.Encrypt(ticket)) { HttpOnly = true, Path = "/" };
            if (persistent) cookie.Expires = ticket.Expiration;
            http.Response.Cookies.Set(cookie);
            http.User = new ClaimsPrincipal(identity);
        }

        /// <summary>
        /// The authentication types are ignored here: the one application cookie is always expired,
        /// where Katana signs out only the named types.
        /// </summary>
        public void SignOut(params string[] authenticationTypes)
        {
            http.Response.Cookies.Set(new HttpCookie(CookieName, "") { Expires = DateTime.Now.AddDays(-1), Path = "/" });
            http.User = new ClaimsPrincipal(new ClaimsIdentity());
        }

        internal static void ReadCookie(HttpContextBase http)
        {
            var cookie = http.Request.Cookies[CookieName];
            var options = OwinHttpModule.App.CookieOptions;
            if (cookie == null || string.IsNullOrEmpty(cookie.Value) || options == null) return;
            FormsAuthenticationTicket ticket;
            try { ticket = FormsAuthentication.Decrypt(cookie.Value); }
            catch (Exception) { return; }
            if (ticket == null || ticket.Expired) return;
            var claims = ticket.UserData.Split('\n').Where(l => l.Contains('\t'))
                .Select(l => l.Split('\t')).Select(p => new Claim(Unescape(p[0]), Unescape(p[1])));
            http.User = new ClaimsPrincipal(new ClaimsIdentity(claims, options.AuthenticationType, ClaimTypes.Name, ClaimTypes.Role));
        }

        private static string Escape(string s) { return s.Replace("%", "%25").Replace("\t", "%09").Replace("\n", "%0A"); }
        private static string Unescape(string s) { return s.Replace("%0A", "\n").Replace("%09", "\t").Replace("%25", "%"); }
    }
}

namespace System.Web
{
    public static class HttpContextExtensions
    {
        internal const string ItemKey = "owin.Context";

        /// <summary>The request's OwinContext, made at its first use with the Startup's per-request objects.</summary>
        public static IOwinContext GetOwinContext(this HttpContextBase http)
        {
            var ctx = http.Items[ItemKey] as OwinContext;
            if (ctx == null)
            {
                Microsoft.Owin.Host.SystemWeb.OwinHttpModule.EnsureStarted();
                ctx = new OwinContext(http);
                http.Items[ItemKey] = ctx;
                foreach (var create in Microsoft.Owin.Host.SystemWeb.OwinHttpModule.App.PerContext) create(ctx);
            }
            return ctx;
        }

        public static IOwinContext GetOwinContext(this HttpContext http) { return new HttpContextWrapper(http).GetOwinContext(); }
    }
}
