/*
 * Registers the application delegate under the name AppDelegate; its constructor and launch and
 * terminate hooks are empty.
 */
using Foundation;
using AppKit;

namespace eXplorer
{
    [Register("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
		{
			public AppDelegate()
			{
			}

			public override void DidFinishLaunching(NSNotification notification)
			{
			}

			public override void WillTerminate(NSNotification notification)
			{
			}
    	}
	}
