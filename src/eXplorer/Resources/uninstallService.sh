#!/bin/sh
# Unloads and removes the launchd daemon com.syrivik.eXplorer.
PLIST="${LAUNCHD_DIR:-/Library/LaunchDaemons}/com.syrivik.eXplorer.plist"
launchctl unload "$PLIST"
rm -f "$PLIST"
echo "$(date) eXplorer service uninstalled."
