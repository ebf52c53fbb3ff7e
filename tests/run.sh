#!/bin/bash
# Builds the solution, starts the printer stand-in (snmpd on 127.0.0.1:161) and runs every test
# with the xunit console runner under Xvfb. Ends with the line "N passed, N failed".
set -o pipefail
cd "$(dirname "$0")/.."
dotnet build Security.sln -v q -nologo || exit 1
kill -0 "$(cat /tmp/snmpd.pid 2>/dev/null)" 2>/dev/null ||
  snmpd -C -c "$PWD/stubs/snmpd/snmpd.conf" -Lf /dev/null -p /tmp/snmpd.pid udp:127.0.0.1:161 || exit 1
out=$(mktemp)
runner="$(find ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48 -name xunit.console.exe | head -1)"
xvfb-run -a mono "$runner" tests/Security.Tests/bin/Debug/net48/Security.Tests.dll -noshadow -noappdomain -parallel none "$@" | tee "$out"
code=$?
line=$(grep -E "Total: [0-9]+" "$out" | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$line"); failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$line")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$line"); skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$line")
[ -z "$line" ] && { echo "0 passed, 1 failed"; exit 1; }
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$code" -eq 0 ] && [ "$failed" -eq 0 ] && [ "$errors" -eq 0 ]
