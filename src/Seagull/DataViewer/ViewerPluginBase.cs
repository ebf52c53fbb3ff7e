/*
 * Base class for data viewer plugins. Each instance owns an expanded navigation bar group tagged
 * with itself, fills it with one link item per filter type, and reaches its host only through
 * three optional events. Derived classes supply the group name, the captions and titles per filter
 * type, and optionally a main control. When that control implements IPopulateClient with a target
 * grid, refresh status and export are forwarded to it. The defaults report no preferred position,
 * no available data and no main control.
 */
using System;
using DevExpress.XtraNavBar;
using Seagull.BtSystem.DataAccess;
using Seagull.XpoDataAccess;
using Seagull;
using Seagull.BtSystem.DevExpressUtil;
using Seagull.BtSystem.Client;


namespace Seagull.DataViewer
{
    public abstract class ViewerPluginBase
    {
        #region fields

        /// <summary>
        /// Filter time span kept for callers and derived classes through CurrentTimeSpan.
        /// </summary>
        private TimeSpans m_filterTimeSpan;
        protected NavBarGroup m_navBarGroup;
        private PluginControl m_pluginControl;

        #endregion

        #region static methods
        /// <summary>
        /// Returns the plugin the constructor tagged the group with, or null when the tag does not
        /// implement IViewerPlugin.
        /// </summary>
        static public IViewerPlugin GetPlugin(NavBarGroup navBarGroup)
        {
            return navBarGroup.Tag as IViewerPlugin;
        }

        #endregion

        #region public events

        public event QueryConnections QueryConnections;
        public event DelegateViewerPluginBool GetFocus;
        public event DelegateBool OnSetTimespanVisible;

        #endregion

        #region callers
        /// <summary>
        /// Returns null when no host handles QueryConnections, so callers must allow for having no
        /// connection.
        /// </summary>
        protected ServerStatelessConnection CallQueryConnections()
        {
            if (QueryConnections == null)
            {
                return null;
            }
            return QueryConnections();
        }

        protected void CallSetTimespanVisible(bool b)
        {
            if (OnSetTimespanVisible != null)
            {
                OnSetTimespanVisible(b);
            }
        }

        /// <summary>
        /// False when no handler is attached; otherwise the handler's answer for this plugin.
        /// </summary>
        protected bool CallGetFocus()
        {
            return GetFocus != null && GetFocus(this as IViewerPlugin);
        }
        #endregion

        #region constructor
        public ViewerPluginBase()
        {
            // Name is abstract and is read here before any derived constructor body runs, so
            // overrides must not depend on fields that those constructors set.
            m_navBarGroup = new NavBarGroup(Name);
            m_navBarGroup.Expanded = true;
            // GetPlugin uses this tag to find the plugin from its group.
            m_navBarGroup.Tag = this;
        }
        #endregion

        #region members

        protected NavBarItemLink CreateNavBarLinkItem(
                object filterType,
                int imageIndex,
                NavBarLinkEventHandler clickHandler)
        {
            // Each filter type becomes one link whose item Tag holds the type, so a click handler
            // can recover it, and whose caption comes from GetViewSelectorName; the same image is
            // used at both sizes.
            NavBarItemLink newItem = m_navBarGroup.AddItem();
            newItem.Item.Tag = filterType;
            newItem.Item.Caption = GetViewSelectorName(filterType);
            newItem.Item.LargeImageIndex = imageIndex;
            newItem.Item.SmallImageIndex = imageIndex;
            newItem.Item.LinkClicked += clickHandler;
            return newItem;
        }

        public abstract string Name
        {
            get;
        }

        protected bool CheckForData(Type theType)
        {
            // Counts stored objects of the type with empty criteria; true when at least one
            // exists.
            int count = XpoCollectionUtility.GetObjectCount(theType, string.Empty);
            return (count > 0);
        }

        public TimeSpans CurrentTimeSpan
        {
            get
            {
                return m_filterTimeSpan;
            }
            set
            {
                m_filterTimeSpan = value;
            }
        }
        protected abstract string GetViewSelectorName(object filterType);

        protected abstract string GetViewTitleName(object filterType);
        #endregion

        #region IViewerPluginMembers

        public NavBarGroup NavGroup
        {
            get
            {
                return m_navBarGroup;
            }
        }

        public PluginControl MyPluginControl
        {
            get
            {
                return m_pluginControl;
            }
            set
            {
                m_pluginControl = value;
            }
        }

        public virtual int DesiredIndex
        {
            // no index indicates it doesn't matter
            get
            {
                return -1;
            }
        }
        public virtual bool IsDataAvailable
        {
            // return true if the version of the console supports the data the module populates
            get
            {
                return false;
            }
        }

        public void UpdatePanelNames()
        {
            // Without a plugin control there are no panels to rename.
            if (m_pluginControl != null)
            {
                m_pluginControl.UpdatePanelNames();
            }
        }


        public virtual System.Windows.Forms.Control MainControl
        {
            // This just returns null, each pluginfactory returns its own MainControl
            // so that sub classes can return their own controls.
            // This allows us to not have to write anything at the IViewerPlugin level.
            get
            {
                return null;
            }
        }

        public virtual bool IsRefreshing
        {
            get
            {
                // Without an IPopulateClient main control that has a target grid, the plugin
                // reports that it is not refreshing.
                IPopulateClient iPopClient = MainControl as IPopulateClient;
                if (iPopClient == null || iPopClient.TargetGrid == null)
                {
                    return false;
                }
                return iPopClient.IsRefreshing;
            }
        }

        public void ExportView()
        {
            // Export does nothing unless the main control is an IPopulateClient with a target
            // grid.
            IPopulateClient iPopClient = MainControl as IPopulateClient;
            if (iPopClient == null || iPopClient.TargetGrid == null)
            {
                return;
            }
            iPopClient.ExportMainView();
        }

        #endregion
    }
}
