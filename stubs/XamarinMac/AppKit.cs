// Stands in for Xamarin.Mac's AppKit namespace: the controls the app uses, shown and worked in the terminal.
using System;
using System.Diagnostics;
using System.IO;
using Foundation;

namespace AppKit
{
    public class NSView : NSObject
    {
        public bool Hidden { get; set; }
        internal string Name;
    }

    public class NSTextField : NSView
    {
        public string StringValue { get; set; } = "";
        public NSColor TextColor { get; set; }
        internal bool Editable;
    }

    public class NSButton : NSView
    {
        public string Title { get; set; } = "";
        internal string Selector;
        internal Action<NSObject> Activated;
    }

    public class NSButtonCell : NSObject
    {
        public string Title { get; set; } = "";
    }

    public class NSColor : NSObject
    {
        readonly string name;
        NSColor(string name) { this.name = name; }
        public static NSColor Red { get; } = new NSColor("red");
        public static NSColor Green { get; } = new NSColor("green");
        public override string ToString() => name;
    }

    public class NSViewController : NSObject
    {
        public NSViewController(IntPtr handle) : base(handle) { }
        public string Title { get; set; }
        public virtual NSObject RepresentedObject { get; set; }
        public virtual void ViewDidLoad() { }
        public virtual void ViewDidDisappear() { }
    }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification) { }
        public virtual void WillTerminate(NSNotification notification) { }
    }

    public class NSWorkspace : NSObject
    {
        public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();

        // A .command/.sh file runs (as Terminal would run it); any other file is printed (as its app would show it).
        public bool OpenFile(string fullPath)
        {
            if (!File.Exists(fullPath))
            {
                Console.WriteLine("The file \"" + fullPath + "\" couldn't be opened because there is no such file.");
                return false;
            }
            if (fullPath.EndsWith(".command") || fullPath.EndsWith(".sh"))
            {
                // Unlike NSWorkspace.OpenFile, which hands the file to another app and returns at
                // once, this runs the script itself and blocks until it ends.
                var process = Process.Start(new ProcessStartInfo("/bin/sh", "\"" + fullPath + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
                Console.Write(process.StandardOutput.ReadToEnd());
                process.WaitForExit();
            }
            else
            {
                Console.Write(File.ReadAllText(fullPath));
            }
            return true;
        }
    }
}
