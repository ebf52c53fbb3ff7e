/*
 * Draws the message images in code and caches each one on first read. Both properties use Draw,
 * which paints a 16x16 antialiased bitmap: either a filled triangle with a black mark or a filled
 * disc with a white cross.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Seagull.BtSystem.UI.Properties
{
    /// <summary>The shared message images, drawn once as 16x16 bitmaps.</summary>
    public static class Resources
    {
        /// <summary>
        /// Null until the matching property is first read.
        /// </summary>
        private static Bitmap m_error, m_warning;

        /// <summary>A red disc with a white cross.</summary>
        public static Bitmap error { get { return m_error ?? (m_error = Draw(Color.Firebrick, false)); } }

        /// <summary>A yellow triangle with an exclamation mark.</summary>
        public static Bitmap Warning { get { return m_warning ?? (m_warning = Draw(Color.Gold, true)); } }

        private static Bitmap Draw(Color color, bool triangle)
        {
            Bitmap bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Brush fill = new SolidBrush(color))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                if (triangle)
                {
                    // Apex at the top centre, base along the bottom row.
                    g.FillPolygon(fill, new Point[] { new Point(8, 0), new Point(15, 15), new Point(0, 15) });
                    // The bar covers x 7–8, y 5–10, and the dot below covers y 12–13.
                    g.FillRectangle(Brushes.Black, 7, 5, 2, 6);
                    g.FillRectangle(Brushes.Black, 7, 12, 2, 2);
                }
                else
                {
                    g.FillEllipse(fill, 0, 0, 15, 15);
                    using (Pen pen = new Pen(Color.White, 2))
                    {
                        // The two diagonals, (4,4)–(11,11) and (11,4)–(4,11), form the cross.
                        g.DrawLine(pen, 4, 4, 11, 11);
                        g.DrawLine(pen, 11, 4, 4, 11);
                    }
                }
            }
            // The graphics and brush are disposed and the bitmap is returned for caching.
            return bmp;
        }
    }
}
