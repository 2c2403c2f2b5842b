// Stand-in for the VSTO runtime (Microsoft.Office.Tools, .Ribbon, .Outlook): what it does to load
// an add-in into Outlook, with only the members the add-ins call. Not the real runtime.
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools
{
    /// <summary>
    /// Loads an add-in as the runtime does: builds it with a factory, initializes it, raises
    /// Startup, hands its ribbon to the host and raises Shutdown on unload.
    /// </summary>
    public static class AddInRuntime
    {
        public static Outlook.OutlookAddInBase Load(Type addInType, Interop.Outlook.Application application)
        {
            var addIn = (Outlook.OutlookAddInBase)Activator.CreateInstance(addInType,
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, new object[] { new Outlook.Factory(), new HostServices(application) }, null);
            addIn.Load();
            return addIn;
        }

        public static IRibbonExtensibility GetRibbon(Outlook.OutlookAddInBase addIn)
        {
            return addIn.Ribbon();
        }

        public static void Unload(Outlook.OutlookAddInBase addIn)
        {
            addIn.Unload();
        }

        private class HostServices : IServiceProvider
        {
            private readonly Interop.Outlook.Application application;

            public HostServices(Interop.Outlook.Application application)
            {
                this.application = application;
            }

            public object GetService(Type serviceType)
            {
                return serviceType.IsInstanceOfType(application) ? application : null;
            }
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    public interface IFormRegion
    {
    }

    public class Factory
    {
        public Ribbon.RibbonFactory GetRibbonFactory()
        {
            return new Ribbon.RibbonFactory();
        }
    }

    public abstract class OutlookAddInBase
    {
        private readonly IServiceProvider serviceProvider;

        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            this.serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        internal void Load()
        {
            Initialize();
            FinishInitialization();
        }

        internal IRibbonExtensibility Ribbon()
        {
            return CreateRibbonExtensibilityObject();
        }

        internal void Unload()
        {
            OnShutdown();
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual void OnStartup()
        {
            Startup?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnShutdown()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return null;
        }

        protected T GetHostItem<T>(Type type, string cookie)
        {
            return (T)serviceProvider.GetService(type);
        }

        public IList<IFormRegion> GetFormRegions()
        {
            return new List<IFormRegion>();
        }

        public IList<IFormRegion> GetFormRegions(Interop.Outlook.Explorer explorer, Type formRegionType)
        {
            return (IList<IFormRegion>)Activator.CreateInstance(formRegionType, new List<IFormRegion>());
        }

        public IList<IFormRegion> GetFormRegions(Interop.Outlook.Inspector inspector, Type formRegionType)
        {
            return (IList<IFormRegion>)Activator.CreateInstance(formRegionType, new List<IFormRegion>());
        }
    }

    public class FormRegionCollectionBase : System.Collections.ObjectModel.ReadOnlyCollection<IFormRegion>
    {
        public FormRegionCollectionBase(IList<IFormRegion> list) : base(list)
        {
        }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonFactory
    {
    }

    public class RibbonCollectionBase
    {
        protected RibbonCollectionBase(RibbonFactory factory)
        {
        }

        protected T GetRibbonContextCollection<T>(object context) where T : RibbonCollectionBase
        {
            return (T)this;
        }
    }
}
