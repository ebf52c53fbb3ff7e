// Stands in for Xamarin.Mac's Security.Authorization: runs the tool as this (root) user through /bin/sh.
using System;
using System.Diagnostics;

namespace Security
{
    [Flags]
    public enum AuthorizationFlags { Defaults = 0 }

    public class Authorization : IDisposable
    {
        public static Authorization Create(AuthorizationFlags flags) => new Authorization();

        // The arguments join the command line as they are, so ">> file 2>&1" redirects and "&" runs it in the background.
        public int ExecuteWithPrivileges(string pathToTool, AuthorizationFlags flags, string[] args)
        {
            string command = (pathToTool + " " + string.Join(" ", args)).Replace("\\", "\\\\").Replace("\"", "\\\"");
            var process = Process.Start(new ProcessStartInfo("/bin/sh", "-c \"" + command + "\"") { UseShellExecute = false });
            process.WaitForExit();
            return process.ExitCode;
        }

        public void Dispose() { }
    }
}
