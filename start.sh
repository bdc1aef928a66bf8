#!/bin/sh
# Starts the MC01 stand-in on a pseudo-terminal linked at the port path (default /dev/ttyUSB0),
# then TunningModul.exe; the stand-in ends when the program exits.
cd "$(dirname "$0")"
[ -f bin/TunningModul.exe ] || ./build.sh || exit 1
port=${1:-/dev/ttyUSB0}
socat PTY,link="$port",raw,echo=0 EXEC:"mono bin/MC01.exe" &
stand_in=$!
MONO_IOMAP=all LD_PRELOAD="$PWD/bin/ttyshim.so" mono bin/TunningModul.exe
kill $stand_in
