/*
 * Redirects every settable static string path in Constants that lies under the app root into a
 * fresh temporary folder, creates the folders the workflow writes to, and starts a PortalServer
 * inside that folder, asking for port 0. It then writes the given lines to runinfo.txt for the
 * server. Tests build Workflow objects aimed at that server through Workflow() and read Uploads
 * and Calls afterwards. Dispose stops the server, writes every saved field value back and deletes
 * the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using eXplorer;
using eXplorer.Core;
using Portal;

namespace Security.Tests.Explorer
{
    /// <summary>Points Constants' paths at a temporary folder and starts the portal stand-in on a free port; Dispose restores.</summary>
    public sealed class ExplorerEnv : IDisposable
    {
        /// <summary>
        /// Only non-literal fields are taken, because const fields cannot be set through
        /// reflection.
        /// </summary>
        static readonly FieldInfo[] Paths = typeof(Constants).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => !f.IsLiteral && f.FieldType == typeof(string)).ToArray();
        /// <summary>
        /// The snapshot is taken as the object is built, before the constructor rewrites anything,
        /// and Paths and saved share one index order for Dispose.
        /// </summary>
        readonly object[] saved = Paths.Select(f => f.GetValue(null)).ToArray();
        public readonly string Root = Path.Combine(Path.GetTempPath(), "explorer-" + Guid.NewGuid().ToString("N"));
        public readonly PortalServer Portal;

        public ExplorerEnv(params string[] runInfo)
        {
            string oldRoot = Constants.AppRootPath;
            // Fields outside the old root keep their values.
            foreach (FieldInfo f in Paths.Where(f => ((string)f.GetValue(null)).StartsWith(oldRoot)))
            {
                // Only the root prefix is swapped, so the part after it stays, e.g. a "<old
                // root>\Log" path becomes Root + "\Log".
                f.SetValue(null, Root + ((string)f.GetValue(null)).Substring(oldRoot.Length));
            }
            foreach (string dir in new[] { Constants.ConfigPath, Constants.LogPath, Constants.WalkFilesPath, Constants.ZipFilePath, Constants.LogZipFilePath, Constants.XmlFilePath, Constants.UpdateAgentPath })
            {
                Directory.CreateDirectory(dir);
            }
            Portal = new PortalServer(Path.Combine(Root, "portal"), 0);
            Portal.Start();
            File.WriteAllLines(Path.Combine(Portal.Folder, "runinfo.txt"), runInfo);
        }

        public string Uploads => Path.Combine(Portal.Folder, "uploads");
        public string Calls => File.ReadAllText(Path.Combine(Portal.Folder, "calls.log"));

        public Workflow Workflow(string updateKey = null, string proxyPort = null)
        {
            // proxyPort defaults to the running portal's port; passing an explicit one lets a test
            // aim at a server it has already stopped.
            return new Workflow("TESTHOST", "6f1c2d4e-0000-4000-8000-000000000001", "CUST", "local-1", updateKey, null, null, "127.0.0.1", proxyPort ?? Portal.Port.ToString(), true);
        }

        public void Dispose()
        {
            Portal.Stop();
            for (int i = 0; i < Paths.Length; i++) Paths[i].SetValue(null, saved[i]);
            // The delete is recursive and removes the portal folder along with the redirected
            // paths.
            Directory.Delete(Root, true);
        }
    }
}
