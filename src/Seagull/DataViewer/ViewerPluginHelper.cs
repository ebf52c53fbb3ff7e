using System;
using System.Text;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraBars;
using Seagull.BtSystem.BtStringResources;

namespace Seagull.DataViewer
{
    /// <summary>
    /// Helper methods for Viewer plugins.
    /// </summary>
    public static class ViewerPluginHelper
    {
        /// <summary>
        /// Update the Viewer plugin title in the status bar.
        /// </summary>
        /// <param name="plugin"></param>
        /// <param name="item"></param>
        public static void UpdateViewTitle(IViewerPlugin plugin, BarStaticItem item)
        {
            // Any exception here, such as a null plugin or item, is swallowed so a title refresh
            // never breaks the status bar; the caption is simply left as it was.
            try
            {
                // The caption reads as the plugin name and the current filter name joined by " -
                // ".
                string caption = plugin.Name + " - " + plugin.CurrentFilterName;
                // "The caption of the LinkStaticItem cannot be altered after it is created"
                if (item.Caption != caption)
                {
                    item.Caption = caption;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Update time span after a selection in a combo box was changed.
        /// </summary>
        /// <param name="comboBox"></param>
        /// <param name="item"></param>
        public static void UpdateTimeSpan(IViewerPlugin plugin, RepositoryItemComboBox comboBox, BarEditItem item)
        {
            // A null EditValue throws here and the whole update is skipped silently, leaving the
            // previous time span and list unchanged.
            try
            {
                // The selected index is matched by text, so the combo items must keep the order
                // All, Today, LastWeek, LastMonth; any other index, including -1 for a value not
                // found, falls back to All.
                int selectedIndex = comboBox.Items.IndexOf(item.EditValue.ToString());
                TimeSpans timeSpan = TimeSpans.All;
                switch (selectedIndex)
                {
                    case 1:
                        timeSpan = TimeSpans.Today;
                        break;
                    case 2:
                        timeSpan = TimeSpans.LastWeek;
                        break;
                    case 3:
                        timeSpan = TimeSpans.LastMonth;
                        break;
                }

                // Set the selected time span in the plug-in.
                plugin.CurrentTimeSpan = timeSpan;

                // Filter the current list to reflect the time span.
                plugin.Populate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Create a criteria filter string from a time span and a field.
        /// </summary>
        /// <param name="timeSpan"></param>
        public static string CreateFilterString(TimeSpans timeSpan, string fieldName)
        {
            // All means no date restriction, so an empty filter string is returned and nothing
            // else is built.
            if (timeSpan == TimeSpans.All)
            {
                return "";
            }
            // The result has the form "[field] Between(startTicks, endTicks)", comparing raw UTC
            // tick counts, so the field must hold ticks stored as a long.
            StringBuilder filterString = new StringBuilder();
            filterString.Append(string.Format("[{0}] Between(", fieldName));

            switch (timeSpan)
            {
                case TimeSpans.LastMonth:
                    // LastMonth is a fixed 30 days and LastWeek a fixed 7 days, both measured back
                    // from the current UTC time.
                    filterString.Append(DateTime.UtcNow.AddDays(-30).Ticks.ToString() + ", " + DateTime.UtcNow.Ticks.ToString() + ")");
                    break;
                case TimeSpans.LastWeek:
                    filterString.Append(DateTime.UtcNow.AddDays(-7).Ticks.ToString() + ", " + DateTime.UtcNow.Ticks.ToString() + ")");
                    break;
                case TimeSpans.Today:
                    // Today is a rolling 24 hours ending now, not the span since midnight; for
                    // example, at 10:00 UTC it covers from 10:00 UTC the day before.
                    filterString.Append(DateTime.UtcNow.AddDays(-1).Ticks.ToString() + ", " + DateTime.UtcNow.Ticks.ToString() + ")");
                    break;
            }

            // A TimeSpans value with no case here would return an unclosed "Between(" fragment.
            return filterString.ToString();
        }
    }
}
