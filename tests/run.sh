#!/usr/bin/env bash
# Builds the solution and runs every test under Mono inside Xvfb, in a new empty
# LocalApplicationData (XDG_DATA_HOME), then prints "P passed, F failed". Exits non-zero when the
# build fails or a test fails.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build BusinessBook.slnx -nologo -v q -clp:ErrorsOnly
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
export XDG_DATA_HOME=$(mktemp -d)
log=$(mktemp)
status=0
xvfb-run -a timeout 1200 mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/BusinessBook.Tests/bin/Debug/net48/BusinessBook.Tests.dll -noappdomain | tee "$log" || status=$?
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' "$log" | tail -n 1)
read -r total errors failed skipped <<< "$(echo "$summary" | tr -dc '0-9 ' | tr -s ' ')"
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
exit $status
