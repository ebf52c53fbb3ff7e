/*
 * Declares the callback signatures, the time-span filter values and the two contracts the data
 * viewer uses to drive its parts. A plugin is a localizable unit that supplies main, detail and
 * preview controls and a navigation group. It is loaded, populated, refreshed and closed through
 * IViewerPlugin. It also exposes events whose handlers return a server connection
 * (QueryConnections), answer a focus request with a bool (GetFocus) or receive a bool
 * (OnSetTimespanVisible). Searchable views report results through ISupportSearch events that pass
 * the searcher itself.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using DevExpress.XtraGrid;
using DevExpress.XtraNavBar;

using Seagull.BtSystem.Client;
using Seagull.BtSystem.UI;

namespace Seagull.DataViewer
{
    public delegate void DelegateBool(bool b);
    public delegate void DelegateCulture(CultureInfo culture);
    public delegate void DelegateException(Exception exc);
    public delegate void DelegateGridControl(GridControl grid);
    public delegate void DelegateISupportSearch(ISupportSearch searcher);
    public delegate Icon DelegateRetIcon();
    public delegate Image DelegateRetImage();
    public delegate void DelegateString(string s);
    public delegate void DelegateViewerPlugin(IViewerPlugin plugin);
    /// <summary>
    /// Unlike the other delegates here, this one returns a bool, so an event of this type gets an
    /// answer back from its handler.
    /// </summary>
    public delegate bool DelegateViewerPluginBool(IViewerPlugin plugin);

    /////////////////////////////////////////////////////////////
    /// <summary>Delegate returning the connection to query.</summary>
    /////////////////////////////////////////////////////////////
    public delegate ServerStatelessConnection QueryConnections();

    /////////////////////////////////////////////////////////////
    /// <summary>Time spans available for filtering.</summary>
    /////////////////////////////////////////////////////////////
    public enum TimeSpans
    {
        /// <summary>
        /// All = 0 is also what an unassigned TimeSpans field or default(TimeSpans) holds.
        /// </summary>
        All = 0,
        Today = 1,
        LastWeek = 2,
        LastMonth = 3,
    }

    /////////////////////////////////////////////////////////////
    /// <summary>Implemented by views that can be searched.</summary>
    /////////////////////////////////////////////////////////////
    public interface ISupportSearch
    {
        bool Search(string criteria);
        void ClearSearchInvoked();

        /// <summary>
        /// Both events hand the searcher itself to handlers, so one handler can serve several
        /// searchable views and still tell them apart.
        /// </summary>
        event DelegateISupportSearch FailedSearch;
        event DelegateISupportSearch SuccessfulSearch;

        string Criteria { get; }
    }

    /////////////////////////////////////////////////////////////
    /// <summary>Implemented by each plugin shown in the viewer.</summary>
    /////////////////////////////////////////////////////////////
    public interface IViewerPlugin : ILocalizable
    {
        /// <summary>
        /// Because this event returns a value, a multicast invocation yields only the last
        /// subscriber's connection when several handlers are attached.
        /// </summary>
        event QueryConnections QueryConnections;
        event DelegateViewerPluginBool GetFocus;
        event DelegateBool OnSetTimespanVisible;

        bool IsDataAvailable { get; }
        int DesiredIndex { get; }
        string Name { get; }
        string RegistryKey { get; }
        int SortPriority { get; }
        string DetailsMenuName { get; }
        string DetailsName { get; }
        string PreviewMenuName { get; }
        string PreviewName { get; }
        Control MainControl { get; }
        string CurrentFilterName { get; }
        /// <summary>
        /// CurrentTimeSpan and MyPluginControl are the only settable members of this contract;
        /// every other property is read-only to callers.
        /// </summary>
        TimeSpans CurrentTimeSpan { get; set; }
        Control DetailControl { get; }
        Control PreviewControl { get; }
        NavBarGroup NavGroup { get; }
        PluginControl MyPluginControl { get; set; }
        bool IsRefreshing { get; }

        bool LoadPlugin();
        void Populate();
        void Populate(NavBarItem item);
        void Refresh();
        void Close();
        void InitializeGroup();
        void UpdatePanelNames();
        void ExportView();
        void LoadState();
    }
}
