// Stands in for DevExpress.XtraNavBar: a navigation bar of groups and item links, drawn on a Windows Forms control.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraNavBar
{
    public enum LinkSelectionModeType { None, OneInControl }

    /// <summary>
    /// Dragging and dropping links is never possible here, whereas DevExpress has further values of
    /// this enum that allow it.
    /// </summary>
    public enum NavBarDragDrop { None }

    public class NavBarLinkEventArgs : EventArgs
    {
        public NavBarLinkEventArgs(NavBarItemLink link) { Link = link; }
        public NavBarItemLink Link { get; }
    }

    public delegate void NavBarLinkEventHandler(object sender, NavBarLinkEventArgs e);

    public class OptionsNavPane
    {
        /// <summary>
        /// ExpandedWidth is only stored and the control's width never follows it, whereas
        /// DevExpress uses it as the navigation pane's width when expanded.
        /// </summary>
        public int ExpandedWidth { get; set; }
    }

    public class NavBarItem
    {
        string m_caption = "";

        public string Caption { get { return m_caption; } set { m_caption = value ?? ""; Changed(); } }
        /// <summary>
        /// LargeImageIndex and LargeImages are never drawn, and painting uses only SmallImageIndex
        /// with SmallImages, whereas DevExpress shows large images in views with large icons.
        /// </summary>
        public int LargeImageIndex { get; set; } = -1;
        public int SmallImageIndex { get; set; } = -1;
        public object Tag { get; set; }
        public event NavBarLinkEventHandler LinkClicked;

        internal NavBarGroup Group { get; set; }
        internal void RaiseLinkClicked(object sender, NavBarItemLink link) { LinkClicked?.Invoke(sender, new NavBarLinkEventArgs(link)); }
        void Changed() { Group?.Changed(); }
    }

    public class NavBarItemLink
    {
        public NavBarItemLink(NavBarItem item) { Item = item; }
        public NavBarItem Item { get; }
        public string Caption { get { return Item.Caption; } }
        public NavBarGroup Group { get { return Item.Group; } }
    }

    public class NavBarGroup
    {
        string m_caption;
        bool m_expanded;

        public NavBarGroup(string caption) { m_caption = caption; }

        public string Caption { get { return m_caption; } set { m_caption = value; Changed(); } }
        public bool Expanded { get { return m_expanded; } set { m_expanded = value; Changed(); } }
        public object Tag { get; set; }
        public List<NavBarItemLink> ItemLinks { get; } = new List<NavBarItemLink>();
        public NavBarControl NavBar { get; internal set; }

        /// <summary>Adds a new item to the group and returns its link.</summary>
        public NavBarItemLink AddItem()
        {
            NavBarItemLink link = new NavBarItemLink(new NavBarItem { Group = this });
            ItemLinks.Add(link);
            Changed();
            return link;
        }

        internal void Changed() { NavBar?.Invalidate(); }
    }

    public class NavBarGroupCollection : Collection<NavBarGroup>
    {
        readonly NavBarControl m_owner;
        public NavBarGroupCollection(NavBarControl owner) { m_owner = owner; }

        protected override void InsertItem(int index, NavBarGroup item)
        {
            base.InsertItem(index, item);
            item.NavBar = m_owner;
            m_owner.Invalidate();
        }

        protected override void RemoveItem(int index)
        {
            this[index].NavBar = null;
            base.RemoveItem(index);
            m_owner.Invalidate();
        }
    }

    /// <summary>Draws each group as a header (click: expand/collapse) and its item links below it (click: select and raise LinkClicked).</summary>
    public class NavBarControl : Control, ISupportInitialize
    {
        const int RowHeight = 22;
        readonly List<KeyValuePair<Rectangle, object>> m_hits = new List<KeyValuePair<Rectangle, object>>();

        public NavBarControl()
        {
            Groups = new NavBarGroupCollection(this);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            BackColor = SystemColors.Window;
        }

        protected override Size DefaultSize { get { return new Size(180, 300); } }
        public NavBarGroupCollection Groups { get; }
        public object LargeImages { get; set; }
        public object SmallImages { get; set; }
        public OptionsNavPane OptionsNavPane { get; } = new OptionsNavPane();
        public NavBarGroup ActiveGroup { get; set; }
        /// <summary>
        /// Setting SelectedLink or ActiveGroup from code does not repaint, and only ClickLink and
        /// group expansion invalidate, whereas the DevExpress control redraws the selection at
        /// once.
        /// </summary>
        public NavBarItemLink SelectedLink { get; set; }
        public LinkSelectionModeType LinkSelectionMode { get; set; }
        public object ContentButtonHint { get; set; }
        public NavBarDragDrop DragDropFlags { get; set; }
        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            m_hits.Clear();
            int y = 0;
            using (Font bold = new Font(Font, FontStyle.Bold))
                foreach (NavBarGroup group in Groups)
                {
                    Rectangle header = new Rectangle(0, y, Width, RowHeight);
                    e.Graphics.FillRectangle(SystemBrushes.Control, header);
                    TextRenderer.DrawText(e.Graphics, (group.Expanded ? "- " : "+ ") + group.Caption, bold, header, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                    m_hits.Add(new KeyValuePair<Rectangle, object>(header, group));
                    y += RowHeight;
                    if (!group.Expanded) continue;
                    foreach (NavBarItemLink link in group.ItemLinks)
                    {
                        Rectangle row = new Rectangle(0, y, Width, RowHeight);
                        if (link == SelectedLink) e.Graphics.FillRectangle(SystemBrushes.Highlight, row);
                        Image image = ImageCollection.Get(SmallImages, link.Item.SmallImageIndex);
                        if (image != null) e.Graphics.DrawImage(image, 4, y + 3, 16, 16);
                        TextRenderer.DrawText(e.Graphics, link.Caption, link == SelectedLink ? bold : Font, new Rectangle(24, y, Width - 24, RowHeight),
                            link == SelectedLink ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                        m_hits.Add(new KeyValuePair<Rectangle, object>(row, link));
                        y += RowHeight;
                    }
                }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            object hit = m_hits.Where(h => h.Key.Contains(e.Location)).Select(h => h.Value).FirstOrDefault();
            NavBarGroup group = hit as NavBarGroup;
            NavBarItemLink link = hit as NavBarItemLink;
            if (group != null)
            {
                group.Expanded = !group.Expanded;
                ActiveGroup = group;
            }
            else if (link != null) ClickLink(link);
        }

        /// <summary>Selects the link (as the selection mode allows) and raises its item's LinkClicked.</summary>
        public void ClickLink(NavBarItemLink link)
        {
            if (LinkSelectionMode != LinkSelectionModeType.None) SelectedLink = link;
            ActiveGroup = link.Group;
            Invalidate();
            link.Item.RaiseLinkClicked(this, link);
        }
    }
}
