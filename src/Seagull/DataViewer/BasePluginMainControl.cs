using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Security.Principal;

using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraPrinting;

using Seagull.BtSystem.UI;
using Seagull.BtSystem.DevExpressUtil;
using Seagull.XpoDataAccess;

namespace Seagull.DataViewer
{
    public class BasePluginMainControl : XtraUserControl, ILocalizable, IPopulateClient
    {
        private System.ComponentModel.IContainer components;

        protected GridPopulatorEngine                   _populatorEngine;
        protected IViewerPlugin                         _plugin;

        // controls
        protected BarStaticItem                         _titleItem;
        protected SGridControl                          _mainGrid;
        protected XPInstantFeedbackSource               _mainDataSource;
        protected BarStaticItem                         _timeSpanLabel;
        protected BarEditItem                           _timeSpanEdit;

        protected CustomFilterManager                   _filterManager;

        /// <summary>
        /// Name of the column the time span filter is built against.
        /// </summary>
        protected string        _filterColumn           = "UTC";  // force this to be "UTC" field name for now
        protected GridColumn                            _severityColumn;
        protected SFilterControl                        _filter;
        protected ColumnView                            _filteredView;
        protected BarButtonFilterManager                _buttonFilterManager;
        protected ImageComboPreQuery                    _imageComboHelper;
        protected LookupDatasourceManager               _lookupManager;

        // local variables
        protected string        _filterString;
        protected bool          _filterFocused;
        protected int           _previousFilterType;
        protected bool          _sortingGrid;

        public DevExpress.XtraGrid.GridControl      TargetGrid      { get { return _mainGrid; } }
        /// <summary>
        /// Always true. This panel is always populated asynchronously.
        /// </summary>
        public bool                                 IsPopulatedAsync{ get { return true; } }
        public bool                                 IsExporting     { get; set; }
        public bool                                 IsPopulating    { get; set; }
        public bool                                 IsRefreshing    { get; set; }

        #region Reskin
        /// <summary>
        /// Subclasses supply the registry key under which the normal and custom grid layouts are
        /// stored.
        /// </summary>
        protected virtual string                    RegistryPath    { get { return string.Empty; } }
        protected virtual int                       CurrentFilterType{ get { return 0; } }

        protected string                            RegistryPathLastCustomGrid
        {
            get { return RegistryPath + "\\LastCustomGrid"; }
        }
        protected string                            RegistryPathLastGrid
        {
            get { return RegistryPath + "\\LastGrid"; }
        }
        protected bool                              FilterControlConnectedToView
        {
            set
            {
                if (_filter != null) _filter.ConnectedToSource = value;
            }
        }
        #endregion Reskin

        public BasePluginMainControl()
        {
            InitializeComponent();
        }

        #region Implements IPopulateClient

        public virtual void OnBeforeDisconnect()
        {
            // clear the synchronous grid
            DxGridUtility.ClearGridSync(_mainGrid);

            // disconnect our lookup datasources
            if (_lookupManager != null) _lookupManager.ClearDatasources();
        }

        public virtual void OnConnectionChanged()
        {
            // Errors are swallowed so that a failed reconnection step does not escape to the
            // connection change notification.
            try
            {
                // clear the synchronous grid and display retrieving text
                DxGridUtility.SetGridRetrievingSync(_mainGrid, true);

                // reacquire the image collection
                if (_imageComboHelper != null) _imageComboHelper.PopulateSync();

                // hand the lookup items back to our manager
                if (_lookupManager != null) _lookupManager.SetDatasources();

                // reset the button filter strings
                if (_buttonFilterManager != null) SetButtonFilterStrings();
                
            }
            catch { }
        }

        #endregion

        #region Generic UI Code - Implements Many Events Common in Viewer Plugins

        public void OnFilterEnter(object sender, System.EventArgs e)
        {
            try { _filterFocused = true; }      catch { }
        }

        public void OnFilterLeave(object sender, System.EventArgs e)
        {
            try { _filterFocused = false; }     catch { }
        }


