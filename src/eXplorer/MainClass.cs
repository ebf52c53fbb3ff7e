/*
 * Starts the program either as a background daemon or as the macOS AppKit app, chosen by the first
 * command-line argument. With "daemon" in any letter case, only the application root folder is
 * made and one workflow pass runs. That pass reads the settings and, unless they are invalid, asks
 * the Workflow for run info, then either posts agent info, scans and sets the last upload, or
 * sends logs. Otherwise every working folder is created before AppKit runs the main loop. Any
 * exception is written to the console, and only the app is told to terminate.
 */
using System;
using System.IO;
using AppKit;
using eXplorer.Core;
using Foundation;

namespace eXplorer
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            // ToLower uses the current culture; null or empty args select the app path.
            bool isDaemon = args != null && args.Length != 0 && args[0].ToLower() == "daemon";
            try
            {
                Directory.CreateDirectory(Constants.AppRootPath);

                //daemon workflow
                if (isDaemon)
                {
                    DoWorkFlow(true);
                    return;
                }
                else
                {
                    // CreateDirectory leaves existing folders as they are, so repeated launches
                    // are harmless.
                    Directory.CreateDirectory(Constants.ConfigPath);
                    Directory.CreateDirectory(Constants.LogPath);
                    Directory.CreateDirectory(Constants.AppTempPath);
                    Directory.CreateDirectory(Constants.ZipFilePath);
                    Directory.CreateDirectory(Constants.XmlFilePath);
                    Directory.CreateDirectory(Constants.WalkFilesPath);
                    Directory.CreateDirectory(Constants.LogZipFilePath);
                    Directory.CreateDirectory(Constants.UpdateAgentPath);
                    Directory.CreateDirectory(Constants.UpdateServicePath);

                    // Init has to run before Main, which blocks in the event loop until the app
                    // quits.
                    NSApplication.Init();
                    NSApplication.Main(args);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);

                //Quits the app, which the daemon never started
                if (!isDaemon)
                {
                    NSApplication.SharedApplication.Terminate(new NSObject());
                }
            }
        }

        static void DoWorkFlow(bool isDaemon = false)
        {
            var settingsManager = new SettingsManager(Constants.SettingsFilePath);
            var settings = settingsManager.ReadSettings();

            if (!settings.IsValid())
                return;

            var workflow = new Workflow(Environment.MachineName, settings.Identifier, settings.CustomerCode, settings.LocalIdentifier, settings.UpdateKey, settings.ProxyUsername, settings.ProxyPassword, settings.ProxyHost, settings.ProxyPort, isDaemon);
            string getRunInfoResult = workflow.DoGetRunInfo();
            // A reply other than the three listed strings matches no case, so nothing is done,
            // just as with "Nothing to do!".
            switch (getRunInfoResult)
            {
                case "Scan process":
                    workflow.DoPostAgentInfo();
                    workflow.DoScan();
                    workflow.DoSetLastUpload();
                    break;
                case "Send Log":
                    workflow.DoSendLog();
                    break;
                case "Nothing to do!":
                    break;
            }
        }
    }
}
