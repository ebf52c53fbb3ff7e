using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Seagull.BtSystem.UI;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using System.Text;

namespace Seagull.DataViewer
{
    /// <summary>
    /// A class to operate on a view and a set of custom filter parameters within a layout.
    /// </summary>
    public class CustomFilterManager
    {
        /// <summary>
        /// The layout height showing collapsed group.
        /// </summary>
        private int m_layoutHeightGroupHidden = LayoutHeightGroupHiddenDefault;

        /// <summary>
        /// The layout height with expanded group and custom filter selected.
        /// </summary>
        private int m_layoutHeightCustomFilter = LayoutHeightCustomFilterDefault;

        /// <summary>
        /// The layout height with expanded group and no custom filter selected.
        /// </summary>
        private int m_layoutHeightTimeSpanNoCustom = LayoutHeightTimeSpanNoCustomDefault;

        /// <summary>
        /// The layout height with expanded group and a custom time span selected.
        /// </summary>
        private int m_layoutHeightTimeSpanCustom = LayoutHeightTimeSpanCustomDefault;
        #region Default Layout Parameters
        /// <summary>
        /// Default layout height with hidden filter group.
        /// </summary>
        private const int LayoutHeightGroupHiddenDefault = 50;

        /// <summary>
        /// Default layout height with custom filter group and custom filter displayed.
        /// </summary>
        private const int LayoutHeightCustomFilterDefault = 215;

        /// <summary>
        /// Default layout height with custom filter group and predefined filter displayed.
        /// </summary>
        private const int LayoutHeightTimeSpanNoCustomDefault = 110;

        /// <summary>
        /// Default layout height with custom filter group and predefined filter displayed 
        /// with custom time span.
        /// </summary>
        private const int LayoutHeightTimeSpanCustomDefault = 150;

        /// <summary>
        /// Default distance between viewer layout item text and combobox control.
        /// </summary>
        private const int ViewLayoutItemControlDistanceDefault = 5;

        /// <summary>
        /// Index of custom time span in view.
        /// </summary>
        private const int CustomTimeIndex = 4;
        #endregion

        /// <summary>
        /// Occurs whenever the filter needs to be updated.
        /// </summary>
        public event EventHandler FilterUpdateNeeded;

        /// <summary>
        /// Occurs whenever the date or time settings have been changed.
        /// </summary>
        public event EventHandler DateTimeChanged;

        /// <summary>
        /// Occurs whenever the time span has been changed.
        /// </summary>
        public event EventHandler TimeSpanChanged;

        /// <summary>
        /// Occurs whenever the filter has been changed.
        /// </summary>
        public event EventHandler ViewChanged;

        /// <summary>
        /// The layout control.
        /// </summary>
        private LayoutControl m_layout;

        /// <summary>
        /// The layout control group containing the filter and the custom filter.
        /// </summary>
        private LayoutControlGroup m_filterLayoutGroup;

        /// <summary>
        /// The layout item containing the custom date from control.
        /// </summary>
        private LayoutControlItem m_dateFromItem;

        /// <summary>
        /// The layout item containing the custom date to control.
        /// </summary>
        private LayoutControlItem m_dateToItem;

        /// <summary>
        /// The layout item containing the custom time from control.
        /// </summary>
        private LayoutControlItem m_timeFromItem;

        /// <summary>
        /// The layout item containing the custom time to control.
        /// </summary>
        private LayoutControlItem m_timeToItem;

        /// <summary>
        /// The layout item containing the custom filter control.
        /// </summary>
        private LayoutControlItem m_filterItem;

        /// <summary>
        /// The layout item containing the time span control.
        /// </summary>
        private LayoutControlItem m_timeSpanLayoutItem;

        /// <summary>
        /// The layout item containing the filter view control.
        /// </summary>
        private LayoutControlItem m_viewLayoutControlItem;

        /// <summary>
        /// The time span control.
        /// </summary>
        private ComboBoxEdit m_timeSpan;

        /// <summary>
        /// The view control.
        /// </summary>
        private ComboBoxEdit m_view;

        /// <summary>
        /// The custom time to control.
        /// </summary>
        private TimeEdit m_timeTo;

        /// <summary>
        /// The custom time from control.
        /// </summary>
        private TimeEdit m_timeFrom;

