#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests with xunit's console runner under Mono and
# Xvfb (a display is needed for the forms).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build src/CAN_Center.csproj
dotnet build tests/CAN_Center.Tests/CAN_Center.Tests.csproj
dotnet build examples/SystemIcons/SystemIcons.csproj
cd tests/CAN_Center.Tests/bin
# libptyioctl.so lets Mono's SerialPort open the serial OBD adapter stand-in's pty (stubs/obd).
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x900x24" env LD_PRELOAD="$PWD/libptyioctl.so" mono xunit.console.exe CAN_Center.Tests.dll -noappdomain -parallel none
