// Stand-in for the Visual Studio Tools for Office runtime (Microsoft.Office.Tools.Ribbon): a ribbon
// and its controls as plain objects that hold what the add-in sets. Office draws them and raises
// their events. A control's Id is its Name.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Core;

#pragma warning disable CS0067 // the events are Office's to raise

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public interface IRibbonExtension
    {
    }

    /// <summary>Makes the ribbon's parts, and knows the ribbons made with it.</summary>
    public class RibbonFactory
    {
        internal readonly List<RibbonBase> Ribbons = new List<RibbonBase>();

        public RibbonTab CreateRibbonTab() { return new RibbonTab(); }

        public RibbonGroup CreateRibbonGroup() { return new RibbonGroup(); }

        public RibbonButton CreateRibbonButton() { return new RibbonButton(); }

        public RibbonToggleButton CreateRibbonToggleButton() { return new RibbonToggleButton(); }

        public RibbonDropDown CreateRibbonDropDown() { return new RibbonDropDown(); }

        public RibbonDropDownItem CreateRibbonDropDownItem() { return new RibbonDropDownItem(); }

        public RibbonSeparator CreateRibbonSeparator() { return new RibbonSeparator(); }
    }

    public class RibbonBase : Component, IRibbonExtension
    {
        protected RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            Tabs = new List<RibbonTab>();
            factory.Ribbons.Add(this);
        }

        public RibbonFactory Factory { get; private set; }

        public string Name { get; set; }

        public string RibbonType { get; set; }

        public IList<RibbonTab> Tabs { get; private set; }

        /// <summary>
        /// Nothing in this stub raises Load, while VSTO raises it when Office loads the ribbon.
        /// </summary>
        public event RibbonUIEventHandler Load;
    }

    /// <summary>The add-in's ribbons, by type.</summary>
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
    }

    public class RibbonComponent
    {
        public string Name { get; set; }

        public object Tag { get; set; }
    }

    public class RibbonTab : RibbonComponent
    {
        public RibbonTab() { Groups = new List<RibbonGroup>(); }

        public IList<RibbonGroup> Groups { get; private set; }

        public string Label { get; set; }

        /// <summary>
        /// These three layout calls do nothing in this stub, as do the same ones on RibbonGroup; in
        /// VSTO they suspend and resume the component's layout logic.
        /// </summary>
        public void SuspendLayout() { }

        public void ResumeLayout(bool performLayout) { }

        public void PerformLayout() { }
    }

    public class RibbonGroup : RibbonComponent
    {
        public RibbonGroup() { Items = new List<RibbonControl>(); }

        public IList<RibbonControl> Items { get; private set; }

        public string Label { get; set; }

        public void SuspendLayout() { }

        public void ResumeLayout(bool performLayout) { }

        public void PerformLayout() { }
    }

    public class RibbonControl : RibbonComponent
    {
        public RibbonControl()
        {
            Enabled = true;
            Visible = true;
        }

        public string Id
        {
            get { return Name; }
        }

        public bool Enabled { get; set; }

        public bool Visible { get; set; }

        public string Label { get; set; }

        public string ScreenTip { get; set; }

        public string SuperTip { get; set; }
    }

    public class RibbonButton : RibbonControl
    {
        public RibbonButton() { ShowLabel = true; }

        public RibbonControlSize ControlSize { get; set; }

        public Image Image { get; set; }

        public bool ShowImage { get; set; }

        public bool ShowLabel { get; set; }

        /// <summary>
        /// Nothing in this stub raises Click, while VSTO raises it when the user clicks the button.
        /// </summary>
        public event RibbonControlEventHandler Click;
    }

    public class RibbonToggleButton : RibbonButton
    {
        public bool Checked { get; set; }
    }

    public class RibbonDropDownItem : RibbonComponent
    {
        public string Label { get; set; }
    }

    public class RibbonDropDown : RibbonControl
    {
        private int selected = -1;

        public RibbonDropDown() { Items = new List<RibbonDropDownItem>(); }

        public IList<RibbonDropDownItem> Items { get; private set; }

        public string SizeString { get; set; }

        /// <summary>Follows the items: the first one once there are any, none when they are gone.</summary>
        public int SelectedItemIndex
        {
            get { return selected >= 0 && selected < Items.Count ? selected : (Items.Count > 0 ? 0 : -1); }
            set { selected = value; }
        }

        public RibbonDropDownItem SelectedItem
        {
            get { return SelectedItemIndex < 0 ? null : Items[SelectedItemIndex]; }
        }

        /// <summary>
        /// Nothing in this stub raises SelectionChanged, while VSTO raises it when the user picks
        /// another item.
        /// </summary>
        public event RibbonControlEventHandler SelectionChanged;
    }

    public class RibbonSeparator : RibbonControl
    {
    }
}
