using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;

namespace Seagull.BtSystem.DevExpressUtil
{
    /// <summary>The program's grid control.</summary>
    public class SGridControl : GridControl
    {
    }

    /// <summary>
    /// The program's grid view: grouping can be switched on and off, and new groups open
    /// expanded while AutoExpandGroups (a preference for all views) is on.
    /// </summary>
    public class SGridView : GridView
    {
        private static bool m_autoExpandGroups = true;

        public SGridView()
        {
            EndGrouping += new EventHandler(OnEndGrouping);
        }

        public static bool AutoExpandGroups
        {
            get { return m_autoExpandGroups; }
            set { m_autoExpandGroups = value; }
        }

        private void OnEndGrouping(object sender, EventArgs e)
        {
            if (m_autoExpandGroups)
                ExpandAllGroups();
        }

        /// <summary>Whether the user may group rows by columns (the group panel shows).</summary>
        public bool GroupEnabled
        {
            get { return OptionsCustomization.AllowGroup; }
            set { OptionsCustomization.AllowGroup = value; OptionsView.ShowGroupPanel = value; }
        }
    }

    /// <summary>
    /// The program's filter editor. While ConnectedToSource, a new filter text is applied to the
    /// source view at once; ApplyFilter applies it in any case.
    /// </summary>
    public class SFilterControl : FilterControl
    {
        public SFilterControl()
        {
            FilterChanged += new EventHandler(OnFilterChanged);
        }

        public bool ConnectedToSource { get; set; }

        private void OnFilterChanged(object sender, EventArgs e)
        {
            if (ConnectedToSource)
            {
                try { ApplyFilter(); }
                catch { }
            }
        }
    }

    /// <summary>A tab control whose own handling of dialog keys (Ctrl+Tab ...) can be switched off.</summary>
    public class SXtraTabControl : XtraTabControl
    {
        private bool m_dialogKeyProcessingEnabled = true;

        public bool DialogKeyProcessingEnabled
        {
            get { return m_dialogKeyProcessingEnabled; }
            set { m_dialogKeyProcessingEnabled = value; }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            return m_dialogKeyProcessingEnabled && base.ProcessDialogKey(keyData);
        }
    }

    /// <summary>The combo editor that the program's repository items create; it forwards its changes.</summary>
    public class SComboBoxEdit : ComboBoxEdit
    {
        /// <summary>The text or selection changed.</summary>
        public event EventHandler OnEditValueChanged;
        /// <summary>The user picked an item from the list.</summary>
        public event EventHandler OnSelectedValueChanged;

        public SComboBoxEdit()
        {
            EditValueChanged += new EventHandler(ForwardEditValueChanged);
            SelectedValueChanged += new EventHandler(ForwardSelectedValueChanged);
        }

        private void ForwardEditValueChanged(object sender, EventArgs e)
        {
            if (OnEditValueChanged != null)
                OnEditValueChanged(this, e);
        }

        private void ForwardSelectedValueChanged(object sender, EventArgs e)
        {
            if (OnSelectedValueChanged != null)
                OnSelectedValueChanged(this, e);
        }
    }

    public static class DockPanelHelper
    {
        /// <summary>Limits how wide the user can make the panel.</summary>
        public static void SetMaxWidth(DockPanel panel, int maxWidth)
        {
            panel.MaximumSize = new Size(maxWidth, 0);
        }
    }

    /// <summary>The grid texts of the program (installed as GridLocalizer.Active).</summary>
    public class SGridLocalizer : GridLocalizer
    {
    }

    /// <summary>The editor texts of the program (installed as Localizer.Active).</summary>
    public class SLocalizer : DevExpress.XtraEditors.Controls.Localizer
    {
    }
}
