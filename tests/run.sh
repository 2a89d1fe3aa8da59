#!/bin/bash
# Builds the program and the tests, then runs all tests with Mono (under Xvfb where there is no display).
set -e
cd "$(dirname "$0")/.."
dotnet build tests/Diagdata.Tests -c Release -nologo -v q
RUNNER=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all
if [ -z "$DISPLAY" ]; then XVFB="xvfb-run -a"; fi
set -o pipefail
LOG=$(mktemp)
$XVFB mono "$RUNNER" tests/Diagdata.Tests/bin/Release/net48/Diagdata.Tests.dll -noshadow -parallel none "$@" | tee "$LOG"
# the plain closing line: N passed, N failed
awk '/Total:/ { gsub(",", ""); for (i = 1; i <= NF; i++) { if ($i == "Total:") t = $(i+1); if ($i == "Errors:") e = $(i+1); if ($i == "Failed:") f = $(i+1) } }
     END { print (t - e - f) " passed, " (e + f) " failed" }' "$LOG"
