#!/usr/bin/env bash
# Builds, starts what the tests need, and runs the tests under Mono.
set -euo pipefail
source "$(dirname "$0")/services.sh"
cd "$ROOT"
dotnet build lorleRix.sln -c Debug
dotnet build stubs/SqlServer/SqlServer.csproj -c Release
trap stop_started EXIT
start_all
export LORLERIX_URL="http://127.0.0.1:$WEB_PORT/"
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
status=0
mono "$runner" tests/bin/Debug/lorleRix.Tests.dll -parallel none -xml "$RUN/tests.xml" || status=$?
python3 - "$RUN/tests.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse(sys.argv[1]).getroot().find("assembly")
print(f"{a.get('passed')} passed, {int(a.get('failed')) + int(a.get('errors') or 0)} failed, {a.get('skipped')} skipped")
PY
exit $status
