/*
 * Central path and endpoint constants: every local folder is derived from AppRootPath, with logs,
 * temp and config beneath it, and the temp folder split into walks, zip, logs, xml and update
 * areas.
 */
using System.IO;

namespace eXplorer
{
    public static class Constants
    {
        public static string AppRootPath = "/Users/Shared/com.syrivik.eXplorer";

        public static string LogPath = Path.Combine (AppRootPath, "logs");
				public static string AppTempPath = Path.Combine(AppRootPath, "temp");
        public static string ConfigPath = Path.Combine(AppRootPath, "config");

				public static string SettingsFilePath = Path.Combine(ConfigPath, "eXplorer.config");
				
				/// <summary>
				/// Derived paths are computed once, when the class initialises its static fields,
				/// so later assignments to AppRootPath do not move them.
				/// </summary>
				public static string WalkFilesPath = Path.Combine(AppTempPath, "walks");
				public static string ZipFilePath = Path.Combine(AppTempPath, "zip");
				public static string LogZipFilePath = Path.Combine(AppTempPath, "logs");        
		public static string XmlFilePath = Path.Combine(AppTempPath, "xml");
		public static string UpdateAgentPath = Path.Combine(Path.Combine(AppTempPath, "update"), "core");    
		public static string UpdateServicePath = Path.Combine(Path.Combine(AppTempPath, "update"), "explorerapp");    
		public static string UpdateAgentZipExtractDirectoryName = "EmbeddedMacCore";
        /// <summary>
        /// Absolute paths inside the installed application bundle: ViewController opens the first
        /// file and launches the second to read the daemon status.
        /// </summary>
        public static string InstallationCommandPath = "/Applications/eXplorer.app/Contents/Resources/installServiceCmd.command";
        public static string CheckDaemonStatusCommandPath = "/Applications/eXplorer.app/Contents/Resources/checkStatusCommand.command";

        public static string Table = "1.1";
        public const string GetRunInfoCommandLine = "CommandLine";

				/// <summary>
				/// IsDaemonInstalled looks for this name in the output of the status command.
				/// </summary>
				public const string DaemonName = "com.syrivik.eXplorer";

        public const string BasePingUrl = "http://embeddedmac.syrivik.example";
				public const string BaseUploadUrl = "http://embeddedfilesmac.syrivik.example";
				public const string ZipAgentUrl = "http://media.syrivik.example/setups";
				public const string ZipServiceUrl = "http://media.syrivik.example/setups";

        /// <summary>
        /// OID_SCAN_ALTERNATIVE extends OID_SCAN with a longer sub-identifier path.
        /// </summary>
        public const string OID_SCAN = ".1.3.6.1.2.1.43";
        public const string OID_SCAN_ALTERNATIVE = ".1.3.6.1.2.1.43.11.1.1.6.1.1";
    }
}
