// Stand-in for Ninject.Web.Common / Ninject.MVC5 (not served here): the bootstrapper that keeps
// the application's kernel, hands it to MVC as its dependency resolver, and the HTTP modules that
// App_Start/NinjectWebCommon registers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Ninject;

namespace Ninject.Web.Common
{
    public class Bootstrapper
    {
        private static IKernel kernel;

        public IKernel Kernel { get { return kernel; } }

        public void Initialize(Func<IKernel> createKernelCallback)
        {
            kernel = createKernelCallback();
            DependencyResolver.SetResolver(new NinjectDependencyResolver(kernel));
        }

        public void ShutDown()
        {
            if (kernel != null)
            {
                kernel.Dispose();
                kernel = null;
            }
        }
    }

    /// <summary>Creates controllers and the other MVC services through the kernel.</summary>
    public class NinjectDependencyResolver : IDependencyResolver
    {
        private readonly IKernel kernel;
        public NinjectDependencyResolver(IKernel kernel) { this.kernel = kernel; }
        public object GetService(Type serviceType) { return kernel.TryGet(serviceType); }
        public IEnumerable<object> GetServices(Type serviceType) { return kernel.GetAll(serviceType); }
    }

    /// <summary>Ends request-scoped objects with the request; nothing in the app is bound in request scope.</summary>
    public class OnePerRequestHttpModule : IHttpModule
    {
        public void Init(HttpApplication context) { }
        public void Dispose() { }
    }

    /// <summary>Initialises every IHttpModule bound in the kernel with the application.</summary>
    public class NinjectHttpModule : IHttpModule
    {
        private List<IHttpModule> modules = new List<IHttpModule>();
        public void Init(HttpApplication context)
        {
            var kernel = new Bootstrapper().Kernel;
            if (kernel == null) return;
            modules = kernel.GetAll<IHttpModule>().ToList();
            foreach (var m in modules) m.Init(context);
        }
        public void Dispose() { foreach (var m in modules) m.Dispose(); }
    }

    /// <summary>Injects the kernel's properties into the running HttpApplication.</summary>
    public class HttpApplicationInitializationHttpModule : IHttpModule
    {
        private readonly Func<IKernel> lazyKernel;
        public HttpApplicationInitializationHttpModule(Func<IKernel> lazyKernel) { this.lazyKernel = lazyKernel; }
        public void Init(HttpApplication context) { lazyKernel().Inject(context); }
        public void Dispose() { }
    }
}
