// Stands in for DevExpress.XtraTab: a tab control (Windows Forms TabControl) with page-changed events.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage { }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(TabPage prevPage, TabPage page) { PrevPage = prevPage; Page = page; }
        public TabPage PrevPage { get; }
        public TabPage Page { get; }
    }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class XtraTabControl : TabControl, ISupportInitialize
    {
        TabPage m_previous;

        public event TabPageChangedEventHandler SelectedPageChanged;

        public int SelectedTabPageIndex { get { return SelectedIndex; } set { SelectedIndex = value; } }
        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, whereas the DevExpress control uses them
        /// to hold back layout updates during initialisation.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            TabPage previous = m_previous;
            m_previous = SelectedTab;
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(previous, SelectedTab));
        }
    }
}
