#!/bin/sh
# Starts HPInfoCenterEx (built by dotnet build or dotnet test) through a copy of the mono binary
# named after the program, so that its process carries the program's own name as on Windows and
# a second start finds the first one.
out="$(dirname "$0")/src/HPInfoCenterEx/bin/Debug/net48"
[ -x "$out/HPInfoCenterEx" ] || cp "$(readlink -f "$(command -v mono)")" "$out/HPInfoCenterEx"
exec "$out/HPInfoCenterEx" "$out/HPInfoCenterEx.exe" "$@"
