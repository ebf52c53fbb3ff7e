/*
 * Hosts viewer plug-ins in one window. The constructor keeps the splash up while it builds the
 * plug-in collection, answers its connection queries from the configured string, loads the
 * plug-ins and their panes, and then builds the menu around the viewer. Grids are populated only
 * once the form is shown. On closing, the viewer is closed before each plug-in. Database errors
 * from the connection singleton go to the status label, and the handler is detached on dispose.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Seagull.BtSystem.Client;
using Seagull.DataViewer;
using XpoDbConnection = Seagull.DataViewer.DataAccess.XpoDbConnection;
using Seagull.Framework.About;

namespace DataViewerHost
{
    /// <summary>
    /// The example host's window: loads the viewer plug-ins of a folder (the splash naming each),
    /// shows them in a ViewerParentControl, hands them the System Database they ask for, and
    /// saves the viewer's state when it closes.
    /// </summary>
    public class HostForm : Form
    {
        /// <summary>
        /// Shows the message of the last database error reported through OnDatabaseError.
        /// </summary>
        private readonly Label m_status = new Label { Dock = DockStyle.Bottom, Height = 20 };

        public HostForm(string pluginFolder, string connectionString)
        {
            Splash.Instance.Show();
            Plugins = new ViewerPluginCollection { PluginDirectory = pluginFolder };
            // Each query builds a new connection object. It is attached before LoadPlugins, so a
            // query made while loading is already answered. Without a SystemDatabase setting the
            // answer is null.
            Plugins.OnQueryConnections += delegate { return connectionString == null ? null : new ServerStatelessConnection(connectionString); };
            Plugins.LoadPlugins();
            Viewer = new ViewerParentControl(Plugins.Plugins) { Dock = DockStyle.Fill };
            Viewer.LoadPanes(false);
            Splash.Instance.Close();

            MenuStrip menu = new MenuStrip();
            // Does nothing while no plug-in control is current.
            menu.Items.Add("Export", null, delegate { if (Viewer.CurrentPluginControl != null) Viewer.CurrentPluginControl.Plugin.ExportView(); });
            menu.Items.Add("Details", null, delegate { Viewer.SetDetailVisible(!Viewer.DetailVisible); });
            menu.Items.Add("Show all", null, delegate { Viewer.ShowAll(); });
            menu.Items.Add("Hide all", null, delegate { Viewer.HideAll(); });
            menu.Items.Add("English", null, delegate { GeneralPreferences.CurrentCulture = new CultureInfo("en-US"); });
            menu.Items.Add("Deutsch", null, delegate { GeneralPreferences.CurrentCulture = new CultureInfo("de-DE"); });
            // The fill control is added first. WinForms docks the last-added controls first, so
            // the menu and status label take their edges and the viewer fills what remains.
            Controls.Add(Viewer);
            Controls.Add(m_status);
            Controls.Add(menu);
            Text = Application.ProductName;
            Icon = GeneralPreferences.AppIcon;
            Size = new Size(1000, 650);
            // The singleton outlives the form, so Dispose removes this handler again.
            XpoDbConnection.Instance.ExceptionRaised += OnDatabaseError;
        }

        public ViewerPluginCollection Plugins { get; }
        public ViewerParentControl Viewer { get; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Runs here rather than in the constructor, so populating starts once the window is on
            // screen.
            Viewer.Populate();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The viewer is closed before every plug-in's Close, and the base call comes last.
            Viewer.Close();
            foreach (IViewerPlugin plugin in Plugins.Plugins)
                plugin.Close();
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            // Without this, the singleton would keep calling into a disposed form.
            XpoDbConnection.Instance.ExceptionRaised -= OnDatabaseError;
            base.Dispose(disposing);
        }

        private void OnDatabaseError(XpoDbConnection sender, Exception exc)
        {
            // reported from a worker thread
            BeginInvoke(new MethodInvoker(delegate { m_status.Text = exc.Message; }));
        }
    }

    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // Runs before the form is built, because the constructor reads AppIcon and the menu
            // sets CurrentCulture.
            GeneralPreferences.Initialize();
            Application.EnableVisualStyles();
            Application.Run(new HostForm(Application.StartupPath, ConfigurationManager.AppSettings["SystemDatabase"]));
        }
    }
}
