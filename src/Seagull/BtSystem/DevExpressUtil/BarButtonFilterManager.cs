using System;
using System.Collections.Generic;
using DevExpress.XtraBars;
using Seagull.XpoDataAccess;

namespace Seagull.BtSystem.DevExpressUtil
{
    /// <summary>
    /// Toolbar buttons that each stand for a filter on the grid's data type (e.g. one per
    /// severity). A pressed button lets its rows show; the buttons' captions carry how many rows
    /// each would show under the other filters, and a button with none is disabled. Clicking a
    /// button toggles it and raises FilterChanged.
    /// </summary>
    public class BarButtonFilterManager
    {
        private class Entry
        {
            public BarButtonItem Button;
            public string Caption;
            public string Filter;
            public bool Pressed = true;

            public Entry(BarButtonItem button, string filter)
            {
                Button = button;
                Caption = button.Caption;
                Filter = filter;
            }
        }

        private readonly Type m_dataType;
        private readonly List<Entry> m_entries = new List<Entry>();

        public event EventHandler FilterChanged;

        public BarButtonFilterManager(Type dataType)
        {
            m_dataType = dataType;
            IsVisible = true;
        }

        /// <summary>Adds a pressed button whose rows meet the filter; its caption is its current caption.</summary>
        public void AddButton(BarButtonItem button, string filterString)
        {
            m_entries.Add(new Entry(button, filterString));
            button.Down = true;
            button.ItemClick += new ItemClickEventHandler(OnButtonClick);
        }

        private void OnButtonClick(object sender, ItemClickEventArgs e)
        {
            foreach (Entry entry in m_entries)
            {
                if (entry.Button == e.Item)
                {
                    entry.Pressed = !entry.Pressed;
                    entry.Button.Down = entry.Pressed;
                }
            }
            if (FilterChanged != null)
                FilterChanged(this, EventArgs.Empty);
        }

        /// <summary>Replaces a button's filter (e.g. after the connection changed).</summary>
        public void SetFilterString(BarButtonItem button, string filterString)
        {
            foreach (Entry entry in m_entries)
            {
                if (entry.Button == button)
                    entry.Filter = filterString;
            }
        }

        /// <summary>Gives a button a new caption (e.g. after a language change); the count it shows stays.</summary>
        public void SetCaption(BarButtonItem button, string caption)
        {
            foreach (Entry entry in m_entries)
            {
                if (entry.Button != button)
                    continue;
                button.Caption = caption + button.Caption.Substring(entry.Caption.Length);
                entry.Caption = caption;
            }
        }

        public bool IsVisible { get; private set; }

        public void SetButtonsVisible(bool visible)
        {
            IsVisible = visible;
            foreach (Entry entry in m_entries)
                entry.Button.Visibility = visible ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        /// <summary>
        /// The rows the pressed buttons let through: "" when all are pressed, their filters joined
        /// by Or (in parentheses) when some are, criteria no row meets when none is.
        /// </summary>
        public string FilterString
        {
            get
            {
                List<string> pressed = new List<string>();
                foreach (Entry entry in m_entries)
                {
                    if (entry.Pressed)
                        pressed.Add(entry.Filter);
                }
                if (pressed.Count == m_entries.Count)
                    return string.Empty;
                if (pressed.Count == 0)
                    return DxGridUtility.NoRowsCriteria;
                return pressed.Count == 1 ? pressed[0] : "(" + string.Join(" Or ", pressed.ToArray()) + ")";
            }
        }

        public void PressAllButtons()
        {
            foreach (Entry entry in m_entries)
                entry.Button.Down = entry.Pressed = true;
        }

        /// <summary>Presses exactly the buttons whose filter the column filter holds; all for an empty one.</summary>
        public void MakeButtonsMatchFilter(string columnFilter)
        {
            foreach (Entry entry in m_entries)
                entry.Button.Down = entry.Pressed = string.IsNullOrEmpty(columnFilter) || columnFilter.Contains(entry.Filter);
        }

        /// <summary>
        /// Counts, for each button, the rows that meet both the filter and the button's own
        /// filter, shows the count in its caption and disables a button with none. A count that
        /// can't be had (no connection) leaves the plain caption.
        /// </summary>
        public void UpdateCounts(string filter)
        {
            foreach (Entry entry in m_entries)
            {
                int count = XpoCollectionUtility.GetObjectCount(m_dataType, CreateCumulativeFilterString(filter, entry.Filter));
                entry.Button.Caption = count < 0 ? entry.Caption : entry.Caption + " (" + count + ")";
                entry.Button.Enabled = count != 0;
            }
        }

        /// <summary>
        /// Both filters at once: "(a) And (b)", or the one that isn't empty, or "" for none.
        /// The parentheses keep an Or inside either filter from binding across the And.
        /// </summary>
        public static string CreateCumulativeFilterString(string filter1, string filter2)
        {
            bool has1 = !string.IsNullOrEmpty(filter1), has2 = !string.IsNullOrEmpty(filter2);
            if (has1 && has2)
                return "(" + filter1 + ") And (" + filter2 + ")";
            return has1 ? filter1 : (has2 ? filter2 : string.Empty);
        }
    }
}
