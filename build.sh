#!/usr/bin/env bash
# Builds every project and runs every test under Mono (windows under Xvfb) inside the test hosts'
# gt-prog namespace (stubs/netns.sh), which it brings up and takes down.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build GarnoTor.slnx -nologo -v q
export MONO_IOMAP=all
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
trap 'sh stubs/netns.sh down' EXIT
sh stubs/netns.sh up
ip netns exec gt-prog xvfb-run -a mono "$runner" tests/*/bin/Debug/net48/*.Tests.dll -noshadow -parallel none
