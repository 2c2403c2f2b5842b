// Stand-in for the VSTO runtime (Microsoft.Office.Tools, .Ribbon, .Outlook): what it does to load
// an add-in into Outlook, with only the members the add-ins call. Not the real runtime.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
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

    /// <summary>
    /// A pane beside an Outlook window holding a user control. Nothing is drawn: it keeps its
    /// place, size and visibility, and raises VisibleChanged when that changes.
    /// </summary>
    public class CustomTaskPane
    {
        private bool visible;

        internal CustomTaskPane(UserControl control)
        {
            Control = control;
        }

        public UserControl Control { get; }

        public event EventHandler VisibleChanged;

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value)
                    return;
                visible = value;
                VisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public MsoCTPDockPosition DockPosition { get; set; } = MsoCTPDockPosition.msoCTPDockPositionRight;

        public MsoCTPDockPositionRestrict DockPositionRestrict { get; set; }

        public int Height { get; set; }
    }

    public class CustomTaskPaneCollection
    {
        private readonly List<CustomTaskPane> panes = new List<CustomTaskPane>();

        /// <summary>
        /// The pane starts hidden, as in VSTO.
        /// </summary>
        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            // The title and window are ignored and the pane gets no caption; in VSTO the title is
            // shown as the pane's caption and the window is the one the pane is attached to.
            var pane = new CustomTaskPane(control);
            panes.Add(pane);
            return pane;
        }

        /// <summary>
        /// Removing a pane disposes its control, as VSTO does.
        /// </summary>
        public bool Remove(CustomTaskPane customTaskPane)
        {
            if (!panes.Remove(customTaskPane))
                return false;
            customTaskPane.Control.Dispose();
            return true;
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
        private readonly Ribbon.RibbonFactory ribbonFactory = new Ribbon.RibbonFactory();

        public Ribbon.RibbonFactory GetRibbonFactory()
        {
            return ribbonFactory;
        }

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider hostContext, object hostItemProvider, string primaryCookie, string identifier, object containerComponent)
        {
            return new CustomTaskPaneCollection();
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
    /// <summary>
    /// Makes the designer's ribbon controls and knows the ribbons made with it.
    /// </summary>
    public class RibbonFactory
    {
        internal readonly List<RibbonBase> Ribbons = new List<RibbonBase>();

        public RibbonTab CreateRibbonTab()
        {
            return new RibbonTab();
        }

        public RibbonGroup CreateRibbonGroup()
        {
            return new RibbonGroup();
        }

        public RibbonButton CreateRibbonButton()
        {
            return new RibbonButton();
        }
    }

    public class RibbonCollectionBase
    {
        private readonly RibbonFactory factory;

        protected RibbonCollectionBase(RibbonFactory factory)
        {
            this.factory = factory;
        }

        protected T GetRibbon<T>() where T : RibbonBase
        {
            return factory.Ribbons.OfType<T>().FirstOrDefault();
        }

        protected T GetRibbonContextCollection<T>(object context) where T : RibbonCollectionBase
        {
            // The context is ignored, so every window gets this same collection; in VSTO the
            // collection returned holds only the ribbons of that window.
            return (T)this;
        }
    }

    /// <summary>
    /// Nothing is drawn, so layout has no work to do.
    /// </summary>
    public abstract class RibbonComponent : Component
    {
        public string Name { get; set; }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }

        public void PerformLayout()
        {
        }
    }

    public class RibbonBase : RibbonComponent
    {
        protected RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            factory.Ribbons.Add(this);
        }

        public RibbonFactory Factory { get; }

        public string RibbonType { get; set; }

        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        /// <summary>
        /// Never raised in this stub; in VSTO it fires when Office loads the ribbon.
        /// </summary>
        public event RibbonUIEventHandler Load;
    }

    public class RibbonTab : RibbonComponent
    {
        internal RibbonTab()
        {
        }

        public RibbonControlId ControlId { get; } = new RibbonControlId();

        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();

        public string Label { get; set; }
    }

    public class RibbonGroup : RibbonComponent
    {
        internal RibbonGroup()
        {
        }

        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();

        public string Label { get; set; }
    }

    public abstract class RibbonControl : RibbonComponent
    {
    }

    public class RibbonButton : RibbonControl
    {
        internal RibbonButton()
        {
        }

        public string Label { get; set; }

        /// <summary>
        /// Never raised here, since nothing is drawn to click; in VSTO it fires when the user
        /// clicks the button.
        /// </summary>
        public event RibbonControlEventHandler Click;
    }

    public class RibbonControlId
    {
        public RibbonControlIdType ControlIdType { get; set; }

        public string OfficeId { get; set; }
    }

    public enum RibbonControlIdType
    {
        Custom,
        Office
    }

    public class RibbonControlEventArgs : EventArgs
    {
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);
}
