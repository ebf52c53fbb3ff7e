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
        private static Splash m_instance;
        private readonly Label m_progress;

        private delegate void DelegateSetText(string text);

        private Splash()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 120);
            BackColor = Color.White;
            Label title = new Label();
            title.Text = Application.ProductName;
            title.Font = new Font(Font.FontFamily, 16, FontStyle.Bold);
            title.Dock = DockStyle.Fill;
            title.TextAlign = ContentAlignment.MiddleCenter;
            m_progress = new Label();
            m_progress.Dock = DockStyle.Bottom;
            m_progress.Height = 28;
            m_progress.TextAlign = ContentAlignment.MiddleLeft;
            m_progress.Padding = new Padding(8, 0, 0, 0);
            Controls.Add(title);
            Controls.Add(m_progress);
        }

        public static Splash Instance
        {
            get
            {
                if (m_instance == null || m_instance.IsDisposed)
                    m_instance = new Splash();
                return m_instance;
            }
        }

        /// <summary>The loading step shown; set from any thread, it shows at once.</summary>
        public string LoadingProgressText
        {
            get { return m_progress.Text; }
            set
            {
                if (IsHandleCreated && InvokeRequired)
                    BeginInvoke(new DelegateSetText(SetLoadingProgressText), value);
                else
                    SetLoadingProgressText(value);
            }
        }

        private void SetLoadingProgressText(string text)
        {
            m_progress.Text = text;
            if (Visible)
                m_progress.Refresh();
        }
    }
}
