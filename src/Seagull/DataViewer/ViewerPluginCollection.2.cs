using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics;
using Seagull.Framework.About;
using Seagull.BtSystem;
using Seagull.BtSystem.BtStringResources;
using Seagull.BtSystem.Client;
using Seagull.BtSystem.UI;

namespace Seagull.DataViewer
{
	// Instances of IViewerPlugin objects allow for adding things to the view.
	/// <summary>
	/// Viewer plug-in collection.
	/// </summary>
	public class ViewerPluginCollection
	{
		private static List<string>				m_knownNonPluginDlls;

		/// <summary>
		/// Create the class
		/// </summary>
		static ViewerPluginCollection()
		{
			//Just to make the load faster, let's just say we know that these dlls are not plugins.
			m_knownNonPluginDlls = new List<string>(6);
			// Names are upper-case because they are compared with the file name after
			// ToUpperInvariant.
			m_knownNonPluginDlls.Add("EXPLORER.CORE.DLL");
			m_knownNonPluginDlls.Add("BTSYSTEM.CLIENT.DLL");
			m_knownNonPluginDlls.Add("BTSYSTEM.INTERFACES.DLL");
			m_knownNonPluginDlls.Add("BTSYSTEM.NETWORK.DLL");
			// Reads the preference once, when this type is first used, so RunAsReprintConsole must
			// already be set by then.
			if (GeneralPreferences.RunAsReprintConsole)
			{
				m_knownNonPluginDlls.Add("EXPLORER.PLUGIN.MESSAGES.DLL");
			}
		}

		List<IViewerPlugin>	m_list = new List<IViewerPlugin>();
		string				m_path = Application.StartupPath;

		/// <summary>
		/// Query for connections.
		/// </summary>
		public event QueryConnections OnQueryConnections;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ViewerPluginCollection()
		{
			// Subscribes to a static event that is never unsubscribed, so the event keeps every
			// collection and its plugins alive.
			GeneralPreferences.LanguageChanging += new DelegateCulture(GeneralPreferences_OnLanguageChanging);
		}

		/// <summary>
		/// Reorder the list of plugins.
		/// </summary>
		protected void ReorderList()
		{
			SortedDictionary<int, IViewerPlugin> d;
			IViewerPlugin p;
			string s;

			try
			{
				if (m_list.Count < 2)
				{
					return;
				}

				d = new SortedDictionary<int, IViewerPlugin>();

				foreach (IViewerPlugin p0 in m_list)
				{
					// A negative DesiredIndex means no preference. On a duplicate index, only the
					// first plugin in list order keeps it.
					if (p0.DesiredIndex >= 0 && !d.ContainsKey(p0.DesiredIndex))
					{
						d.Add(p0.DesiredIndex, p0);
					}
				}

				if (d.Count == 0)
				{
					return;
				}

				// Moves are applied from the lowest index up, so no later move inserts in front of a
				// plugin already placed. An index past the end appends the plugin instead.
				foreach (int i in d.Keys)
				{
					p = d[i];
					if (i != m_list.IndexOf(p))
					{
						m_list.Remove(p);
						if (i < m_list.Count)
						{
							m_list.Insert(i, p);
						}
						else
						{
							m_list.Add(p);
						}
					}
				}
			}
			catch (Exception e)
			{
				s = "Error while trying to reorder plugins: " + e.Message;
				Trace.TraceError(s);
			}
		}

		/// <summary>
		/// Event handler.
		/// </summary>
		/// <param name="culture">new culture</param>
		private void GeneralPreferences_OnLanguageChanging(CultureInfo culture)
		{
			foreach (IViewerPlugin p in m_list)
			{
				try
				{
					p.Localize(culture);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Load the plugins.
		/// </summary>
		public void LoadPlugins()
		{
			// Reloading clears the list, but handlers attached to earlier plugins are not
			// detached.
			m_list.Clear();
			if (!Directory.Exists(m_path))
			{
				return;
			}
			
			FileInfo fi;
			IViewerPlugins plugins;

			// Only files matching Explorer.Plugin.*.dll are considered, and each must expose the
			// type Seagull.DataViewer.ViewerPlugins as IViewerPlugins.
			foreach (string str in Directory.GetFiles(m_path, "Explorer.Plugin.*.dll"))
			{
				fi = new FileInfo(str);
				if (!m_knownNonPluginDlls.Contains(fi.Name.ToUpperInvariant()))
				{
					Splash.Instance.LoadingProgressText = string.Format(BtStrings.IDS_LOADING_MODULE, fi.Name);
					try
					{
						plugins = Activator.CreateInstanceFrom(fi.FullName, "Seagull.DataViewer.ViewerPlugins").Unwrap() as IViewerPlugins;
						if (plugins != null)
						{
							foreach (IViewerPlugin plugin in plugins)
							{
								try
								{
									// Only plugins whose LoadPlugin returns true are hooked up and
									// listed. A throw from one plugin skips that plugin only, not
									// the rest of the assembly.
									if (plugin.LoadPlugin())
									{
										plugin.QueryConnections += new QueryConnections(QueryConnections);
										m_list.Add(plugin);
									}
								}
								catch
								{
								}
							}
						}
					}
					catch(Exception)
					{
					}
				}
			}

			Splash.Instance.LoadingProgressText = BtStrings.IDS_LOADING_FINALIZING;
			ReorderList();
		}

		private ServerStatelessConnection QueryConnections()
		{
			if (OnQueryConnections != null)
			{
				return OnQueryConnections();
			}
			return null;
		}

		/// <summary>
		/// Path relative the Viewer's install path.
		/// </summary>
		/// <param name="path">Path</param>
		public void SetRelativePath(string path)
		{
			// The path is concatenated directly, so it needs its own leading separator.
			PluginDirectory = System.Windows.Forms.Application.StartupPath + path;
		}

		/// <summary>
		/// Gets or sets the path at which the Viewer should look for
		/// plug-ins.
		/// </summary>
		public string PluginDirectory
		{
			get{ return m_path; }
			set{ m_path = value; }
		}

		/// <summary>
		/// Gets the list of loaded plug-ins.
		/// </summary>
		public IViewerPlugin[] Plugins
		{
			get{ return m_list.ToArray(); }
		}
	}
}
