/*
 * Discovers viewer plugins in a directory, loads them, orders them and relocalizes them when the
 * UI language changes. LoadPlugins scans for Explorer.Plugin.*.dll files, creates the
 * Seagull.DataViewer.ViewerPlugins type from each one, keeps every plugin whose LoadPlugin returns
 * true and then applies ReorderList. Each kept plugin's connection requests are routed through
 * QueryConnections to whatever handles OnQueryConnections. The exclusion list is built once, when
 * the type is first used, so RunAsReprintConsole must already be set by then.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

using Seagull.BtSystem.Client;
using Seagull.BtSystem.BtStringResources;
using Seagull.Framework;
using Seagull.Framework.About;

namespace Seagull.DataViewer {
    public class ViewerPluginCollection {
    #region Events

        public event QueryConnections OnQueryConnections;
    #endregion

    #region Member Fields
        /// <summary>
        /// Names are in upper case and matched against the upper-cased file name, so exclusion
        /// ignores case.
        /// </summary>
        private static List<string> m_knownNonPluginDlls = new List<string>(6);
        private List<IViewerPlugin> m_list = new List<IViewerPlugin>();
        /// <summary>
        /// Defaults to the application's startup folder.
        /// </summary>
        private string m_path = Application.StartupPath;
    #endregion

    #region Constructor
        static ViewerPluginCollection() {
            m_knownNonPluginDlls.Add("EXPLORER.CORE.DLL");
            m_knownNonPluginDlls.Add("BTSYSTEM.CLIENT.DLL");
            m_knownNonPluginDlls.Add("BTSYSTEM.INTERFACES.DLL");
            m_knownNonPluginDlls.Add("BTSYSTEM.NETWORK.DLL");
            if (GeneralPreferences.RunAsReprintConsole)
                m_knownNonPluginDlls.Add("EXPLORER.PLUGIN.MESSAGES.DLL");
        }
        /// <summary>
        /// Each instance subscribes so that its plugins are relocalized when the language changes.
        /// </summary>
        public ViewerPluginCollection() {
            GeneralPreferences.LanguageChanging +=
                new DelegateCulture(GeneralPreferences_OnLanguageChanging);
        }
    #endregion

    #region Private Methods

        /// <summary>
        /// Moves each plugin with a non-negative DesiredIndex to that position; a negative index
        /// means no preference. When two plugins share an index, the earlier one in the list wins.
        /// Example: in [A,B,C], C wants 0 and A wants 2. C moves first, giving [C,A,B]. A is then
        /// removed, and since 2 is not below the new count of 2, it is appended, giving [C,B,A]. A
        /// failure is traced and leaves the list partly reordered.
        /// </summary>
        protected void ReorderList() {
            SortedDictionary<int, IViewerPlugin> indexList;
            try {
                if (m_list.Count < 2)
                    return;

                // Sorted, so the moves run from the lowest index up and no later move inserts in
                // front of a plugin already placed.
                indexList = new SortedDictionary<int, IViewerPlugin>();

                foreach (IViewerPlugin plugin in m_list) {
                    if (plugin.DesiredIndex >= 0)
                        if (!indexList.ContainsKey(plugin.DesiredIndex))
                            indexList.Add(plugin.DesiredIndex, plugin);
                }

                if (indexList.Count == 0)
                    return;

                foreach (int key in indexList.Keys) {
                    IViewerPlugin plugin = indexList[key];
                    if (key != m_list.IndexOf(plugin)) {
                        m_list.Remove(plugin);
                        // After the removal the list is one shorter, so an index at or past its
                        // end appends instead.
                        if (key < m_list.Count)
                            m_list.Insert(key, plugin);
                        else
                            m_list.Add(plugin);
                    }
                }
            } catch (Exception e) {
                Trace.TraceError("Error while trying to reorder plugins: " + e.Message);
            }
        }

    #endregion
    #region Event Handlers
        void GeneralPreferences_OnLanguageChanging(System.Globalization.CultureInfo culture) {
            // A failing plugin does not stop localization of the ones after it.
            foreach (IViewerPlugin plugin in m_list) {
                try {
                    plugin.Localize(culture);
                } catch { }
            }
        }
    #endregion
    #region Public Methods

        /// <summary>
        /// Rebuilds the list from scratch; a missing directory leaves it empty. A file is skipped
        /// if it fails to load, lacks the type, or yields something that is not IViewerPlugins. A
        /// plugin is skipped if its LoadPlugin returns false or throws.
        /// </summary>
        public void LoadPlugins() {
            m_list.Clear();
            if (!Directory.Exists(m_path))
                return;

            IViewerPlugins viewerPlugins;
            foreach (string fileName in Directory.GetFiles(m_path, "Explorer.Plugin.*.dll")) {

                FileInfo fi = new FileInfo(fileName);
                if (!m_knownNonPluginDlls.Contains(fi.Name.ToUpperInvariant())) {
                    Splash.Instance.LoadingProgressText = 
                        String.Format(BtStrings.IDS_LOADING_MODULE, fi.Name);
                    try {
                        viewerPlugins = Activator.CreateInstanceFrom(fi.FullName,
                            "Seagull.DataViewer.ViewerPlugins").Unwrap() as IViewerPlugins;
                        if (viewerPlugins != null) {
                            foreach (IViewerPlugin viewerPlugin in viewerPlugins) {
                                try {
                                    if (viewerPlugin.LoadPlugin()) {
                                        // The handler is attached only to plugins that are kept.
                                        viewerPlugin.QueryConnections +=new QueryConnections(QueryConnections);
                                        m_list.Add(viewerPlugin);
                                    }
                                } catch { }
                            }
                        }
                    } catch(Exception) { }
                }
            }
            Splash.Instance.LoadingProgressText = BtStrings.IDS_LOADING_FINALIZING;
            ReorderList();
        }

        /// <summary>
        /// Returns null when nothing handles OnQueryConnections.
        /// </summary>
        ServerStatelessConnection QueryConnections() {
            if (OnQueryConnections != null)
                return OnQueryConnections();
            else
                return null;
        }

        /// <summary>
        /// The path is appended as it is, so it needs its own leading separator, e.g. \Plugins.
        /// </summary>
        public void SetRelativePath(string path) {
            PluginDirectory = Application.StartupPath + path;
        }

    #endregion
    #region Public Properties

        public string PluginDirectory {
            get { return m_path; }
            set { m_path = value; }
        }
        /// <summary>
        /// Returns a copy, so callers cannot change the collection's order or content.
        /// </summary>
        public IViewerPlugin[] Plugins {
            get { return m_list.ToArray(); }
        }

    #endregion
    }
}
