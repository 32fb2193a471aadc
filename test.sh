#!/usr/bin/env bash
# Builds the product, the stand-in and the tests, runs every test under Mono and Xvfb,
# and ends with the line "N passed, N failed".
set -u
cd "$(dirname "$0")"
if ! dotnet build tests/Recipe.Tests.csproj -c Release -nologo -v q; then
    echo "0 passed, 1 failed"
    exit 1
fi
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
results=tests/bin/results.xml
rm -f "$results"
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/bin/Release/net48/Recipe.Tests.dll -noshadow -xml "$results"
python3 - "$results" <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    assemblies = ET.parse(sys.argv[1]).getroot().findall("assembly")
except (OSError, ET.ParseError):
    assemblies = []
passed = sum(int(a.get("passed", 0)) for a in assemblies)
failed = sum(int(a.get("failed", 0)) + int(a.get("errors", 0)) for a in assemblies) or (0 if assemblies else 1)
print(f"{passed} passed, {failed} failed")
sys.exit(1 if failed or not passed else 0)
PY
