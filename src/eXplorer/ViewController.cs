/*
 * Drives the settings window. On load it reads the config file through SettingsManager, stores a
 * fresh GUID as LocalIdentifier when the settings fail IsValid, and fills the text fields. Check
 * License saves the fields, builds a Workflow from the re-read settings, posts discovery and info,
 * and fetches and stores an update key when needed. Other buttons open the install command, run
 * privileged uninstall or update scripts, or open dated log files. Closing the view quits the app.
 */
using System;
using Foundation;
using AppKit;
using eXplorer.Core;
using eXplorer.Core.Extensions;
using System.IO;

namespace eXplorer
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Created in ViewDidLoad; every button handler relies on it, so none can run before the
        /// view has loaded.
        /// </summary>
        SettingsManager settingsManager;

        public ViewController(IntPtr handle) : base(handle)
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            //Hide every confirmation and pending button
            installservicebutton.Hidden = true;
            viewlogbutton.Hidden = true;
            // The license label stays hidden until SaveSettings succeeds.
            licenselabel.Hidden = true;
            labelUpdates.Hidden = true;

            Title = "eXplorer - " + Environment.MachineName;
            lblConfigFile.StringValue = Constants.SettingsFilePath;

            settingsManager = new SettingsManager(Constants.SettingsFilePath);
            var appSettings = settingsManager.ReadSettings();

            // When IsValid returns false, a new GUID string is written to LocalIdentifier and
            // saved at once, before the fields are filled.
            if (!appSettings.IsValid()) {
                appSettings.LocalIdentifier = Guid.NewGuid ().ToString ();

                settingsManager.SaveSettings (appSettings);
            }

            customerCode.StringValue = appSettings.CustomerCode.GetValueOrDefault ("");
            identifier.StringValue = appSettings.Identifier.GetValueOrDefault ("");
            proxyhost.StringValue = appSettings.ProxyHost.GetValueOrDefault("");
            proxyport.StringValue = appSettings.ProxyPort.GetValueOrDefault("");
            proxyusername.StringValue = appSettings.ProxyUsername.GetValueOrDefault("");
            proxypassword.StringValue = appSettings.ProxyPassword.GetValueOrDefault("");
        }


				private bool SaveSettingsWithUpdateKey (ApplicationSettings settings, string updateKey)
				{
					bool result = false;

					try {
							settings.UpdateKey = updateKey;

							settingsManager.SaveSettings (settings);

							result = true;
					} catch (Exception ex) {
							Logger.Log ("Exception in SaveSettingsWithUpdateKey. Error = " + ex.ToString ());
					}

					return result;
				}

        private bool SaveSettings()
        {
            // The settings are re-read first, so values with no text field, such as
            // LocalIdentifier and UpdateKey, are carried over unchanged when the file is
            // rewritten.
            var settings = settingsManager.ReadSettings();

            Guid identifierGuid = Guid.Empty;
            // The identifier must parse as a GUID, and the parsed value itself is not used. For
            // example, "abc" fails: nothing is written, a red message is shown, and the method
            // returns false.
            if (Guid.TryParse(identifier.StringValue, out identifierGuid))
            {
                settings.CustomerCode = customerCode.StringValue;
                settings.Identifier = identifier.StringValue;
                settings.ProxyHost = proxyhost.StringValue;
                settings.ProxyPort = proxyport.StringValue;
                settings.ProxyUsername = proxyusername.StringValue;
                settings.ProxyPassword = proxypassword.StringValue;

                settingsManager.SaveSettings(settings);

                checklicensebutton.Hidden = false;
                licenselabel.Hidden = false;
                labelsave.StringValue = "Settings saved!";
                labelsave.TextColor = NSColor.Green;

                return true;
            }
            else
            {
                labelsave.StringValue = "License format not valid! Please insert a correct license code.";
                labelsave.TextColor = NSColor.Red;

                return false;
            }
        }

        /// <summary>
        /// Runs the status command, waits for it to exit, then reads all of its standard output.
        /// Returns true only if that output contains DaemonName.
        /// </summary>
        private bool IsDaemonInstalled()
        {
            var pipe = new NSPipe();

            NSTask task = new NSTask();
            task.LaunchPath = Constants.CheckDaemonStatusCommandPath;
            task.Arguments = new string[0];
            task.StandardOutput = pipe;
            task.Launch();
            task.WaitUntilExit();            

            if (!pipe.ReadHandle.ReadDataToEndOfFile().ToString().Contains(Constants.DaemonName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses only the whole hours of the base UTC offset, so daylight saving is ignored. For
        /// offset 2 it subtracts 3 hours. For offset 0 it adds 1 hour, and for -5 it adds 6. For an
        /// offset of exactly 1 the time is returned unchanged.
        /// </summary>
        public static DateTime GetLocalDateTime(DateTime targetDateTime)
        {
            var offset = TimeZoneInfo.Local.BaseUtcOffset.Hours;

            if (offset > 1)
            {
                offset++;
                return targetDateTime.AddHours(-offset);
            }
            else if (offset < 1)
            {
                offset--;
                return targetDateTime.AddHours(-offset);
            }
            else
            {
                return targetDateTime;
            }
        }

        public override NSObject RepresentedObject
        {
            get { return base.RepresentedObject; }
            set
            {
                base.RepresentedObject = value;
            }
        }

        public override void ViewDidDisappear()
        {
            base.ViewDidDisappear();

            //Quits the app
            NSApplication.SharedApplication.Terminate(new NSObject());
        }

        /// <summary>
        /// Continues only when SaveSettings succeeded. Discovery and info are posted before any
        /// update-key step, whatever the license outcome.
        /// </summary>
        partial void CheckLicenseButtonClick(NSObject sender)
        {
            if (SaveSettings())
            {
                var settings = settingsManager.ReadSettings();
                var workflow = new Workflow(Environment.MachineName, settings.Identifier, settings.CustomerCode, settings.LocalIdentifier, settings.UpdateKey, settings.ProxyUsername, settings.ProxyPassword, settings.ProxyHost, settings.ProxyPort);
                string postNetworkDiscoveryResult = workflow.DoPostNetworkDiscovery();
                string doPostInfoResult = workflow.DoPostInfo();

								// A key is requested only when none is stored.
								// SaveSettingsWithUpdateKey sets it on this same settings object,
								// which the next block then reuses.
								if (string.IsNullOrEmpty (settings.UpdateKey)) {								
									var updateKey = workflow.DoCheckLicense ();
									SaveSettingsWithUpdateKey (settings, updateKey);
								}

								// If the stored Identifier differs from the text field, the field
								// value is adopted and a key is requested again. Both blocks can
								// run in one click.
								if (string.Compare (settings.Identifier, identifier.StringValue) != 0) {
									settings.Identifier = identifier.StringValue;

									var updateKey = workflow.DoCheckLicense ();
									SaveSettingsWithUpdateKey (settings, updateKey);
								}	

                // Uses a case-insensitive substring test on both responses; the update-key steps
                // do not affect it. The install and view-log buttons are revealed only here.
                if (doPostInfoResult.ToLower().Contains("ok") && postNetworkDiscoveryResult.ToLower().Contains("ok"))
                {
                    checklicenseresult.TextColor = NSColor.Green;
                    checklicenseresult.StringValue = "Check License OK";
                    installservicebutton.Hidden = false;
                    viewlogbutton.Hidden = false;
                }
                else
                {
                    checklicenseresult.TextColor = NSColor.Red;
                    checklicenseresult.StringValue = "Check License KO";
                }
            }
        }

        partial void InstallServiceButtonClick(NSObject sender)
        {
            NSWorkspace.SharedWorkspace.OpenFile(Constants.InstallationCommandPath);
        }

				
        partial void UninstallServiceButtonClick(NSObject sender)
        {
            // Asks for authorization with default flags and runs uninstallService.sh as
            // administrator. The path is relative to the current working directory, and the three
            // strings are passed as the script's arguments.
            Security.AuthorizationFlags authFlags = Security.AuthorizationFlags.Defaults;
            using (Security.Authorization auth = Security.Authorization.Create(authFlags))
            {
                var parameters = new string[]
                {
                     ">>",
                     Constants.LogPath + "/uninstallService.log",
                     "2>&1",
                };
                auth.ExecuteWithPrivileges("./uninstallService.sh", authFlags, parameters);
            }
        }

        partial void UpdateAgentClick(NSObject sender)
        {
            

            // Runs updateAgent.sh with administrator rights and "&" as its only argument, then
            // terminates the app without waiting for any result.
            Security.AuthorizationFlags authFlags = Security.AuthorizationFlags.Defaults;
            using (Security.Authorization auth = Security.Authorization.Create(authFlags))
            {
                var parameters = new string[]
                {
                     "&",                  
                };
                auth.ExecuteWithPrivileges("./updateAgent.sh", authFlags, parameters);
            }

            //Quits the app
            NSApplication.SharedApplication.Terminate(sender);
            
        }

        partial void viewAppLogButtonClick(NSObject sender)
        {
            // Gives names like clientlog_yyyy-MM-dd.txt, dated by GetLocalDateTime. With offset 2,
            // a time of 01:30 becomes 22:30 on the previous day, so that day's file is opened.
            string logFileName = String.Format("clientlog_{0:yyyy-MM-dd}", GetLocalDateTime(DateTime.Now)) + ".txt";
            var path = Path.Combine(Constants.LogPath, logFileName);
            NSWorkspace.SharedWorkspace.OpenFile(path);
        }

        partial void ViewLogButtonClick(NSObject sender)
        {
            // Uses the same dating as viewAppLogButtonClick, but with the log_ prefix.
            string logFileName = String.Format("log_{0:yyyy-MM-dd}", GetLocalDateTime(DateTime.Now)) + ".txt";
            var path = Path.Combine(Constants.LogPath, logFileName);
            NSWorkspace.SharedWorkspace.OpenFile(path);
        }
    }
}
