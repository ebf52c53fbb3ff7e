// Stands in for DevExpress.XtraLayout: a layout control that stacks its items (caption, control) in collapsible groups.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout
{
    public abstract class BaseLayoutItem : Component
    {
        LayoutVisibility m_visibility;
        string m_text = "";

        public string Text { get { return m_text; } set { m_text = value ?? ""; Owner?.PerformLayout(); } }
        public LayoutVisibility Visibility { get { return m_visibility; } set { m_visibility = value; Owner?.PerformLayout(); } }
        /// <summary>
        /// Unlike Text and Visibility, changing TextVisible does not call PerformLayout, so it
        /// takes effect only at the next layout pass, whereas the DevExpress item updates at once.
        /// </summary>
        public bool TextVisible { get; set; } = true;
        public LayoutControlGroup Parent { get; internal set; }
        internal virtual LayoutControl Owner { get { return Parent?.Owner; } }
        internal bool Shown { get { return m_visibility == LayoutVisibility.Always; } }
    }

    /// <summary>One row of a layout: its caption and control, TextToControlDistance pixels apart.</summary>
    public class LayoutControlItem : BaseLayoutItem
    {
        int m_distance = 5;
        Control m_control;

        public Control Control { get { return m_control; } set { m_control = value; Owner?.PerformLayout(); } }
        public int TextToControlDistance { get { return m_distance; } set { m_distance = value; Owner?.PerformLayout(); } }
    }

    public class LayoutItemCollection : Collection<BaseLayoutItem>
    {
        readonly LayoutControlGroup m_group;
        public LayoutItemCollection(LayoutControlGroup group) { m_group = group; }

        public void AddRange(BaseLayoutItem[] items) { foreach (BaseLayoutItem item in items) Add(item); }

        protected override void InsertItem(int index, BaseLayoutItem item)
        {
            item.Parent = m_group;
            base.InsertItem(index, item);
            m_group.Owner?.PerformLayout();
        }
    }

    /// <summary>A group of items with a header that expands or collapses it.</summary>
    public class LayoutControlGroup : BaseLayoutItem
    {
        bool m_expanded = true;

        public LayoutControlGroup() { Items = new LayoutItemCollection(this); }

        public LayoutItemCollection Items { get; }
        internal LayoutControl Root { get; set; }
        internal override LayoutControl Owner { get { return Root ?? base.Owner; } }

        public bool Expanded
        {
            get { return m_expanded; }
            set
            {
                if (m_expanded == value) return;
                m_expanded = value;
                Owner?.OnGroupExpandChanged(this);
            }
        }

        public LayoutControlItem AddItem(string text, Control control)
        {
            LayoutControlItem item = new LayoutControlItem { Text = text, Control = control };
            Items.Add(item);
            return item;
        }
    }

    /// <summary>Places the items of its Root group one under the other (an item without a caption beside the captioned one before it); groups other than Root get a clickable header.</summary>
    public class LayoutControl : Panel, ISupportInitialize
    {
        const int Gap = 4;
        readonly List<KeyValuePair<Rectangle, BaseLayoutItem>> m_texts = new List<KeyValuePair<Rectangle, BaseLayoutItem>>();
        LayoutControlGroup m_root;
        bool m_arranging;

        public LayoutControl() { Root = new LayoutControlGroup(); SetStyle(ControlStyles.ResizeRedraw, true); }

        public LayoutControlGroup Root
        {
            get { return m_root; }
            set { if (m_root != null) m_root.Root = null; m_root = value; value.Root = this; PerformLayout(); }
        }

        public event LayoutGroupEventHandler GroupExpandChanged;
        public void BeginInit() { }
        public void EndInit() { }

        internal void OnGroupExpandChanged(LayoutControlGroup group)
        {
            PerformLayout();
            GroupExpandChanged?.Invoke(this, new LayoutGroupEventArgs(group));
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (m_arranging || m_root == null) return;
            m_arranging = true;
            try
            {
                m_texts.Clear();
                int y = Gap;
                // Positions and sizes come only from item order and caption width here, whereas
                // the DevExpress layout control places each item by its own location and size in
                // its layout, so a form can look different.
                Arrange(m_root, Gap, ref y, true);
                Invalidate();
            }
            finally { m_arranging = false; }
        }

        void Arrange(LayoutControlGroup group, int x, ref int y, bool show)
        {
            if (group != m_root && group.Shown && show)
            {
                m_texts.Add(new KeyValuePair<Rectangle, BaseLayoutItem>(new Rectangle(x, y, Width - x - Gap, 20), group));
                y += 20 + Gap;
            }
            show = show && group.Shown && group.Expanded;
            Control captioned = null;
            foreach (BaseLayoutItem item in group.Items)
            {
                LayoutControlGroup inner = item as LayoutControlGroup;
                LayoutControlItem row = item as LayoutControlItem;
                Control before = captioned;
                captioned = null;
                if (inner != null) { Arrange(inner, x + (group == m_root ? 0 : 8), ref y, show); continue; }
                if (row == null || row.Control == null) continue;
                if (row.Control.Parent != this) Controls.Add(row.Control);
                row.Control.Visible = show && row.Shown;
                if (!row.Control.Visible) continue;
                int textWidth = row.TextVisible && row.Text.Length > 0 ? TextRenderer.MeasureText(row.Text, Font).Width : 0;
                if (textWidth == 0 && before != null)
                {
                    // an item without a caption right after a captioned one shares its row (a date and its time)
                    before.Width = (before.Width - Gap) / 2;
                    row.Control.SetBounds(before.Right + Gap, before.Top, before.Width, row.Control.Height);
                    y = Math.Max(y, before.Top + row.Control.Height + Gap);
                    continue;
                }
                if (textWidth > 0) m_texts.Add(new KeyValuePair<Rectangle, BaseLayoutItem>(new Rectangle(x, y, textWidth, row.Control.Height), row));
                int left = x + textWidth + (textWidth > 0 ? row.TextToControlDistance : 0);
                row.Control.SetBounds(left, y, Math.Max(20, Width - left - Gap), row.Control.Height);
                y += row.Control.Height + Gap;
                if (textWidth > 0) captioned = row.Control;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (KeyValuePair<Rectangle, BaseLayoutItem> t in m_texts)
            {
                LayoutControlGroup group = t.Value as LayoutControlGroup;
                if (group != null) e.Graphics.FillRectangle(SystemBrushes.Control, t.Key);
                TextRenderer.DrawText(e.Graphics, group != null ? (group.Expanded ? "- " : "+ ") + group.Text : t.Value.Text, Font, t.Key, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            LayoutControlGroup group = m_texts.Where(t => t.Key.Contains(e.Location)).Select(t => t.Value).OfType<LayoutControlGroup>().FirstOrDefault();
            if (group != null) group.Expanded = !group.Expanded;
        }
    }
}

namespace DevExpress.XtraLayout.Utils
{
    /// <summary>
    /// Only two values exist in this stub, whereas DevExpress also has OnlyInCustomization and
    /// OnlyInRuntime.
    /// </summary>
    public enum LayoutVisibility { Always, Never }

    public class LayoutGroupEventArgs : EventArgs
    {
        public LayoutGroupEventArgs(LayoutControlGroup group) { Group = group; }
        public LayoutControlGroup Group { get; }
    }

    public delegate void LayoutGroupEventHandler(object sender, LayoutGroupEventArgs e);
}
