#!/bin/sh
# Installs the eXplorer agent as the launchd daemon com.syrivik.eXplorer, which runs "eXplorer daemon" every hour.
APP="$(cd "$(dirname "$0")/../.." && pwd)"
PLIST="${LAUNCHD_DIR:-/Library/LaunchDaemons}/com.syrivik.eXplorer.plist"
mkdir -p "$(dirname "$PLIST")"
cat > "$PLIST" <<PLIST
<?xml version="1.0" encoding="UTF-8"?>
<plist version="1.0">
<dict>
	<key>Label</key>
	<string>com.syrivik.eXplorer</string>
	<key>ProgramArguments</key>
	<array>
		<string>$APP/Contents/MacOS/eXplorer</string>
		<string>daemon</string>
	</array>
	<key>StartInterval</key>
	<integer>3600</integer>
</dict>
</plist>
PLIST
launchctl unload "$PLIST" 2>/dev/null
launchctl load "$PLIST" && echo "eXplorer service installed."