        public void OnGridStartSorting(object sender, EventArgs e)
        {
            // While exporting, sorting does not set the flag or collapse details, so the exported
            // grid keeps its current rows.
            if (IsExporting) return;

            // Prevent the 'grid already retrieving data' error when
            // sorting columns while records are being added.
            _sortingGrid = true;

            // collapse the details when sorting since any expanded rows are unpredictable
            SGridView view = _mainGrid.MainView as SGridView;
            if (view != null) view.CollapseAllDetails();
        }

        protected void OnColumnFilterChanged(object sender, EventArgs e)
        {
            if (_buttonFilterManager != null)                // if we are configured for button filtering
            {
                if (!_filterManager.IsCustomFilterMode       // and we are not currently in custom filter mode
                    || !FilterIsCustom(CurrentFilterType))
                {
                    Cursor.Current = Cursors.WaitCursor;

                    // Get the ColumnFilterInfo for the first column
                    ColumnFilterInfo colFilter;
                    // Check for the 'Severity' column
                    if (_severityColumn != null)
                    {
                        colFilter = _severityColumn.FilterInfo;

                        // make the buttons match IFF the unified grid is still displaying all plugin logs
                        // (this can get screwed up if the user enables column filtering while one or more buttons are disabled)
                        if (!string.IsNullOrEmpty(colFilter.FilterString))
                            _buttonFilterManager.MakeButtonsMatchFilter(colFilter.FilterString);
                    }
                    
                    // get the filter described by this plugins's button layout
                    StringBuilder strCriteria = new StringBuilder();
                    GetBaseFilter(strCriteria);

                    string strForButtons = GetFilterForButtons(strCriteria);

                    // have to do this because PopulateControls can cause this to be called
                    // and we don't want to refresh when we populate
                    if (!IsPopulating && !IsRefreshing)
                    {
                        // this makes sure if we filter from any state, to All, we show the grid
                        _buttonFilterManager.PressAllButtons();

                        // call execute here since we are assured no refresh timer is due anytime soon and our filter has changed
                        _populatorEngine.Execute();
                    }
                    else
                    {
                        // initiate count evaluation for the filter settings
                        _buttonFilterManager.UpdateCounts(strForButtons);
                    }
                    
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        public virtual bool LoadDataSource()
        {
            // Cleared first so that a failed creation leaves no stale source behind, and
            // SetDataSource then returns false.
            _mainDataSource = null;

            // If our instance has a filter string previously defined, attach it
            // to our CriteriaOperator
            CriteriaOperator criteria = null;
            // An empty filter string gives null criteria, which loads the collection unfiltered.
            if (!string.IsNullOrEmpty(_filterString))
                criteria = CriteriaOperator.Parse(_filterString, new object[0]);

            _mainDataSource = XpoCollectionUtility.CreateInstantFeedbackCollection(GetMainDataType(), criteria);
            
            if (_mainDataSource == null)
                return false;

            return true;
        }

        public virtual bool SetDataSource(GridControl grid)
        {
            if (_mainDataSource == null || grid == null)
                return false;

            grid.DataSource = _mainDataSource;

            return true;
        }

        public virtual void ExportMainView()
        {
            IsExporting = true;

            // build our header/footer
            if (_mainGrid != null && _titleItem != null)
            {
                using (PrintingSystem ps = new PrintingSystem())
                using (PrintableComponentLink prtCmpLink = new PrintableComponentLink())
                {

                    // initialize and assign our printing system
                    ps.Links.Add(prtCmpLink);
                    // Old content is cleared from the printing system, the link and the grid view,
                    // so the preview only shows the current grid.
                    prtCmpLink.PrintingSystem.ClearContent();
                    prtCmpLink.ClearDocument();
                    if (_mainGrid.MainView != null)
                        _mainGrid.MainView.ClearDocument();

                    // create the page headers/footers
                    PageHeaderFooter phf = new PageHeaderFooter();
                    phf.Header.Font = new System.Drawing.Font("Tahoma", 14);
                    phf.Header.Content.Add(_titleItem.Caption);
                    // The footer has three slots, and the timestamp goes in the last one. Far
                    // alignment pushes it to the bottom edge of the footer.
                    phf.Footer.Content.AddRange(new string[] { string.Empty, string.Empty, DateTime.Now.ToString() });
                    phf.Footer.LineAlignment = BrickAlignment.Far;
                    prtCmpLink.PageHeaderFooter = phf;

                    prtCmpLink.Component = _mainGrid;

                    // Specify the export document settings to eliminate the Export Document Options dialog. 
                    prtCmpLink.PrintingSystem.ExportOptions.PrintPreview.DefaultDirectory
                        = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                    // Create a report and display its preview. 
                    prtCmpLink.CreateDocument();
                    prtCmpLink.PrintingSystem.Document.Name = GetDocumentName();
                    // The preview is modal, so the using blocks dispose the printing system and
                    // link only after the dialog closes.
                    prtCmpLink.ShowPreviewDialog(this);
                }
            }
            IsExporting = false;
        }

        public virtual void OnPrePopulate()
        {
            IsPopulating = true;
            // IsPopulating is set before the filter update so that column filter changes raised
            // while populating only update counts.
            PreUpdateFilter();
        }

        public virtual void OnPostPopulate(bool bSuccess)
        {
            try
            {
                // post update the filtering
                PostUpdateFilter();

                // Only reached when PostUpdateFilter does not throw.
                IsPopulating = false;
            }
            catch { }
        }

        public virtual bool OnPreRefresh()
        {
            return PreUpdateFilter();
        }

        public virtual void OnPostRefresh()
        {
            PostUpdateFilter();
        }

        public virtual void OnPostAsyncLoadData()
        {
        }

        protected virtual bool PreUpdateFilter()
        {
            try
            {
                // update our title
                UpdateTitle();

                // synchronize our grid using a custom filter view when the current filter type is not applicable to XPO
                if (_mainGrid == null) return false;
                SGridView view = _mainGrid.MainView as SGridView;
                if (view == null) return false;

                // Captured before the branches below because a switch away from 'None' must not
                // save a layout, as 'None' has no layout of its own to keep.
                bool previousFilterIsNone = FilterIsNone(_previousFilterType);
                // this code allows us to save / load layouts when we switch back and forth between
                // filter 'None'
                if (FilterIsCustom(_previousFilterType) && !FilterIsCustom(CurrentFilterType)   // C->.
                    || previousFilterIsNone && !FilterIsCustom(CurrentFilterType))              // None -> .
                {
                    // load the grid layout for this custom specific view
                    try
                    {
                        if (!previousFilterIsNone)
                            view.SaveLayoutToRegistry(RegistryPathLastCustomGrid);

                        // allow the 'view active filter string' to be automatically changed by the filter control
                        FilterControlConnectedToView = false;

                        view.RestoreLayoutFromRegistry(RegistryPathLastGrid);
                    }
                    catch { /* LoadGridLayout failed; no layout available */ }
                }
                else if (!FilterIsCustom(_previousFilterType) && FilterIsCustom(CurrentFilterType)  // .->C
                         || previousFilterIsNone && FilterIsCustom(CurrentFilterType))              // None -> C
                {
                    // save our layout for the normal view
                    try
                    {
                        if (!previousFilterIsNone)
                            view.SaveLayoutToRegistry(RegistryPathLastGrid);

                        // Turn off connection to view while setting up grid layout
                        FilterControlConnectedToView = false;

                        // load our layout for the filtered custom view
                        view.RestoreLayoutFromRegistry(RegistryPathLastCustomGrid);

                        // To aid configuration, set our filter control's string to the view's last active filter string
                        if (_filter != null)
                        {
                            if (!string.IsNullOrEmpty(_filteredView.ActiveFilterString))
                                _filter.FilterString = _filteredView.ActiveFilterString;

                            // Re-activate connection between filter control and active view
                            FilterControlConnectedToView = true;
                        }
                    }
                    catch { /* LoadGridLayout failed; no layout available */ }
                }
                // Updated only after the layout switch so the next call compares against the type
                // that is shown now.
                _previousFilterType = CurrentFilterType;

                bool filterIsCustom = FilterIsCustom(CurrentFilterType);

                // allow a custom filter on this page
                if (filterIsCustom)
                {
                    // Custom mode hides the category buttons and the time span controls, and
                    // enables grouping in the view.
                    if (_buttonFilterManager != null)
                        _buttonFilterManager.SetButtonsVisible(false);
                    AllowCustomFilterControls(true);
                    view.GroupEnabled = true;
                }
                else
                {
                    if (_buttonFilterManager != null)
                        _buttonFilterManager.SetButtonsVisible(true);
                    AllowCustomFilterControls(false);
                    view.GroupEnabled = false;
                }

                return true;
            }
            catch (Exception) 
            {
                // A failure here still reports success so that populating or refreshing goes ahead
                // with whatever layout is in place.
                return true;
            }
        }

        public virtual bool UpdateFiltering()
        {
            // we can't update the filtering if we are focused in the filter control
            if (_filterFocused)
                return true;

            // our base filtering reflects the filter type settings for a particular viewer filtering type
            StringBuilder strBase = new StringBuilder();
            GetBaseFilter(strBase);

            // determine whether we are currently in custom filter mode, and that the current filter type supports it
            bool filterIsCustom = _filterManager.IsCustomFilterMode && FilterIsCustom(CurrentFilterType);

            if (_buttonFilterManager != null && _buttonFilterManager.IsVisible && !filterIsCustom)
            {
                //Set button filters and update button counts
                string strForButtons = GetFilterForButtons(strBase);
                _buttonFilterManager.UpdateCounts(strForButtons);

                //Append the button filtering portion to our main criteria
                string strFilterForGrid = _buttonFilterManager.FilterString;

                // allow us to append the filter from grid buttons to the base filter
                // if we aren't already appending some criteria to the base filter
                if (!string.IsNullOrEmpty(strBase.ToString()) && !string.IsNullOrEmpty(strFilterForGrid))
                    strBase.Append(" And ");
                strBase.Append(strFilterForGrid);
            }

            ConfigureCustomFiltering(filterIsCustom);

            string strResult = strBase.ToString();
            // The result is compared against the previous filter string, so callers re-query only
            // when the criteria text actually differs.
            bool bChanged = (strResult != _filterString);

            // save our filter string so that we know that it has changed
            // the next time refresh builds a filter.  This also allows
            // us to configure the XPO source
            _filterString = strResult;

            return bChanged;
        }

        protected virtual void ConfigureCustomFiltering(bool filterIsCustom)
        {
            if (filterIsCustom)
            {   
                // clear the view's active filter string when the filter control holds no filter
                if (_filter != null && string.IsNullOrEmpty(_filter.FilterString))
                {
                    FilterControlConnectedToView = false;
                    if (_filteredView != null)
                        _filteredView.ActiveFilterString = string.Empty;
                    FilterControlConnectedToView = true;
                }
                _filter.ApplyFilter();
            }
            else
            {
                // Outside custom mode the control stays disconnected and the view filter is
                // cleared, so only the XPO criteria filter the rows.
                FilterControlConnectedToView = false;
                if (_filteredView != null)
                    _filteredView.ActiveFilterString = string.Empty;
            }
        }

        // add per plugin filtering criteria and update our owner string
        protected virtual void GetBaseFilter(StringBuilder viewCriteria)
        {
            // just use the custom filter string if our filter type is custom
            if (FilterIsCustom(CurrentFilterType))
            {
                viewCriteria.Append(CreateFilterString());
            }
            else
            {
                StringBuilder strCriteria = new StringBuilder();

                // Calculate the 'time->' part of the filter string composed from the DateTime Range Slider
                string filterTime = ViewerPluginHelper.CreateFilterString(_plugin.CurrentTimeSpan, _filterColumn);
                // Get the correct string to be appended after the time filter
                string filterType = CreateFilterString(CurrentFilterType);
                // With both parts present the result is "type And time". With one part present,
                // concatenating the two strings yields just that part because the other is empty.
                // With neither present, nothing is appended.
                if (filterType != string.Empty && filterTime != string.Empty)
                {
                    strCriteria.Append(filterType);
                    strCriteria.Append(" And ");
                    strCriteria.Append(filterTime);
                    viewCriteria.Append(strCriteria.ToString());
                }
                else if (filterType != string.Empty || filterTime != string.Empty)
                    // Filter by either time or filter type
                    viewCriteria.Append(filterTime + filterType);
            }
        }

        // We need to provide an independent filter for the buttons so that they can be disable when other filters are applied
        protected virtual string GetFilterForButtons(StringBuilder viewCriteria)
        {
            // the copy keeps us from changing our base filter
            string strBase = viewCriteria.ToString();

            // combine our base filter with our active filter string
            string strForButtons = strBase;
            // The view's own filter is combined in only while it is enabled, so a disabled column
            // filter does not change the button counts.
            if (_filteredView.ActiveFilterEnabled)
            {
                string strCustom = _filteredView.ActiveFilterString;
                strForButtons = BarButtonFilterManager.CreateCumulativeFilterString(strBase, strCustom);
            }

            return strForButtons;
        }

        protected virtual void PostUpdateFilter()
        {
        }
        /// <summary>
        /// Subclasses decide which filter type values count as 'None' and which as custom. The base
        /// class treats none as either.
        /// </summary>
        protected virtual bool FilterIsNone(int filter)
        {
            return false;
        }
        protected virtual bool FilterIsCustom(int filter)
        {
            return false;
        }
        protected virtual string CreateFilterString()
        {
            return String.Empty;
        }
        protected virtual string CreateFilterString(int filterType)
        {
            return String.Empty;
        }

        #endregion Generic UI Code

        #region Localization
        // there are certain circumstances when we would like to skip Localize but we don't want to make it virtual
        // so we don't have to worry about someone cutting that part out
        public void Localize(CultureInfo culture)
        {
            try
            {
                // ensure that we are working on the application thread for resource handling
                if (!this.InvokeRequired)
                    LocalizeControls(culture);
                else
                    Invoke(new DelegateCulture(LocalizeControls), culture);
            }
            catch { }
        }

        public virtual void NonResourceManagerLocalize()
        {

        }

        protected virtual void LocalizeControls(CultureInfo culture)
        {
        }

        #endregion

        protected void UpdateTitle()
        {
            ViewerPluginHelper.UpdateViewTitle(_plugin, _titleItem);
        }

        protected void SetUpperTimeSpanVisible(bool visible)
        {
            if (visible)
            {
                _timeSpanLabel.Visibility = BarItemVisibility.Always;
                _timeSpanEdit.Visibility = BarItemVisibility.Always;
            }
            else
            {
                _timeSpanLabel.Visibility = BarItemVisibility.Never;
                _timeSpanEdit.Visibility = BarItemVisibility.Never;
            }
        }

        protected void AllowCustomFilterControls(bool enable)
        {
            // The time span editor is shown exactly when custom filtering is off, since custom
            // filters replace the time filter.
            SetUpperTimeSpanVisible(!enable);
            _filterManager.AllowCustomFilter = enable;
        }

        protected virtual void SetButtonFilterStrings()
        {
        }

        protected virtual Type GetMainDataType()
        {
            return null;
        }

        protected virtual string GetDocumentName()
        {
            StringBuilder sb = new StringBuilder(_titleItem.Caption);
            // Order matters, because the later patterns look for the underscores this step makes.
            // For example, "Print Log: Job - A" becomes "Print_Log:_Job_-_A", then
            // "Print_Log_Job_-_A", then "Print_Log_Job-A", and finally gets "_" plus today's date
            // as yyyy-MM-dd.
            sb.Replace(' ', '_');
            sb.Replace(":_", "_");
            sb.Replace("_-_", "-");
            sb.Append('_');
            sb.Append(DateTime.Today.ToString("yyyy-MM-dd"));
            return sb.ToString();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Releases designer components only on an explicit dispose, never from the finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
