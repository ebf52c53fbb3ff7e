// Stands in for DevExpress.XtraPrinting: a printing system whose link prints a grid's rows with page header and footer, shown in a print preview.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;

namespace DevExpress.XtraPrinting
{
    public enum BrickAlignment { None, Near, Center, Far }

    /// <summary>A page header or footer: up to three texts (left, centre, right) in a font, placed vertically by LineAlignment.</summary>
    public class PageArea
    {
        public Font Font { get; set; } = new Font("Tahoma", 8);
        public List<string> Content { get; } = new List<string>();
        public BrickAlignment LineAlignment { get; set; }
    }

    public class PageHeaderFooter
    {
        public PageArea Header { get; } = new PageArea();
        public PageArea Footer { get; } = new PageArea();
    }

    /// <summary>The created document: its name and its table (the first row holds the captions).</summary>
    public class Document
    {
        public string Name { get; set; } = "Document";
        public List<string[]> Table { get; internal set; } = new List<string[]>();
        public PageHeaderFooter PageHeaderFooter { get; internal set; }
    }

    public class PrintPreviewExportOptions
    {
        /// <summary>
        /// DefaultDirectory is only stored, since this preview has no export commands, whereas the
        /// DevExpress preview uses it as the starting folder for exported files.
        /// </summary>
        public string DefaultDirectory { get; set; }
    }

    public class ExportOptions
    {
        public PrintPreviewExportOptions PrintPreview { get; } = new PrintPreviewExportOptions();
    }

    public class LinkCollection : Collection<LinkBase>
    {
        readonly PrintingSystem m_owner;
        public LinkCollection(PrintingSystem owner) { m_owner = owner; }
        protected override void InsertItem(int index, LinkBase item) { item.PrintingSystem = m_owner; base.InsertItem(index, item); }
    }

    public class PrintingSystem : Component
    {
        public PrintingSystem() { Links = new LinkCollection(this); }

        public LinkCollection Links { get; }
        public ExportOptions ExportOptions { get; } = new ExportOptions();
        public Document Document { get; internal set; } = new Document();

        public void ClearContent() { Document = new Document(); }
    }

    /// <summary>Makes a document for its printing system and shows it in a preview window.</summary>
    public abstract class LinkBase : Component
    {
        public PrintingSystem PrintingSystem { get; set; }
        public PageHeaderFooter PageHeaderFooter { get; set; }

        public void ClearDocument() { if (PrintingSystem != null) PrintingSystem.Document.Table = new List<string[]>(); }

        public void CreateDocument()
        {
            if (PrintingSystem == null) PrintingSystem = new PrintingSystem();
            PrintingSystem.Document.Table = CreateTable();
            PrintingSystem.Document.PageHeaderFooter = PageHeaderFooter ?? new PageHeaderFooter();
        }

        protected abstract List<string[]> CreateTable();

        /// <summary>Shows the document's pages (drawn on page-sized images) in a modal preview window.</summary>
        public void ShowPreviewDialog(IWin32Window owner)
        {
            Document doc = PrintingSystem.Document;
            using (Form preview = new Form { Text = doc.Name, Width = 900, Height = 700, StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false })
            {
                FlowLayoutPanel pages = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, BackColor = Color.Gray };
                preview.Controls.Add(pages);
                Rectangle page = new Rectangle(0, 0, 850, 1100), margins = new Rectangle(60, 80, 730, 940);
                // At most 500 pages are drawn, and the window offers no print or export buttons,
                // unlike the DevExpress preview window.
                for (int next = 1, count = 0; count < 500; count++)
                {
                    Bitmap image = new Bitmap(page.Width, page.Height);
                    PrintPageEventArgs e;
                    using (Graphics g = Graphics.FromImage(image))
                    {
                        g.Clear(Color.White);
                        e = new PrintPageEventArgs(g, margins, page, null);
                        next = PrintPage(doc, e, next);
                    }
                    pages.Controls.Add(new PictureBox { Image = image, SizeMode = PictureBoxSizeMode.AutoSize, Margin = new Padding(10) });
                    if (!e.HasMorePages) break;
                }
                preview.FormClosed += (s, e) => { foreach (PictureBox p in pages.Controls) p.Image.Dispose(); };
                preview.ShowDialog(owner);
            }
        }

