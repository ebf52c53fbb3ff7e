/*
 * Static permission checks for the data viewer. Each check chooses an Explorer or a Console
 * permission by the RunAsReprintConsole preference and passes it to a shared check. The shared
 * check asks the SecurityManager singleton; on denial it shows a message naming the current
 * Windows user, the permission and the application, then returns false. The Security property
 * makes the system database connect over TCP the first time it is read.
 */
using System;
using Seagull.Security;
using Seagull.BtSystem.UI;
using System.Security.Principal;

namespace Seagull.DataViewer
{
    public class SecuritySupport
    {
        /// <summary>
        /// Ensures ConnectTcp is set only on the first access to Security.
        /// </summary>
        static bool _securityInitialized = false;
        public static bool HasRunPermission()
        {
            // When RunAsReprintConsole is true the Explorer permission is checked, otherwise the
            // Console one; the other three checks follow the same rule.
            SecurityPermission permission = GeneralPreferences.RunAsReprintConsole ?
                                    SecurityPermission.ExplorerRun :
                                    SecurityPermission.ConsoleRun;
            return HasPermission(permission);
        }
        public static bool HasReprintPermission()
        {
            SecurityPermission permission = GeneralPreferences.RunAsReprintConsole ?
                                    SecurityPermission.ExplorerReprint :
                                    SecurityPermission.ConsoleReprint;
            return HasPermission(permission);
        }
        public static bool HasAdministerPermission()
        {
            SecurityPermission permission = GeneralPreferences.RunAsReprintConsole ?
                                    SecurityPermission.ExplorerAdminister :
                                    SecurityPermission.ConsoleAdminister;
            return HasPermission(permission);
        }
        public static bool HasExportViewPermission()
        {
            SecurityPermission permission = GeneralPreferences.RunAsReprintConsole ?
                        SecurityPermission.ExplorerExportViewData :
                        SecurityPermission.ConsoleExportViewData;
            return HasPermission(permission);
        }
        private static bool HasPermission(SecurityPermission permission)
        {
            // Passes the first open form's handle, or IntPtr.Zero when no form is open yet.
            IntPtr windowsHandle = (System.Windows.Forms.Application.OpenForms.Count == 0) 
                                    ? IntPtr.Zero 
                                    : System.Windows.Forms.Application.OpenForms[0].Handle;
            bool expired;
            if (Security.HasPermission(permission, windowsHandle, false, out expired))
            {
                return true;
            }
            // Denial is reported to the user here, so callers only act on the returned bool.
            SeagullMessage.Show(SeagullMessage.MsgNum.insufficientSecurityToOperateDataViewer,
                                WindowsIdentity.GetCurrent().Name, 
                                SecurityManager.SecurityPermissionText(permission), 
                                SecurityManager.SecurityApplicationText(permission));
            return false;
        }
        public static SecurityManager Security
        {
            get
            {
                if (!_securityInitialized)
                {
                    // Set before SecurityManager.Instance is first returned through this property.
                    Seagull.Security.SystemDatabase.ConnectTcp = true;
                    _securityInitialized = true;
                }

                return SecurityManager.Instance;
            }
        }
    }
}
