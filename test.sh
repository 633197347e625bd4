#!/usr/bin/env bash
# Builds the solution and runs every test under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build XmlValidator.sln -nologo -v quiet
runner="$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# A larger nursery leaves few collections to fall within a test (see README, Under Mono).
MONO_GC_PARAMS=nursery-size=64m MONO_IOMAP=all xvfb-run -a mono "$runner" bin/Tests.dll -parallel none -noshadow
