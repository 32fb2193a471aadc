#!/usr/bin/env bash
# Builds and starts the example, which does the host's part and runs each job once.
set -eu
cd "$(dirname "$0")"
dotnet build example/Example.csproj -c Release -nologo -v q >/dev/null
xvfb-run -a mono example/bin/Release/net48/Example.exe
