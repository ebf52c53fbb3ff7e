/*
 * Hosts a set of viewer plugins in one control. Each plugin gets a PluginControl on its own tab
 * page, and its optional NavGroup is added to the docked navigation bar on the left.
 * m_pluginControls is kept in the same order as the tab pages, so the selected tab index picks the
 * current PluginControl, which receives the forwarded preview, detail and pane commands. Selecting
 * a tab, whether by the user or through a plugin's GetFocus request, raises ViewChanged. The
 * selected tab is kept under the current user's registry key. On each language change the
 * resources are reapplied and the nav panel is resized to fit its longest caption.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Seagull.BtSystem.UI;
using Seagull.BtSystem.Support;
using Microsoft.Win32;
using System.Globalization;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors;
using Seagull.BtSystem.DevExpressUtil;
using Seagull.BtSystem.BtStringResources;
using DevExpress.XtraNavBar;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraTab;

namespace Seagull.DataViewer
{
    public partial class ViewerParentControl : XtraUserControl, ILocalizable
    {
        /// <summary>
        /// Pixels added to the widest measured nav caption to get the panel width, with a further
        /// margin for the panel's maximum width. A 120-pixel caption gives a width of 180 and a
        /// maximum of 260.
        /// </summary>
        private const int NavBarWidthBuffer = 60;
        private const int NavBarMaxWidthBuffer = 80;

        /// <summary>
        /// Index i matches tab page i, because InitializePlugins adds each control and its page
        /// together; CurrentPluginControl and plugin_OnGetFocus depend on this.
        /// </summary>
        private List<PluginControl> m_pluginControls = new List<PluginControl>();

        #region Events

        public event DelegateUpdate ViewChanged;

        /// <summary>
        /// Returns null when no tab is selected (index -1). The forwarding members below catch the
        /// resulting exception and then do nothing or return false.
        /// </summary>
        public PluginControl CurrentPluginControl
        {
            get
            {
                if (m_tabs.SelectedTabPageIndex < 0)
                {
                    return null;
                }
                return m_pluginControls[m_tabs.SelectedTabPageIndex];
            }
        }

        public DockPanel NavPanel
        {
            get { return m_navPanel; }
        }

        public DockManager DockManager
        {
            get { return m_dockManager; }
        }

        public NavBarControl NavBar
        {
            get { return navBarControl1; }
        }

        #endregion

        private void CallViewChanged()
        {
            if (ViewChanged != null)
            {
                ViewChanged();
            }
        }

        /// <summary>
        /// Finds the plugin by reference comparison and selects its tab. Setting the index raises
        /// SelectedPageChanged, which raises ViewChanged. Returns false when the plugin is not
        /// hosted here.
        /// </summary>
        private bool plugin_OnGetFocus(IViewerPlugin plugin)
        {
            for (int i = 0; i < m_pluginControls.Count; i++)
            {
                if (m_pluginControls[i].Plugin == plugin)
                {
                    m_tabs.SelectedTabPageIndex = i;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Refreshes the new current control's panel names before raising ViewChanged, so listeners
        /// see the updated names. Exceptions, including the one when no tab is selected, are
        /// ignored.
        /// </summary>
        private void m_tabs_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            try
            {
                CurrentPluginControl.UpdatePanelNames();
                CallViewChanged();
            }
            catch { }
        }

        public ViewerParentControl(IViewerPlugin[] plugins)
        {
            InitializeComponent();
            // Each image's index in m_navBarImages follows the order of these calls, after any
            // images loaded from the resource stream, so inserting or reordering a call shifts the
            // indexes of every image after it.
            m_navBarImages.AddImage(Properties.Resources.Zoom);
            m_navBarImages.AddImage(BtSystem.UI.Properties.Resources.error);
            m_navBarImages.AddImage(Properties.Resources.Print);
            m_navBarImages.AddImage(BtSystem.UI.Properties.Resources.Warning);
            m_navBarImages.AddImage(Properties.Resources.Information);
            m_navBarImages.AddImage(Properties.Resources.Messages);
            m_navBarImages.AddImage(Properties.Resources.MessagesByApp);
            m_navBarImages.AddImage(Properties.Resources.PrintComplete);
            m_navBarImages.AddImage(Properties.Resources.computer);
            m_navBarImages.AddImage(Properties.Resources.PrintGroup);
            m_navBarImages.AddImage(Properties.Resources.PrintCancel);
            m_navBarImages.AddImage(Properties.Resources.PrintSpooled);
            m_navBarImages.AddImage(Properties.Resources.ThisComputer);
            m_navBarImages.AddImage(Properties.Resources.BTFormatDoc);
            m_navBarImages.AddImage(Properties.Resources.PrintError);
            m_navBarImages.AddImage(Properties.Resources.BTLogo);
            m_navBarImages.AddImage(Properties.Resources.User);
            m_navBarImages.AddImage(Properties.Resources.Inventory.ToBitmap());
            this.m_tabs.DialogKeyProcessingEnabled = false;
            // Language changes can come from any thread; Localize marshals them to the UI thread.
            // Dispose ends the subscription.
            GeneralPreferences.LanguageChanging += new DelegateCulture(Localize);
            // Plugins must be added before LoadState, which selects a saved tab index. They must
            // also come before NonResourceManagerLocalize, which measures the nav items from the
            // plugins' groups.
            InitializePlugins(plugins);
            LoadState();
            NonResourceManagerLocalize();
        }

        #region Initialize

        /// <summary>
        /// Appends one tab and one PluginControl per plugin, in array order, and subscribes to the
        /// plugin's GetFocus and the control's OnPanesChanged. It does not clear tabs added by an
        /// earlier call.
        /// </summary>
        public void InitializePlugins(IViewerPlugin[] plugins)
        {
            PerformLayout();
            foreach (IViewerPlugin plugin in plugins)
            {
                plugin.GetFocus += plugin_OnGetFocus;
                PluginControl pc = new PluginControl(plugin);
                pc.OnPanesChanged += CallViewChanged;
                m_pluginControls.Add(pc);
                pc.PerformLayout();
                XtraTabPage page = new XtraTabPage();
                page.Text = plugin.Name;
                page.Controls.Add(pc);
                m_tabs.TabPages.Add(page);

                // set up the nav bar for this tab
                if (plugin.NavGroup != null)
                {
                    // The group joins the NavBar before InitializeGroup runs, so the plugin sets
                    // it up while it is already part of the control.
                    NavBar.Groups.Add(plugin.NavGroup);
                    plugin.InitializeGroup();
                }
            }
        }

        #endregion

        #region State
        public void Close()
        {
            SaveState();
        }

        public void LoadState()
        {
            // OpenSubKey returns null when the key does not exist, and GetValue returns null when
            // CurrentTab is missing. Either makes the cast below throw, which is caught and leaves
            // the current selection unchanged.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(Viewer.RegistryPath);
            try
            {
                m_tabs.SelectedTabPageIndex = (int)key.GetValue("CurrentTab");
                key.Close();
            }
            catch
            {
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }
        }

        /// <summary>
        /// Each plugin control loads its own pane layout; fromDefault is passed through unchanged.
        /// </summary>
        public void LoadPanes(bool fromDefault)
        {
            foreach (PluginControl pc in m_pluginControls)
            {
                pc.LoadState(fromDefault);
            }
        }

        public void SaveState()
        {
            // CreateSubKey opens the key or creates it; the index written is -1 when no tab is
            // selected.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(Viewer.RegistryPath);
            try
            {
                key.SetValue("CurrentTab", m_tabs.SelectedTabPageIndex);
            }
            catch
            {
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }
            }

            // Each plugin control saves its own state even when the registry write above failed.
            foreach (PluginControl pc in m_pluginControls)
            {
                pc.SaveState();
            }
        }
        #endregion


        #region Popups
        public void Populate()
        {
            try
            {
                CurrentPluginControl.Populate();
            }
            catch { }
        }

        public bool PreviewEnabled
        {
            get
            {
                try
                {
                    return CurrentPluginControl.PreviewEnabled;
                }
                catch { }
                return false;
            }
        }

        public bool PreviewVisible
        {
            get
            {
                try
                {
                    return CurrentPluginControl.PreviewVisible;
                }
                catch { }
                return false;
            }
        }

        public bool DetailEnabled
        {
            get
            {
                try
                {
                    return CurrentPluginControl.DetailEnabled;
                }
                catch { }
                return false;
            }
        }

        public bool DetailVisible
        {
            get
            {
                try
                {
                    return CurrentPluginControl.DetailVisible;
                }
                catch { }
                return false;
            }
        }

        public void SetPreviewVisible(bool visible)
        {
            try
            {
                CurrentPluginControl.SetPreviewVisible(visible);
            }
            catch { }
        }

        public void SetDetailVisible(bool visible)
        {
            try
            {
                CurrentPluginControl.SetDetailVisible(visible);
            }
            catch { }
        }

        public void ShowAll()
        {
            try
            {
                CurrentPluginControl.ShowAll();
            }
            catch { }
        }

        public void ShowAllWithAutoHide()
        {
            try
            {
                CurrentPluginControl.ShowAllWithAutoHide();
            }
            catch { }
        }

        public void HideAll()
        {
            try
            {
                CurrentPluginControl.HideAll();
            }
            catch { }
        }

        /// <summary>
        /// Applied to every plugin control, not only the current one.
        /// </summary>
        public void RestoreLayout(float widthChange, float heightChange)
        {
            foreach (PluginControl pc in m_pluginControls)
            {
                pc.RestoreLayout(widthChange, heightChange);
            }
        }

        #endregion

        #region ILocalizable Members

        public void Localize(CultureInfo culture)
        {
            try
            {
                if (!InvokeRequired)
                {
                    LocalizeInvoked(culture);
                }
                else
                {
                    // Invoke runs LocalizeInvoked on the UI thread and blocks the caller until it
                    // finishes. Any exception from it, for example when no window handle exists
                    // yet, is ignored.
                    this.Invoke(new DelegateCulture(LocalizeInvoked), culture);
                }
            }
            catch { }
        }

        /// <summary>
        /// Resources are reapplied first, so the nav width is measured from the translated
        /// captions.
        /// </summary>
        public void LocalizeInvoked(CultureInfo culture)
        {
            UiHelper.Localize(this, typeof(ViewerParentControl), culture, false);
            NonResourceManagerLocalize();
        }

        public void NonResourceManagerLocalize()
        {
            UpdateNavBarWidth();
        }

        #endregion

        /// <summary>
        /// Measures every nav item caption in a bold copy of the NavBar font. The panel width
        /// becomes the widest caption plus NavBarWidthBuffer, and the maximum width is
        /// NavBarMaxWidthBuffer more. With no items the width is 0 and the maximum 80. Reading
        /// Handle creates the window handle if needed, and exceptions are ignored.
        /// </summary>
        public void UpdateNavBarWidth()
        {
            try
            {
                Graphics graphics = Graphics.FromHwnd(this.Handle);
                int width = 0;
                Font itemFont = new Font(NavBar.Font, FontStyle.Bold);
                foreach (NavBarGroup Group in navBarControl1.Groups)
                {
                    foreach (NavBarItemLink ItemLink in Group.ItemLinks)
                    {
                        Size newSize = graphics.MeasureString(ItemLink.Caption, itemFont, 0, StringFormat.GenericDefault).ToSize();
                        int newWidth = (newSize.Width + NavBarWidthBuffer);
                        if (newWidth > width)
                        {
                            width = newWidth;
                        }
                    }
                }
                itemFont.Dispose();
                graphics.Dispose();
                Seagull.BtSystem.DevExpressUtil.DockPanelHelper.SetMaxWidth(this.NavPanel, width + NavBarMaxWidthBuffer);
                NavPanel.Width = width;
            }
            catch
            {
            }            
        }
    }
}
