using System.Collections.Generic;

namespace Seagull.DataViewer
{
    public delegate void DelegateUpdate();

    /////////////////////////////////////////////////////////////
    /// <summary>Enumerated by a plug-in DLL's Seagull.DataViewer.ViewerPlugins type: the plug-ins it holds.</summary>
    /////////////////////////////////////////////////////////////
    public interface IViewerPlugins : IEnumerable<IViewerPlugin>
    {
    }

    /////////////////////////////////////////////////////////////
    /// <summary>The viewer program as a whole.</summary>
    /////////////////////////////////////////////////////////////
    public static class Viewer
    {
        /// <summary>
        /// The program's key under HKEY_CURRENT_USER; preferences and each plug-in's panes are
        /// kept beneath it.
        /// </summary>
        public static string RegistryPath
        {
            get { return @"Software\DataViewer"; }
        }
    }
}
