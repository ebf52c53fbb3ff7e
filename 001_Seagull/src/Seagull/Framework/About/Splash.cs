using System.Drawing;
using System.Windows.Forms;

namespace Seagull.Framework.About
{
    /// <summary>
    /// The start-up window: the program's name and a line telling what is being loaded. One per
    /// process; Instance makes a new one after the last was closed.
    /// </summary>
    public class Splash : Form
    {
        static Splash s_instance;
        readonly Label m_progress;

        Splash()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 120);
            BackColor = Color.White;
            Label title = new Label { Text = Application.ProductName, Font = new Font(Font.FontFamily, 16, FontStyle.Bold), Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            m_progress = new Label { Dock = DockStyle.Bottom, Height = 28, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(8, 0, 0, 0) };
            Controls.Add(title);
            Controls.Add(m_progress);
        }

        public static Splash Instance
        {
            get
            {
                if (s_instance == null || s_instance.IsDisposed)
                    s_instance = new Splash();
                return s_instance;
            }
        }

        /// <summary>The loading step shown; set from any thread, it shows at once.</summary>
        public string LoadingProgressText
        {
            get { return m_progress.Text; }
            set
            {
                if (IsHandleCreated && InvokeRequired)
                {
                    BeginInvoke(new MethodInvoker(delegate { LoadingProgressText = value; }));
                    return;
                }
                m_progress.Text = value;
                if (Visible)
                    m_progress.Refresh();
            }
        }
    }
}
