#!/bin/sh
# Builds everything, then runs the tests under Mono inside Xvfb.
set -e
cd "$(dirname "$0")"
./build.sh
runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
MONO_IOMAP=all LD_PRELOAD="$PWD/bin/ttyshim.so" xvfb-run -a mono "$runner" bin/TunningModul.Tests.dll -noshadow -parallel none
