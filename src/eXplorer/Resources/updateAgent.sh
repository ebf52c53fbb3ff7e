#!/bin/sh
# Unpacks the downloaded agent update (MonoBundle.zip in the update folder) over the app and starts the app again.
APP="$(cd "$(dirname "$0")/../.." && pwd)"
UPDATE="${EXPLORER_ROOT:-/Users/Shared/com.syrivik.eXplorer}/temp/update/core"
sleep 2 # the app quits right after starting this
rm -rf "$UPDATE/EmbeddedMacCore"
unzip -o -q "$UPDATE/MonoBundle.zip" -d "$UPDATE/EmbeddedMacCore" || exit 1
cp -R "$UPDATE/EmbeddedMacCore/." "$APP/Contents/MonoBundle/"
exec "$APP/Contents/MacOS/eXplorer"
