// Stand-in for the System Database permission service (Seagull.Security): it always refuses.
using System;

namespace Seagull.Security
{
    public enum SecurityPermission
    {
        ExplorerRun, ExplorerReprint, ExplorerAdminister, ExplorerExportViewData,
        ConsoleRun, ConsoleReprint, ConsoleAdminister, ConsoleExportViewData
    }

    public static class SystemDatabase
    {
        /// <summary>Reach the System Database over TCP rather than named pipes.</summary>
        public static bool ConnectTcp { get; set; }
    }

    public class SecurityManager
    {
        static readonly SecurityManager s_instance = new SecurityManager();
        SecurityManager() { }
        public static SecurityManager Instance { get { return s_instance; } }

        /// <summary>
        /// The permission service can't be reached here, so no permission is ever granted and
        /// nothing is reported expired.
        /// </summary>
        public bool HasPermission(SecurityPermission permission, IntPtr owner, bool prompt, out bool expired)
        {
            expired = false;
            return false;
        }

        public static string SecurityPermissionText(SecurityPermission permission)
        {
            switch (permission)
            {
                case SecurityPermission.ExplorerRun: case SecurityPermission.ConsoleRun: return "Run";
                case SecurityPermission.ExplorerReprint: case SecurityPermission.ConsoleReprint: return "Reprint";
                case SecurityPermission.ExplorerAdminister: case SecurityPermission.ConsoleAdminister: return "Administer";
                default: return "Export View Data";
            }
        }

        public static string SecurityApplicationText(SecurityPermission permission)
        {
            return permission.ToString().StartsWith("Explorer") ? "History Viewer" : "Reprint Console";
        }
    }
}
