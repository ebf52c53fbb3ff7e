#!/bin/sh
# Lays the built app out as the bundle that Constants names: <folder>/eXplorer.app/Contents/{Info.plist,MacOS,MonoBundle,Resources}.
# Usage (after dotnet build src/eXplorer/eXplorer.csproj): src/eXplorer/install-app.sh [folder, default /Applications]
set -e
HERE="$(cd "$(dirname "$0")" && pwd)"
BUILD="$HERE/bin/Debug/net48"
CONTENTS="${1:-/Applications}/eXplorer.app/Contents"
mkdir -p "$CONTENTS/MacOS" "$CONTENTS/MonoBundle" "$CONTENTS/Resources"
find "$BUILD" -maxdepth 1 -type f -exec cp {} "$CONTENTS/MonoBundle/" \;
cp -p "$BUILD/Resources/"* "$CONTENTS/Resources/"
mv "$CONTENTS/Resources/Info.plist" "$CONTENTS/Info.plist"
# The launcher starts the app in its Resources folder, where the app finds its service scripts.
printf '#!/bin/sh\ncd "$(dirname "$0")/../Resources" && exec mono ../MonoBundle/eXplorer.exe "$@"\n' > "$CONTENTS/MacOS/eXplorer"
chmod +x "$CONTENTS/MacOS/eXplorer"
# macOS has launchctl; here its stand-in goes on the PATH.
command -v launchctl >/dev/null || cp "$HERE/../../stubs/launchctl/launchctl" /usr/local/bin/launchctl
echo "Installed $CONTENTS"
