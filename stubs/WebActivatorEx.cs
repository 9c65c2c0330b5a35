// Stand-in for the WebActivatorEx package (not served here): the start and shutdown attributes
// that App_Start classes put on the assembly, and the code that runs them with the application.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Hosting;

[assembly: System.Web.PreApplicationStartMethod(typeof(WebActivatorEx.ActivationManager), "Run")]

namespace WebActivatorEx
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class PreApplicationStartMethodAttribute : Attribute
    {
        public PreApplicationStartMethodAttribute(Type type, string methodName) { Type = type; MethodName = methodName; }
        public Type Type { get; private set; }
        public string MethodName { get; private set; }
        public void Invoke() { Type.GetMethod(MethodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null); }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class ApplicationShutdownMethodAttribute : PreApplicationStartMethodAttribute
    {
        public ApplicationShutdownMethodAttribute(Type type, string methodName) : base(type, methodName) { }
    }

    /// <summary>
    /// Runs every PreApplicationStartMethod of the loaded assemblies before the application starts
    /// (and starts the OWIN host stand-in); runs the shutdown methods when the host stops.
    /// </summary>
    public static class ActivationManager
    {
        private static bool started;

        public static void Run()
        {
            if (started) return;
            started = true;
            // WebActivatorEx itself registers no OWIN module; this stub registers OwinHttpModule
            // here, before any start method runs.
            Microsoft.Web.Infrastructure.DynamicModuleHelper.DynamicModuleUtility.RegisterModule(typeof(Microsoft.Owin.Host.SystemWeb.OwinHttpModule));
            // Start methods run in the order the assemblies and attributes are listed, as this
            // stub has no Order property like WebActivatorEx's attributes.
            foreach (var a in Attributes().Where(a => a.GetType() == typeof(PreApplicationStartMethodAttribute)))
            {
                a.Invoke();
            }
            if (HostingEnvironment.IsHosted)
            {
                HostingEnvironment.RegisterObject(new Shutdown());
            }
        }

        private static IEnumerable<PreApplicationStartMethodAttribute> Attributes()
        {
            var list = new List<PreApplicationStartMethodAttribute>();
            IEnumerable<Assembly> assemblies;
            try { assemblies = System.Web.Compilation.BuildManager.GetReferencedAssemblies().Cast<Assembly>(); }
            catch (Exception) { assemblies = AppDomain.CurrentDomain.GetAssemblies(); }
            foreach (var asm in assemblies.Distinct())
            {
                try { list.AddRange(asm.GetCustomAttributes(typeof(PreApplicationStartMethodAttribute), false).Cast<PreApplicationStartMethodAttribute>()); }
                catch (Exception) { }
            }
            return list;
        }

        private class Shutdown : IRegisteredObject
        {
            public void Stop(bool immediate)
            {
                foreach (var a in Attributes().OfType<ApplicationShutdownMethodAttribute>())
                {
                    a.Invoke();
                }
                HostingEnvironment.UnregisterObject(this);
            }
        }
    }
}
