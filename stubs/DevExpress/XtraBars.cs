// Stands in for DevExpress.XtraBars (bar items shown as ToolStrip items) and XtraBars.Docking (docked panels).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never }

    public class BarShortcut
    {
        public BarShortcut(Keys key) { Key = key; }
        public Keys Key { get; }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>A bar command; ToolItem is the ToolStrip item that shows it and follows its settings.</summary>
    public abstract class BarItem : Component
    {
        string m_caption = "";
        BarItemVisibility m_visibility;
        bool m_enabled = true;
        int m_imageIndex = -1;
        ToolStripItem m_tool;

        public string Caption { get { return m_caption; } set { m_caption = value ?? ""; Sync(); } }
        public BarItemVisibility Visibility { get { return m_visibility; } set { m_visibility = value; Sync(); } }
        public bool Enabled { get { return m_enabled; } set { m_enabled = value; Sync(); } }
        public int ImageIndex { get { return m_imageIndex; } set { m_imageIndex = value; Sync(); } }
        public SuperToolTip SuperTip { get; set; }
        /// <summary>
        /// ItemShortcut is only stored in this stub, so pressing the key never raises ItemClick,
        /// unlike DevExpress, where the bar manager runs the item when its shortcut is pressed.
        /// </summary>
        public BarShortcut ItemShortcut { get; set; }
        public event ItemClickEventHandler ItemClick;

        public ToolStripItem ToolItem
        {
            get
            {
                if (m_tool == null)
                {
                    m_tool = CreateToolItem();
                    m_tool.Click += (s, e) => PerformClick();
                    // The SuperTip shows only as plain tooltip text from its ToString in this
                    // stub, unlike DevExpress, which draws the super tooltip's formatted items in
                    // its own tooltip window.
                    m_tool.MouseEnter += (s, e) => { if (SuperTip != null) m_tool.ToolTipText = SuperTip.ToString(); };
                    Sync();
                }
                return m_tool;
            }
        }

        protected ToolStripItem ToolItemOrNull { get { return m_tool; } }

        public void PerformClick() { if (Enabled) ItemClick?.Invoke(this, new ItemClickEventArgs(this)); }

        protected virtual ToolStripItem CreateToolItem() { return new ToolStripButton(); }

        protected virtual void Sync()
        {
            if (m_tool == null) return;
            if (!(m_tool is ToolStripControlHost)) m_tool.Text = Caption;
            m_tool.Visible = Visibility != BarItemVisibility.Never;
            m_tool.Enabled = Enabled;
        }
    }

    public class BarButtonItem : BarItem
    {
        /// <summary>Whether the button shows pressed (a check button).</summary>
        public bool Down { get { return m_down; } set { m_down = value; Sync(); } }
        bool m_down;

        protected override void Sync()
        {
            base.Sync();
            ToolStripButton button = ToolItemOrNull as ToolStripButton;
            if (button != null) button.Checked = Down;
        }
    }

    public class BarStaticItem : BarItem
    {
        protected override ToolStripItem CreateToolItem() { return new ToolStripLabel(); }
    }

    /// <summary>A bar item holding an editor made from its Edit repository item; HiddenEditor is raised (sender: the editor) when the editor loses focus, as on Esc.</summary>
    public class BarEditItem : BarItem
    {
        object m_value;
        BaseEdit m_editor;

        public RepositoryItem Edit { get; set; }
        public event EventHandler EditValueChanged;
        public event ItemClickEventHandler HiddenEditor;

        public object EditValue
        {
            get { return m_value; }
            set
            {
                if (Equals(m_value, value)) return;
                m_value = value;
                if (m_editor != null && !Equals(m_editor.EditValue, value)) m_editor.EditValue = value;
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override ToolStripItem CreateToolItem()
        {
            m_editor = Edit.CreateEditor();
            m_editor.SetProperties(Edit);
            m_editor.MinimumSize = new System.Drawing.Size(150, m_editor.Height);
            if (m_value != null) m_editor.EditValue = m_value;
            m_editor.EditValueChanged += (s, e) => EditValue = m_editor.EditValue;
            m_editor.Leave += (s, e) => HiddenEditor?.Invoke(m_editor, new ItemClickEventArgs(this));
            ToolStripControlHost host = new ToolStripControlHost(m_editor);
            // Esc ends the editing (after the item's own handlers): the focus moves on from the bar to the next control beside it
            Edit.KeyDown += (s, e) => { if (s == m_editor && e.KeyCode == Keys.Escape) host.Owner?.Parent?.SelectNextControl(host.Owner, true, true, false, true); };
            return host;
        }
    }
}

namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }

    public class DockingOptions
    {
        public bool FloatOnDblClick { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
    }

    public class DockPanelOptions : DockingOptions
    {
        public bool AllowDockBottom { get; set; } = true;
        public bool AllowDockFill { get; set; } = true;
        public bool AllowDockTop { get; set; } = true;
        public bool AllowFloating { get; set; } = true;
        public bool ShowMaximizeButton { get; set; } = true;
    }

    public class DockPanelCollection : List<DockPanel> { }

    public class StringList : List<string> { }

    /// <summary>Keeps the docked panels of a form; the panels dock themselves as Windows Forms controls.</summary>
    public class DockManager : Component, ISupportInitialize
    {
        public DockManager(IContainer container) { if (container != null) container.Add(this); }

        public DockingOptions DockingOptions { get; } = new DockingOptions();
        public ContainerControl Form { get; set; }
        public DockPanelCollection RootPanels { get; } = new DockPanelCollection();
        public StringList TopZIndexControls { get; } = new StringList();
        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, and the manager never places or docks its
        /// RootPanels, unlike DevExpress; each DockPanel docks itself through its own Dock setting.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A panel docked to a side of its parent, with a splitter so that its width can be dragged.</summary>
    public class DockPanel : Panel
    {
        DockingStyle m_dock;
        Splitter m_splitter;

        public DockPanel() { BorderStyle = BorderStyle.FixedSingle; }

        /// <summary>
        /// These options are only stored in this stub and no panel reads them, so turning off
        /// docking sides, floating or buttons has no effect, unlike DevExpress, which applies them.
        /// </summary>
        public DockPanelOptions Options { get; } = new DockPanelOptions();
        public Guid ID { get; set; }

        public new DockingStyle Dock
        {
            get { return m_dock; }
            set
            {
                m_dock = value;
                // Float gives DockStyle.None here, leaving an undocked panel inside its parent,
                // unlike DevExpress, where a floating panel moves into a separate floating window.
                base.Dock = value == DockingStyle.Left ? DockStyle.Left : value == DockingStyle.Right ? DockStyle.Right : value == DockingStyle.Top ? DockStyle.Top
                    : value == DockingStyle.Bottom ? DockStyle.Bottom : value == DockingStyle.Fill ? DockStyle.Fill : DockStyle.None;
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (m_splitter == null && Parent != null && (base.Dock == DockStyle.Left || base.Dock == DockStyle.Right))
            {
                m_splitter = new Splitter { Dock = base.Dock };
                Parent.Controls.Add(m_splitter);
                int index = Parent.Controls.GetChildIndex(this, false);
                if (index >= 0) Parent.Controls.SetChildIndex(m_splitter, index);
            }
        }
    }

    public class ControlContainer : Panel
    {
        public ControlContainer() { Dock = DockStyle.Fill; }
    }
}
