/*
 * Supplies the example viewer plug-in. LogMessagePlugin owns a LogMessageControl and the read-only
 * criteria box used as its detail pane, and it passes the viewer's nav, search and lifecycle calls
 * on to that control. ViewerPlugins is what the viewer's loader enumerates, and each enumeration
 * yields a new plug-in. Strings looks texts up in the assembly's resources and falls back to the
 * key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using DevExpress.XtraNavBar;
using Seagull.BtSystem.Client;
using Seagull.DataViewer;
using Seagull.DataViewer.DataAccess;
using Seagull.XpoDataAccess;

namespace Explorer.Plugin.Example
{
    /// <summary>The views the plug-in's nav items choose.</summary>
    public enum LogView { AllMessages, Errors, CustomFilter }

    /// <summary>
    /// An example viewer plug-in: the log messages of the System Database in a grid, its nav
    /// group offering all messages, errors, or a custom filter, and a detail pane showing the
    /// criteria the grid was last loaded with.
    /// </summary>
    public class LogMessagePlugin : ViewerPluginBase, IViewerPlugin, ISupportSearch
    {
        /// <summary>
        /// The control writes each filter string it loads with into this box.
        /// </summary>
        private readonly TextBox m_criteria = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private readonly LogMessageControl m_control;
        private LogView m_view;

        /// <summary>
        /// Only SuccessfulSearch is ever raised.
        /// </summary>
        public event DelegateISupportSearch FailedSearch;
        public event DelegateISupportSearch SuccessfulSearch;

        public LogMessagePlugin()
        {
            // The control gets this plug-in, which it calls back to populate when filters change.
            m_control = new LogMessageControl(this, m_criteria);
        }

        public override string Name { get { return Strings.Get("LogMessages"); } }
        public override Control MainControl { get { return m_control; } }
        public string RegistryKey { get { return "LogMessages"; } }
        public int SortPriority { get { return 0; } }
        public string DetailsMenuName { get { return DetailsName; } }
        public string DetailsName { get { return Strings.Get("Criteria"); } }
        /// <summary>
        /// This plug-in has no preview pane: empty names and a null control.
        /// </summary>
        public string PreviewMenuName { get { return string.Empty; } }
        public string PreviewName { get { return string.Empty; } }
        public Control DetailControl { get { return m_criteria; } }
        public Control PreviewControl { get { return null; } }
        /// <summary>
        /// Reads the plug-in's own copy of the view, set in Populate(NavBarItem).
        /// </summary>
        public string CurrentFilterName { get { return GetViewTitleName(m_view); } }
        /// <summary>
        /// The search text currently applied; empty after a cleared search.
        /// </summary>
        public string Criteria { get { return m_control.SearchText; } }

        public virtual bool LoadPlugin()
        {
            return true;
        }

        public void InitializeGroup()
        {
            // Each item's Tag is its LogView, which Populate(NavBarItem) and Localize read back.
            CreateNavBarLinkItem(LogView.AllMessages, 5, OnLinkClicked);
            CreateNavBarLinkItem(LogView.Errors, 1, OnLinkClicked);
            CreateNavBarLinkItem(LogView.CustomFilter, 0, OnLinkClicked);
        }

        private void OnLinkClicked(object sender, NavBarLinkEventArgs e)
        {
            CallGetFocus();
            Populate(e.Link.Item);
        }

        /// <summary>Asks the host for the System Database on first use; connecting populates every plug-in's grid.</summary>
        public void Populate()
        {
            ServerStatelessConnection server;
            // While not connected, every call asks the host again. A null answer (no configured
            // database) populates this grid without connecting.
            if (!XpoDatabaseConnection.Instance.Connected && (server = CallQueryConnections()) != null)
                XpoDatabaseConnection.Instance.Connect(DataHelper.ConnectToDatabase(server, false), server.ConnectionString);
            else
                m_control.Populate();
        }

        public void Populate(NavBarItem item)
        {
            // The control and the plug-in each keep the view: the control for its filter, the
            // plug-in for CurrentFilterName.
            m_control.View = m_view = (LogView)item.Tag;
            Populate();
        }

        public void Refresh()
        {
            m_control.RefreshRows();
        }

        public void Close()
        {
            // The host calls this on closing, so the filter state is saved then.
            m_control.SaveState();
        }

        public void LoadState()
        {
            m_control.LoadState();
        }

        public void Localize(CultureInfo culture)
        {
            m_navBarGroup.Caption = Name;
            foreach (NavBarItemLink link in m_navBarGroup.ItemLinks)
                link.Item.Caption = GetViewSelectorName(link.Item.Tag);
            m_control.Localize(culture);
            UpdatePanelNames();
        }

        public void NonResourceManagerLocalize()
        {
        }

        public bool Search(string criteria)
        {
            m_control.SearchText = criteria;
            // The search is reported successful regardless of the rows found, and the method
            // always returns true.
            Populate();
            // the search box waits in its searching state until it hears the outcome
            m_control.BeginInvoke(new MethodInvoker(delegate { if (SuccessfulSearch != null) SuccessfulSearch(this); }));
            return true;
        }

        public void ClearSearchInvoked()
        {
            // An empty text makes GetBaseFilter add no Contains clause.
            m_control.SearchText = string.Empty;
            Populate();
        }

        protected override string GetViewSelectorName(object filterType)
        {
            // The enum name serves as the resource key, so a missing entry shows the name itself.
            return Strings.Get(filterType.ToString());
        }

        protected override string GetViewTitleName(object filterType)
        {
            return Strings.Get(filterType.ToString());
        }
    }

    /// <summary>The plug-in's texts in the current UI culture (Strings.resx, Strings.de.resx).</summary>
    internal static class Strings
    {
        private static readonly ResourceManager s_resources = new ResourceManager("Explorer.Plugin.Example.Strings", typeof(Strings).Assembly);

        public static string Get(string name)
        {
            // A missing resource returns the key: Get("CustomRange") yields "CustomRange" when no
            // text exists.
            return s_resources.GetString(name) ?? name;
        }
    }
}

namespace Seagull.DataViewer
{
    /// <summary>What the viewer's loader looks for in a plug-in DLL: the plug-ins it holds.</summary>
    public class ViewerPlugins : IViewerPlugins
    {
        public IEnumerator<IViewerPlugin> GetEnumerator()
        {
            // Each enumeration creates a new plug-in instance.
            yield return new Explorer.Plugin.Example.LogMessagePlugin();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
