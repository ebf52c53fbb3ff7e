using Foundation;
using AppKit;

namespace eXplorer
{
    [Register("ViewController")]
    partial class ViewController
    {
        [Outlet]
        NSButton checklicensebutton { get; set; }

        [Outlet]
        NSTextField checklicenseresult { get; set; }

        [Outlet]
        NSTextField customerCode { get; set; }

        [Outlet]
        NSTextField identifier { get; set; }

        [Outlet]
        NSButton installservicebutton { get; set; }

        [Outlet]
        NSTextField labelsave { get; set; }

        [Outlet]
        NSTextField labelUpdates { get; set; }

        [Outlet]
        NSTextField lblConfigFile { get; set; }

        [Outlet]
        NSTextField licenselabel { get; set; }

        [Outlet]
        NSTextField proxyhost { get; set; }

        [Outlet]
        NSTextField proxypassword { get; set; }

        [Outlet]
        NSTextField proxyport { get; set; }

        [Outlet]
        NSTextField proxyusername { get; set; }

        [Outlet]
        NSButtonCell viewApplogbutton { get; set; }

        [Outlet]
        NSButton viewlogbutton { get; set; }

        [Action("CheckLicenseButtonClick:")]
        partial void CheckLicenseButtonClick(NSObject sender);

        [Action("InstallServiceButtonClick:")]
        partial void InstallServiceButtonClick(NSObject sender);

        [Action("UninstallServiceButtonClick:")]
        partial void UninstallServiceButtonClick(NSObject sender);

        [Action("UpdateAgentClick:")]
        partial void UpdateAgentClick(NSObject sender);

        [Action("viewAppLogButtonClick:")]
        partial void viewAppLogButtonClick(NSObject sender);

        [Action("ViewLogButtonClick:")]
        partial void ViewLogButtonClick(NSObject sender);

        void ReleaseDesignerOutlets()
        {
            if (labelUpdates != null)
            {
                labelUpdates.Dispose();
                labelUpdates = null;
            }

            if (checklicensebutton != null)
            {
                checklicensebutton.Dispose();
                checklicensebutton = null;
            }

            if (checklicenseresult != null)
            {
                checklicenseresult.Dispose();
                checklicenseresult = null;
            }

            if (customerCode != null)
            {
                customerCode.Dispose();
                customerCode = null;
            }

            if (identifier != null)
            {
                identifier.Dispose();
                identifier = null;
            }

            if (installservicebutton != null)
            {
                installservicebutton.Dispose();
                installservicebutton = null;
            }

            if (labelsave != null)
            {
                labelsave.Dispose();
                labelsave = null;
            }

            if (lblConfigFile != null)
            {
                lblConfigFile.Dispose();
                lblConfigFile = null;
            }

            if (licenselabel != null)
            {
                licenselabel.Dispose();
                licenselabel = null;
            }

            if (proxyhost != null)
            {
                proxyhost.Dispose();
                proxyhost = null;
            }

            if (proxypassword != null)
            {
                proxypassword.Dispose();
                proxypassword = null;
            }

            if (proxyport != null)
            {
                proxyport.Dispose();
                proxyport = null;
            }

            if (proxyusername != null)
            {
                proxyusername.Dispose();
                proxyusername = null;
            }

            if (viewApplogbutton != null)
            {
                viewApplogbutton.Dispose();
                viewApplogbutton = null;
            }

            if (viewlogbutton != null)
            {
                viewlogbutton.Dispose();
                viewlogbutton = null;
            }
        }
    }
}