        /// <summary>
        /// The custom date to control.
        /// </summary>
        private DateEdit m_dateTo;

        /// <summary>
        /// The custom date from control.
        /// </summary>
        private DateEdit m_dateFrom;

        /// <summary>
        /// The index of the 'custom filters' mode.
        /// </summary>
        private int m_customViewIndex;

        /// <summary>
        /// The contols distance in the view item.
        /// </summary>
        private int m_textToControlDistanceView;

        /// <summary>
        /// The name of the attribute used for time display and filtering.
        /// </summary>
        private string m_timeFieldName;
        #region Properties
        /// <summary>
        /// Gets the filter layout height if the filter group box is hidden.
        /// </summary>
        public int HeightGroupHidden
        {
            get { return m_layoutHeightGroupHidden; }
            set { m_layoutHeightGroupHidden = value; }
        }

        /// <summary>
        /// Gets the filter layout height if the custom filters are toggled.
        /// </summary>
        public int HeightCustomFilter
        {
            get { return m_layoutHeightCustomFilter; }
            set { m_layoutHeightCustomFilter = value; }
        }

        /// <summary>
        /// Gets the filter layout height if the predefined filters are toggled.
        /// </summary>
        public int HeightTimeSpanNoCustom
        {
            get { return m_layoutHeightTimeSpanNoCustom; }
            set { m_layoutHeightTimeSpanNoCustom = value; }
        }

