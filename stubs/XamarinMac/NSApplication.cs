// Stands in for the macOS host and AppKit's NSApplication: loads Info.plist and the storyboard, runs the window in the terminal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
    public class NSApplication : NSObject
    {
        public static NSApplication SharedApplication { get; } = new NSApplication();

        // What Terminate finally does; tests replace it so that the run only ends its loop.
        public static Action Exit = () => Environment.Exit(0);

        NSApplicationDelegate appDelegate;
        Assembly app;
        bool running;

        /// <summary>
        /// Does nothing here; in Xamarin.Mac, Init sets up the runtime and must come before other
        /// AppKit calls.
        /// </summary>
        public static void Init() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Main(string[] args)
        {
            // The bundle keeps its resources in Contents/Resources beside Contents/MonoBundle; a build output keeps them in Resources/.
            SharedApplication.app = Assembly.GetCallingAssembly();
            string dir = Path.GetDirectoryName(new Uri(SharedApplication.app.CodeBase).LocalPath);
            string resources = Directory.Exists(Path.Combine(dir, "..", "Resources")) ? Path.Combine(dir, "..", "Resources") : Path.Combine(dir, "Resources");
            string plist = Path.Combine(resources, "..", "Info.plist");
            var info = XDocument.Load(File.Exists(plist) ? plist : Path.Combine(resources, "Info.plist"))
                .Descendants("key").ToDictionary(k => k.Value, k => k.ElementsAfterSelf().First().Value);
            var storyboard = XDocument.Load(Path.Combine(resources, info["NSMainStoryboardFile"] + ".storyboard"));
            SharedApplication.Run(storyboard);
        }

        void Run(XDocument storyboard)
        {
            var byId = storyboard.Descendants().Where(e => e.Attribute("id") != null).ToDictionary(e => (string)e.Attribute("id"));
            var delegateOutlet = storyboard.Descendants("application").Elements("connections").Elements("outlet").First(o => (string)o.Attribute("property") == "delegate");
            appDelegate = (NSApplicationDelegate)Create(byId[(string)delegateOutlet.Attribute("destination")]);

            // The initial controller is the window's controller; its content is the view controller.
            var window = byId[(string)storyboard.Root.Attribute("initialViewController")];
            var scene = byId[(string)window.Descendants("segue").First(s => (string)s.Attribute("relationship") == "window.shadowedContentViewController").Attribute("destination")];
            var controller = (NSViewController)Create(scene, IntPtr.Zero);

            var objects = new Dictionary<string, NSObject>();
            var views = new List<NSView>();
            foreach (var e in scene.Descendants())
            {
                string id = (string)e.Attribute("id");
                if (e.Name == "textField")
                {
                    var cell = e.Element("textFieldCell");
                    views.Add((NSView)(objects[id] = new NSTextField { Name = (string)e.Attribute("identifier") ?? id, StringValue = (string)cell?.Attribute("title") ?? "", Editable = (string)cell?.Attribute("editable") == "YES", Hidden = (string)e.Attribute("hidden") == "YES" }));
                }
                else if (e.Name == "button")
                {
                    var cell = e.Element("buttonCell");
                    var button = new NSButton { Name = (string)e.Attribute("identifier") ?? id, Title = (string)cell?.Attribute("title") ?? "", Hidden = (string)e.Attribute("hidden") == "YES" };
                    views.Add((NSView)(objects[id] = button));
                    if (cell != null)
                        objects[(string)cell.Attribute("id")] = new NSButtonCell { Title = button.Title };
                    var action = e.Elements("connections").Elements("action").FirstOrDefault();
                    if (action != null)
                    {
                        button.Selector = (string)action.Attribute("selector");
                        var method = controller.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                            .First(m => m.GetCustomAttribute<ActionAttribute>()?.Selector == button.Selector);
                        button.Activated = sender => method.Invoke(controller, new object[] { sender });
                    }
                }
            }
            // Only text fields, buttons and button cells are created here, so an outlet to any
            // other storyboard object throws KeyNotFoundException, where AppKit would connect it.
            foreach (var outlet in scene.Elements("connections").Elements("outlet"))
                controller.GetType().GetProperty((string)outlet.Attribute("property"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .SetValue(controller, objects[(string)outlet.Attribute("destination")]);

            controller.ViewDidLoad();
            appDelegate.DidFinishLaunching(new NSNotification());
            string title = controller.Title ?? (string)window.Element("window")?.Attribute("title");

            // The window: the user types a field's name and its text, or a shown button's title (or its action, e.g. "ViewLogButtonClick:").
            running = true;
            while (running)
            {
                Console.WriteLine("+-- " + title + " --");
                foreach (var view in views.Where(v => !v.Hidden))
                {
                    if (view is NSTextField field)
                        Console.WriteLine("| " + field.Name + ": " + (field.Editable ? "[" + field.StringValue + "]" : field.StringValue) + (field.TextColor != null ? " (" + field.TextColor + ")" : ""));
                }
                Console.WriteLine("| " + string.Join(" ", views.OfType<NSButton>().Where(b => !b.Hidden).Select(b => "[" + b.Title + "]")));
                Console.WriteLine("+--");

                string line = Console.In.ReadLine();
                if (line == null)
                {
                    // End of input closes the window.
                    controller.ViewDidDisappear();
                    break;
                }
                line = line.Trim();
                var clicked = views.OfType<NSButton>().FirstOrDefault(b => !b.Hidden && (b.Title == line || b.Selector == line));
                int space = line.IndexOf(' ');
                var typed = views.OfType<NSTextField>().FirstOrDefault(f => !f.Hidden && f.Editable && f.Name == (space < 0 ? line : line.Substring(0, space)));
                if (clicked != null)
                    clicked.Activated?.Invoke(clicked);
                else if (typed != null)
                    typed.StringValue = space < 0 ? "" : line.Substring(space + 1);
                else if (line.Length > 0)
                    Console.WriteLine("Type a field's name and its text, or a button's title.");
            }
            running = false;
        }

        NSObject Create(XElement element, params object[] args)
        {
            // A storyboard names a class by its [Register] name.
            string name = (string)element.Attribute("customClass");
            var type = app.GetTypes().First(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == name);
            return (NSObject)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
        }

        public void Terminate(NSObject sender)
        {
            running = false;
            appDelegate?.WillTerminate(new NSNotification());
            Exit();
        }
    }
}