        /// <summary>Draws the header, the captions and the rows from index first that fit, and the footer; returns the next row.</summary>
        static int PrintPage(Document doc, PrintPageEventArgs e, int first)
        {
            Rectangle m = e.MarginBounds;
            Graphics g = e.Graphics;
            PageHeaderFooter hf = doc.PageHeaderFooter ?? new PageHeaderFooter();
            int headerHeight = DrawArea(g, hf.Header, new Rectangle(m.Left, e.PageBounds.Top + 10, m.Width, m.Top - e.PageBounds.Top - 10));
            DrawArea(g, hf.Footer, new Rectangle(m.Left, m.Bottom, m.Width, e.PageBounds.Bottom - m.Bottom - 10));
            if (doc.Table.Count == 0) return 0;
            using (Font font = new Font("Tahoma", 8))
            using (Font bold = new Font(font, FontStyle.Bold))
            {
                int columns = doc.Table[0].Length;
                float[] weights = Enumerable.Range(0, columns).Select(c => (float)Math.Min(40, Math.Max(4, doc.Table.Max(r => (r[c] ?? "").Length)))).ToArray();
                float total = Math.Max(1, weights.Sum());
                int rowHeight = font.Height + 4, y = m.Top + Math.Max(0, headerHeight - (m.Top - e.PageBounds.Top));
                int row = first;
                DrawRow(g, doc.Table[0], bold, weights, total, m.Left, y, m.Width, rowHeight);
                g.DrawLine(Pens.Black, m.Left, y + rowHeight, m.Right, y + rowHeight);
                for (y += rowHeight + 2; row < doc.Table.Count && y + rowHeight <= m.Bottom; row++, y += rowHeight)
                    DrawRow(g, doc.Table[row], font, weights, total, m.Left, y, m.Width, rowHeight);
                e.HasMorePages = row < doc.Table.Count;
                return row;
            }
        }

        static void DrawRow(Graphics g, string[] cells, Font font, float[] weights, float total, int left, int y, int width, int height)
        {
            float x = left;
            for (int c = 0; c < cells.Length; c++)
            {
                float w = width * weights[c] / total;
                TextRenderer.DrawText(g, cells[c] ?? "", font, new Rectangle((int)x, y, (int)w - 2, height), Color.Black, TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
                x += w;
            }
        }

        static int DrawArea(Graphics g, PageArea area, Rectangle bounds)
        {
            TextFormatFlags vertical = area.LineAlignment == BrickAlignment.Far ? TextFormatFlags.Bottom : area.LineAlignment == BrickAlignment.Center ? TextFormatFlags.VerticalCenter : TextFormatFlags.Top;
            TextFormatFlags[] slots = { TextFormatFlags.Left, TextFormatFlags.HorizontalCenter, TextFormatFlags.Right };
            for (int i = 0; i < area.Content.Count && i < 3; i++)
                TextRenderer.DrawText(g, area.Content[i], area.Font, bounds, Color.Black, slots[i] | vertical | TextFormatFlags.SingleLine);
            return area.Content.Count == 0 ? 0 : area.Font.Height;
        }
    }

    /// <summary>A link that prints a component: a GridControl's shown columns and rows.</summary>
    public class PrintableComponentLink : LinkBase
    {
        public object Component { get; set; }

        protected override List<string[]> CreateTable()
        {
            GridControl grid = Component as GridControl;
            // Only a GridControl is printed here, and any other component gives an empty document,
            // while the DevExpress link prints any component implementing IPrintable.
            if (grid == null) return new List<string[]>();
            return grid.MainView.Document ?? (grid.MainView.Document = grid.ShownTable());
        }
    }
}
