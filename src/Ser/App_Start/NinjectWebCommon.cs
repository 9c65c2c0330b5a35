/*
 * Wires Ninject into the ASP.NET pipeline. The assembly attributes make WebActivatorEx call Start
 * before the application starts and Stop when it shuts down. Start registers the per-request and
 * Ninject HTTP modules, then hands CreateKernel to the shared Bootstrapper. CreateKernel builds
 * the kernel and binds the work-order, print and partner-portal services.
 */
using System;
using System.Web;

using Microsoft.Web.Infrastructure.DynamicModuleHelper;

using Ninject;
using Ninject.Web.Common;

using Ser.Areas.WorkOrder.Interfaces;
using Ser.Areas.WorkOrder.Logic;
using Ser.Interfaces;
using Ser.Logic;

[assembly: WebActivatorEx.PreApplicationStartMethod(typeof(Ser.App_Start.NinjectWebCommon), "Start")]
[assembly: WebActivatorEx.ApplicationShutdownMethod(typeof(Ser.App_Start.NinjectWebCommon), "Stop")]

namespace Ser.App_Start
{
    public static class NinjectWebCommon
    {
        /// <summary>
        /// Start and Stop share this one instance, so Stop shuts down the kernel that Start
        /// created.
        /// </summary>
        private static readonly Bootstrapper bootstrapper = new Bootstrapper();

        /// <summary>
        /// Starts the application
        /// </summary>
        public static void Start() 
        {
            // Both modules are registered before the kernel is built, so they are in place when
            // requests arrive.
            DynamicModuleUtility.RegisterModule(typeof(OnePerRequestHttpModule));
            DynamicModuleUtility.RegisterModule(typeof(NinjectHttpModule));
            bootstrapper.Initialize(CreateKernel);
        }
        
        /// <summary>
        /// Stops the application.
        /// </summary>
        public static void Stop()
        {
            bootstrapper.ShutDown();
        }
        
        /// <summary>
        /// Creates the kernel that will manage your application.
        /// </summary>
        /// <returns>The created kernel.</returns>
        private static IKernel CreateKernel()
        {
            var kernel = new StandardKernel();
            try
            {
                // Resolving Func<IKernel> gives a factory that reads the Kernel property of a new
                // Bootstrapper.
                kernel.Bind<Func<IKernel>>().ToMethod(ctx => () => new Bootstrapper().Kernel);
                kernel.Bind<IHttpModule>().To<HttpApplicationInitializationHttpModule>();

                RegisterServices(kernel);
                return kernel;
            }
            catch
            {
                // If any binding throws, the half-built kernel is disposed and the exception
                // rethrown, so startup fails.
                kernel.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Load your modules or register your services here!
        /// </summary>
        /// <param name="kernel">The kernel.</param>
        private static void RegisterServices(IKernel kernel)
        {
            // Ninject's default transient scope applies here, so each resolution creates a new
            // implementation instance.
            kernel.Bind<IWorkOrders>().To<LWorkOrders>();
            kernel.Bind<IPrintOrder>().To<LPrintOrder>();
            kernel.Bind<IPartnerPortal>().To<LPartnerPortal>();
        }        
    }
}