        /// <summary>
        /// Gets the filter layout height if the predefined filters are toggled and a custom time span is selected.
        /// </summary>
        public int HeightTimeSpanCustom
        {
            get
            { return m_layoutHeightTimeSpanCustom; }
            set { m_layoutHeightTimeSpanCustom = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this filter is in custom filter mode.
        /// </summary>
        public bool IsCustomFilterMode
        {
            // The result depends on CustomViewIndex being set to the index of the custom filters
            // entry. Its default of 0 would treat the first view as custom.
            get { return m_view.SelectedIndex == CustomViewIndex; }
        }

        /// <summary>
        /// Gets a value indicating whether this filter is in custom time mode.
        /// </summary>
        public bool IsCustomTimeMode
        {
            // Custom filter mode takes precedence: a custom time span selection is ignored while
            // the view shows custom filters.
            get { return m_view.SelectedIndex != CustomViewIndex && m_timeSpan.SelectedIndex == CustomTimeIndex; }
        }

        /// <summary>
        /// Gets or sets the custom view index.
        /// </summary>
        public int CustomViewIndex
        {
            get { return m_customViewIndex; }
            set { m_customViewIndex = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the layout and its controls are visible.
        /// </summary>
        public bool AllowCustomFilter
        {
            get { return m_layout.Visible; }
            set
            {
                // Visibility and enablement are switched together. Because TimeFilterString checks
                // Visible, hiding the panel also clears the time filter.
                m_layout.Visible = value;
                m_layout.Enabled = value;
            }
        }

        /// <summary>
        /// Gets the time filter string.
        /// </summary>
        public string TimeFilterString
        {
            get
            {
                StringBuilder result = new StringBuilder();

                // Check if this filter is active
                if (!m_layout.Visible)
                {
                    return string.Empty;
                }

                // Index 0 and any index above CustomTimeIndex match no case and leave the expression
                // empty. Indices 1 to 3 are fixed preset spans.
                switch (m_timeSpan.SelectedIndex)
                {
                    case 1:
                        result.Append(ViewerPluginHelper.CreateFilterString(TimeSpans.Today, m_timeFieldName));

                        break;
                    case 2:
                        result.Append(ViewerPluginHelper.CreateFilterString(TimeSpans.LastWeek, m_timeFieldName));

                        break;
                    case 3:
                        result.Append(ViewerPluginHelper.CreateFilterString(TimeSpans.LastMonth, m_timeFieldName));

                        break;
                    case CustomTimeIndex:
                        // The date part comes from the date editor and the time of day from the
                        // separate time editor, so each bound needs both controls.
                        DateTime dateFrom = UiHelper.CombineDateTime(m_dateFrom.DateTime, m_timeFrom.Time);
                        DateTime dateTo = UiHelper.CombineDateTime(m_dateTo.DateTime, m_timeTo.Time);

                        DateTime startDate = dateFrom;
                        DateTime endDate = dateTo;
                        // The endpoints are swapped when the start is later than the end, so a
                        // range entered backwards still yields a non-empty Between. Example: from
                        // 18:00 to 09:00 on the same day becomes Between(09:00, 18:00).
                        if (dateFrom.CompareTo(dateTo) > 0)
                        {
                            startDate = dateTo;
                            endDate = dateFrom;
                        }

                        // The bounds are UTC tick counts, so the expression compares raw tick
                        // values rather than date literals. Example: a local 10:00 start in a
                        // UTC+2 zone becomes the ticks of 08:00 UTC.
                        string filterString = string.Format("[" + m_timeFieldName + "] Between({0}, {1})", startDate.ToUniversalTime().Ticks.ToString(), endDate.ToUniversalTime().Ticks.ToString());
                        result.Append(filterString);

                        break;
                }

                return result.ToString();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomFilterManager"/> class.
        /// </summary>
        /// <param name="layout">The layout control.</param>
        /// <param name="layoutGroup">The layout control group with the filter items.</param>
        /// <param name="dateFromItem">The date from item.</param>
        /// <param name="dateToItem">The date to item.</param>
        /// <param name="timeFromItem">The time from item.</param>
        /// <param name="timeToItem">The time to item.</param>
        /// <param name="viewItem">The view item.</param>
        /// <param name="timespanItem">The timespan item.</param>
        /// <param name="filterItem">The filter item</param>
        /// <param name="timeFieldName">Name of the time attribute used for time display and filtering.</param>
        public CustomFilterManager(LayoutControl layout, LayoutControlGroup layoutGroup, LayoutControlItem dateFromItem, LayoutControlItem dateToItem, LayoutControlItem timeFromItem, LayoutControlItem timeToItem, LayoutControlItem viewItem, LayoutControlItem timespanItem, LayoutControlItem filterItem, string timeFieldName)
        {
            m_layout = layout;
            // The panel height is recalculated whenever a layout group is collapsed or expanded.
            m_layout.GroupExpandChanged += new DevExpress.XtraLayout.Utils.LayoutGroupEventHandler(this.OnLayoutGroupExpandChanged);

            m_filterLayoutGroup = layoutGroup;
            m_dateFromItem = dateFromItem;
            m_dateToItem = dateToItem;
            m_timeFromItem = timeFromItem;
            m_timeToItem = timeToItem;
            m_viewLayoutControlItem = viewItem;
            m_timeSpanLayoutItem = timespanItem;
            m_filterItem = filterItem;

            // The designer's text distance is captured before any mode switch changes it, so
            // UpdateCustomVisibility can restore it later.
            m_textToControlDistanceView = viewItem.TextToControlDistance;
            // The as casts give null for a control of a different type, and SetControls then fails
            // when it subscribes to it. Each item must therefore host the expected editor type.
            this.SetControls(viewItem.Control as ComboBoxEdit, timespanItem.Control as ComboBoxEdit, dateFromItem.Control as DateEdit, dateToItem.Control as DateEdit, timeFromItem.Control as TimeEdit, timeToItem.Control as TimeEdit);

            m_timeFieldName = timeFieldName;
        }

        /// <summary>
        /// Sets the controls.
        /// </summary>
        /// <param name="view">The view control.</param>
        /// <param name="timeSpan">The time span control.</param>
        /// <param name="dateFrom">The custom date from control.</param>
        /// <param name="dateTo">The custom date to control.</param>
        /// <param name="timeFrom">The custom time from control.</param>
        /// <param name="timeTo">The custom time to control.</param>
        private void SetControls(ComboBoxEdit view, ComboBoxEdit timeSpan, DateEdit dateFrom, DateEdit dateTo, TimeEdit timeFrom, TimeEdit timeTo)
        {
            m_view = view;
            m_view.SelectedIndexChanged += new EventHandler(this.OnViewSelectedIndexChanged);

            m_timeSpan = timeSpan;
            m_timeSpan.SelectedIndexChanged += new EventHandler(this.OnTimeSpanSelectedIndexChanged);

            // A single handler instance serves all four editors, so any date or time edit raises
            // DateTimeChanged and then a filter update.
            EventHandler onDateTimeValueChanged = new EventHandler(OnDateTimeEditValueChanged);
            m_dateFrom = dateFrom;
            m_dateFrom.EditValueChanged += onDateTimeValueChanged;
            m_dateTo = dateTo;
            m_dateTo.EditValueChanged += onDateTimeValueChanged;
            m_timeFrom = timeFrom;
            m_timeFrom.EditValueChanged += onDateTimeValueChanged;
            m_timeTo = timeTo;
            m_timeTo.EditValueChanged += onDateTimeValueChanged;
        }

        /// <summary>
        /// Raises the FilterUpdateNeeded event.
        /// </summary>
        private void CallFilterUpdateNeeded()
        {
            if (FilterUpdateNeeded != null)
            {
                FilterUpdateNeeded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Saves configuration to registry
        /// </summary>
        /// <param name="key">The registry object</param>
        public void SaveToRegistry(RegistryKey key)
        {
            // Indices are stored as DWord ints, which the (int) casts in LoadFromRegistry expect.
            key.SetValue("View", m_view.SelectedIndex);
            key.SetValue("TimeSpan", m_timeSpan.SelectedIndex);
            // Dates are stored as QWord file times so they read back as long, which the casts in
            // LoadFromRegistry expect.
            key.SetValue("DateFromFT", ToFileTime(m_dateFrom.DateTime), Microsoft.Win32.RegistryValueKind.QWord);
            key.SetValue("DateToFT", ToFileTime(m_dateTo.DateTime), Microsoft.Win32.RegistryValueKind.QWord);
            key.SetValue("TimeFromFT", ToFileTime(m_timeFrom.Time), Microsoft.Win32.RegistryValueKind.QWord);
            key.SetValue("TimeToFT", ToFileTime(m_timeTo.Time), Microsoft.Win32.RegistryValueKind.QWord);

            key.SetValue("FilterExpanded", m_filterLayoutGroup.Expanded.ToString());
        }

        /// <summary>
        /// The value as a file time. A date before file times begin (1601), such as an empty
        /// editor's or a time editor's year-one date part, keeps its time of day on 2 January 1601.
        /// </summary>
        private static long ToFileTime(DateTime value)
        {
            if (value.Year < 1602)
            {
                value = new DateTime(1601, 1, 2).Add(value.TimeOfDay);
            }
            return value.ToFileTime();
        }

        /// <summary>
        /// Loads the state from the registry.
        /// </summary>
        /// <param name="key">The registry object</param>
        public void LoadFromRegistry(RegistryKey key)
        {
            // The view index is restored before the time span so that the time span change, which
            // raises its own events, is the last to update the layout. The casts throw if a value
            // is missing or was stored with another kind.
            m_view.SelectedIndex = (int)key.GetValue("View");
            m_dateFrom.DateTime = DateTime.FromFileTime((long)key.GetValue("DateFromFT"));
            m_dateTo.DateTime = DateTime.FromFileTime((long)key.GetValue("DateToFT"));
            m_timeFrom.Time = DateTime.FromFileTime((long)key.GetValue("TimeFromFT"));
            m_timeTo.Time = DateTime.FromFileTime((long)key.GetValue("TimeToFT"));
            // Restoring the time span after the four date and time values lets its index change
            // handler see the restored range.
            m_timeSpan.SelectedIndex = (int)key.GetValue("TimeSpan");
            // FilterExpanded is stored as the text of a bool, so it is read back with bool.Parse,
            // which accepts "True" or "False".
            m_filterLayoutGroup.Expanded = bool.Parse((string)key.GetValue("FilterExpanded"));
        }

        /// <summary>
        /// Handle layout group events.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void OnLayoutGroupExpandChanged(object sender, LayoutGroupEventArgs e)
        {
            UpdateFilterLayoutSize();
        }

        /// <summary>
        /// Manage date time edit events.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void OnDateTimeEditValueChanged(object sender, EventArgs e)
        {
            if (DateTimeChanged != null)
            {
                DateTimeChanged(this, e);
            }

            CallFilterUpdateNeeded();
        }

        /// <summary>
        /// Manages time span combo box events.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void OnTimeSpanSelectedIndexChanged(object sender, EventArgs e)
        {
            // The layout is updated before listeners are notified, so handlers already see the new
            // visibility and height.
            Update();

            if (TimeSpanChanged != null)
            {
                TimeSpanChanged(this, e);
            }

            CallFilterUpdateNeeded();
        }

        /// <summary>
        /// Manages view combo box events.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void OnViewSelectedIndexChanged(object sender, EventArgs e)
        {
            Update();

            if (ViewChanged != null)
            {
                ViewChanged(this, e);
            }

            // FilterUpdateNeeded is raised after the specific event, so subscribers to ViewChanged
            // react before the filter is rebuilt.
            CallFilterUpdateNeeded();
        }

        /// <summary>
        /// Updates the visibility of date time controls and layout items.
        /// </summary>
        private void UpdateDateTimeVisibility()
        {
            if (IsCustomTimeMode)
            {
                m_timeFromItem.Visibility = LayoutVisibility.Always;
                m_timeToItem.Visibility = LayoutVisibility.Always;
                m_dateFromItem.Visibility = LayoutVisibility.Always;
                m_dateToItem.Visibility = LayoutVisibility.Always;
            }
            else
            {
                m_timeFromItem.Visibility = LayoutVisibility.Never;
                m_timeToItem.Visibility = LayoutVisibility.Never;
                m_dateFromItem.Visibility = LayoutVisibility.Never;
                m_dateToItem.Visibility = LayoutVisibility.Never;
            }
        }

        /// <summary>
        /// Updates the visibility of controls based on the custom filter selection.
        /// </summary>
        private void UpdateTimeSpanVisibility()
        {
            if (!IsCustomFilterMode)
            {
                m_timeSpanLayoutItem.Visibility = LayoutVisibility.Always;
            }
            else
            {
                m_timeSpanLayoutItem.Visibility = LayoutVisibility.Never;
            }
        }

        /// <summary>
        /// Updates the visibility of layout items for custom filters.
        /// </summary>
        private void UpdateCustomVisibility()
        {
            if (IsCustomFilterMode)
            {
                // The view text sits 5 pixels from its combo box in custom filter mode. Outside
                // that mode, the distance read from the designer in the constructor is restored.
                m_viewLayoutControlItem.TextToControlDistance = ViewLayoutItemControlDistanceDefault;
                m_filterItem.Visibility = LayoutVisibility.Always;
            }
            else
            {
                m_viewLayoutControlItem.TextToControlDistance = m_textToControlDistanceView;
                m_filterItem.Visibility = LayoutVisibility.Never;
            }
        }

        /// <summary>
        /// Updates the layout height.
        /// </summary>
        private void UpdateFilterLayoutSize()
        {
            // The branches test the same conditions as IsCustomFilterMode and IsCustomTimeMode, so
            // the height always matches the visible item set. Example with the defaults: collapsed
            // 50, custom filter 215, preset span 110, custom span 150.
            if (m_filterLayoutGroup.Expanded == false)
            {
                m_layout.Height = m_layoutHeightGroupHidden;
            }
            else if (m_filterLayoutGroup.Expanded && m_view.SelectedIndex == m_customViewIndex)
            {
                m_layout.Height = m_layoutHeightCustomFilter;
            }
            else if (m_filterLayoutGroup.Expanded && m_view.SelectedIndex != m_customViewIndex && m_timeSpan.SelectedIndex != CustomTimeIndex)
            {
                m_layout.Height = m_layoutHeightTimeSpanNoCustom;
            }
            else if (m_filterLayoutGroup.Expanded && m_view.SelectedIndex != m_customViewIndex && m_timeSpan.SelectedIndex == CustomTimeIndex)
            {
                m_layout.Height = m_layoutHeightTimeSpanCustom;
            }

            // Refresh redraws the layout after a height or visibility change.
            m_layout.Refresh();
        }

        /// <summary>
        /// Updates the layout.
        /// </summary>
        public void Update()
        {
            // The order of these steps matters: visibility is settled first so the final height is
            // computed for the items that will actually be shown.
            UpdateCustomVisibility();
            UpdateDateTimeVisibility();
            UpdateTimeSpanVisibility();
            UpdateFilterLayoutSize();
        }
        #endregion
    }
}
