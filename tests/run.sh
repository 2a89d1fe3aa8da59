#!/bin/bash
# Builds the program and the tests, then runs all tests with Mono (under Xvfb where there is no display).
set -e
cd "$(dirname "$0")/.."
dotnet build tests/Diagdata.Tests -c Release -nologo -v q
RUNNER=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all
if [ -z "$DISPLAY" ]; then XVFB="xvfb-run -a"; fi
$XVFB mono "$RUNNER" tests/Diagdata.Tests/bin/Release/net48/Diagdata.Tests.dll -noshadow -parallel none "$@"
