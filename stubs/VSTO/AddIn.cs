// Stand-in for the Visual Studio Tools for Office runtime (Microsoft.Office.Tools): the add-in
// base class, the factory that Word hands to the add-in, and custom task panes. Loading the
// add-in is Word's part; nothing here plays it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    /// <summary>What the runtime hands an add-in to create its ribbons and task panes.</summary>
    public class Factory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactory();

        public RibbonFactory GetRibbonFactory()
        {
            return ribbonFactory;
        }

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(object host, IServiceProvider serviceProvider,
            string primaryCookie, string identifier, object containerComponent)
        {
            return new CustomTaskPaneCollection();
        }
    }

    public abstract class AddInBase : Component
    {
        private readonly IServiceProvider serviceProvider;

        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            this.serviceProvider = serviceProvider;
        }

        public event EventHandler Shutdown;

        /// <summary>The host's object of the given type (for Word, its Application).</summary>
        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            return (T)serviceProvider.GetService(type);
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void FinishInitialization()
        {
        }

        protected virtual IRibbonExtension[] CreateRibbonObjects()
        {
            return new IRibbonExtension[0];
        }

        protected virtual void OnStartup()
        {
        }

        protected virtual void OnShutdown()
        {
            if (Shutdown != null) Shutdown(this, EventArgs.Empty);
        }
    }

    /// <summary>A pane beside the document holding one of the add-in's controls.</summary>
    public class CustomTaskPane
    {
        private bool visible;

        internal CustomTaskPane(UserControl control, string title)
        {
            Width = control.Width;
        }

        public int Width { get; set; }

        /// <summary>Raised whenever the pane is shown or hidden, also by the user's close button.</summary>
        public event EventHandler VisibleChanged;

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible == value) return;
                visible = value;
                if (VisibleChanged != null) VisibleChanged(this, EventArgs.Empty);
            }
        }
    }

    public class CustomTaskPaneCollection : IDisposable
    {
        private readonly List<CustomTaskPane> panes = new List<CustomTaskPane>();

        public CustomTaskPane Add(UserControl control, string title)
        {
            CustomTaskPane pane = new CustomTaskPane(control, title);
            panes.Add(pane);
            return pane;
        }

        public void Dispose()
        {
            panes.Clear();
        }
    }
}

namespace Microsoft.Office.Tools.Word
{
    /// <summary>The factory that Word's runtime hands a Word add-in.</summary>
    public class ApplicationFactory : Microsoft.Office.Tools.Factory
    {
    }
}
