#!/usr/bin/env bash
# The test command: fresh .run, build, start everything (start.sh), run the xunit tests against the site, stop.
cd "$(dirname "$0")"
export DOTNET_NOLOGO=1 DOTNET_CLI_TELEMETRY_OPTOUT=1 MSBUILDDISABLENODEREUSE=1 DOTNET_CLI_USE_MSBUILD_SERVER=0
build() { dotnet build "$1" -nologo -v q -p:UseSharedCompilation=false || exit 1; }
rm -rf .run
build src/BillingSite.csproj
[ -f stubs/tds/TdsStandIn.csproj ] && build stubs/tds/TdsStandIn.csproj
build tests/BillingSite.Tests.csproj
mkdir -p .run/logs
./start.sh > .run/logs/start.log 2>&1 &
pid=$!
stop() { kill "$pid" 2>/dev/null; wait "$pid"; }
trap 'stop; exit 130' INT TERM
for _ in $(seq 600); do
    grep -q '^Site:' .run/logs/start.log && break
    kill -0 "$pid" 2>/dev/null || break
    sleep 1
done
cat .run/logs/start.log
grep -q '^Site:' .run/logs/start.log || { stop; exit 1; }
SITE_URL=http://127.0.0.1:8080/ REPO_ROOT=$PWD dotnet test tests/BillingSite.Tests.csproj --no-build -nologo
rc=$?
stop
tail -n 1 .run/logs/start.log
exit $rc
