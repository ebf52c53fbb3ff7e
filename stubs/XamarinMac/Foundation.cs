// Stands in for Xamarin.Mac's Foundation namespace: NSObject, the binding attributes, NSTask/NSPipe running a program.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutletAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : Attribute
    {
        public ActionAttribute(string selector) { Selector = selector; }
        public string Selector { get; }
    }

    public class NSObject : IDisposable
    {
        public NSObject() { }
        public NSObject(IntPtr handle) { }
        /// <summary>
        /// Both the handle constructor and Dispose do nothing here; Xamarin.Mac's NSObject wraps a
        /// native object that Dispose releases.
        /// </summary>
        public void Dispose() { }
    }

    public class NSNotification : NSObject { }

    public class NSData : NSObject
    {
        readonly byte[] bytes;
        internal NSData(byte[] bytes) { this.bytes = bytes; }
        public override string ToString() => Encoding.UTF8.GetString(bytes);
    }

    public class NSFileHandle : NSObject
    {
        internal Func<byte[]> Read;
        public NSData ReadDataToEndOfFile() => new NSData(Read?.Invoke() ?? new byte[0]);
    }

    public class NSPipe : NSObject
    {
        public NSFileHandle ReadHandle { get; } = new NSFileHandle();
    }

    public class NSTask : NSObject
    {
        Process process;
        public string LaunchPath { get; set; }
        public string[] Arguments { get; set; } = new string[0];
        public NSObject StandardOutput { get; set; }

        public void Launch()
        {
            var pipe = StandardOutput as NSPipe;
            // Arguments become one quoted command line, unlike NSTask, which passes each array
            // element to the program as its own argument.
            process = Process.Start(new ProcessStartInfo(LaunchPath, string.Join(" ", Arguments.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")))
            { UseShellExecute = false, RedirectStandardOutput = pipe != null });
            if (pipe != null)
            {
                // Read while the program runs, as a pipe does, so a full pipe can't stall it.
                var buffer = new MemoryStream();
                var copy = process.StandardOutput.BaseStream.CopyToAsync(buffer);
                pipe.ReadHandle.Read = () => { copy.Wait(); return buffer.ToArray(); };
            }
        }

        public void WaitUntilExit() => process.WaitForExit();
    }
}
