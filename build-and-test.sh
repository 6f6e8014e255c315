#!/bin/bash
# Builds every project and runs all tests (the README's build-and-test command).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Dorneno.slnx -c Release -nologo -v q
export MONO_IOMAP=all
timeout 1800 xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/Release/net48/Dorneno.Tests.dll -parallel none
