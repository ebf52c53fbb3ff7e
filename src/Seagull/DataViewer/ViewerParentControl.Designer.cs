namespace Seagull.DataViewer
{
    partial class ViewerParentControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                GeneralPreferences.LanguageChanging -= new DelegateCulture(Localize);
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewerParentControl));
            this.m_tabs = new Seagull.BtSystem.DevExpressUtil.SXtraTabControl();
            this.m_dockManager = new DevExpress.XtraBars.Docking.DockManager(this.components);
            this.m_navPanel = new DevExpress.XtraBars.Docking.DockPanel();
            this.dockPanel1_Container = new DevExpress.XtraBars.Docking.ControlContainer();
            this.navBarControl1 = new DevExpress.XtraNavBar.NavBarControl();
            this.m_navBarImages = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_tabs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dockManager)).BeginInit();
            this.m_navPanel.SuspendLayout();
            this.dockPanel1_Container.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_navBarImages)).BeginInit();
            this.SuspendLayout();
            // 
            // m_tabs
            // 
            resources.ApplyResources(this.m_tabs, "m_tabs");
            this.m_tabs.Name = "m_tabs";
            this.m_tabs.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.m_tabs_SelectedPageChanged);
            // 
            // m_dockManager
            // 
            this.m_dockManager.DockingOptions.FloatOnDblClick = false;
            this.m_dockManager.DockingOptions.ShowCloseButton = false;
            this.m_dockManager.Form = this;
            this.m_dockManager.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.m_navPanel});
            this.m_dockManager.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "System.Windows.Forms.StatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl"});
            // 
            // m_navPanel
            // 
            this.m_navPanel.Controls.Add(this.dockPanel1_Container);
            this.m_navPanel.Dock = DevExpress.XtraBars.Docking.DockingStyle.Left;
            this.m_navPanel.ID = new System.Guid("98e0d84c-925e-40d1-95b8-26c28a76640d");
            resources.ApplyResources(this.m_navPanel, "m_navPanel");
            this.m_navPanel.Name = "m_navPanel";
            this.m_navPanel.Options.AllowDockBottom = false;
            this.m_navPanel.Options.AllowDockFill = false;
            this.m_navPanel.Options.AllowDockTop = false;
            this.m_navPanel.Options.AllowFloating = false;
            this.m_navPanel.Options.FloatOnDblClick = false;
            this.m_navPanel.Options.ShowCloseButton = false;
            this.m_navPanel.Options.ShowMaximizeButton = false;
            // 
            // dockPanel1_Container
            // 
            this.dockPanel1_Container.Controls.Add(this.navBarControl1);
            resources.ApplyResources(this.dockPanel1_Container, "dockPanel1_Container");
            this.dockPanel1_Container.Name = "dockPanel1_Container";
            // 
            // navBarControl1
            // 
            this.navBarControl1.ActiveGroup = null;
            this.navBarControl1.LinkSelectionMode = DevExpress.XtraNavBar.LinkSelectionModeType.OneInControl;
            this.navBarControl1.ContentButtonHint = null;
            resources.ApplyResources(this.navBarControl1, "navBarControl1");
            this.navBarControl1.DragDropFlags = DevExpress.XtraNavBar.NavBarDragDrop.None;
            this.navBarControl1.LargeImages = this.m_navBarImages;
            this.navBarControl1.Name = "navBarControl1";
            this.navBarControl1.OptionsNavPane.ExpandedWidth = 194;
            this.navBarControl1.SmallImages = this.m_navBarImages;
            // 
            // m_navBarImages
            // 
            this.m_navBarImages.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("m_navBarImages.ImageStream")));
            // 
            // ViewerParentControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_tabs);
            this.Controls.Add(this.m_navPanel);
            this.MinimumSize = new System.Drawing.Size(400, 400);
            this.Name = "ViewerParentControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_tabs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_dockManager)).EndInit();
            this.m_navPanel.ResumeLayout(false);
            this.dockPanel1_Container.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navBarControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_navBarImages)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Seagull.BtSystem.DevExpressUtil.SXtraTabControl m_tabs;
        private DevExpress.XtraBars.Docking.DockManager m_dockManager;
        private DevExpress.XtraBars.Docking.DockPanel m_navPanel;
        private DevExpress.XtraBars.Docking.ControlContainer dockPanel1_Container;
        private DevExpress.XtraNavBar.NavBarControl navBarControl1;
        private DevExpress.Utils.ImageCollection m_navBarImages;
    }
}
