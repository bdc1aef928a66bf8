#!/bin/sh
# Builds the program, its stand-ins and the tests into bin/.
set -e
cd "$(dirname "$0")"
dotnet build tests/TunningModul.Tests.csproj
dotnet build stubs/MC01/MC01.csproj
gcc -Wall -shared -fPIC -o bin/libcoredll.so stubs/coredll/coredll.c
gcc -Wall -shared -fPIC -o bin/ttyshim.so stubs/MC01/ttyshim.c -ldl
