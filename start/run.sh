#!/bin/bash
# Starts the stand-in backend on 127.0.0.1:5080 (or $PORT) with the sample data and the stand-in poker server on
# 127.0.0.1:5090 (or $POKER_PORT; one house player sits at its table), then the program with the given arguments
# (--mode host|server|client, --scene NAME, --script FILE, --seconds N, ...); stops both servers when the program ends.
set -u
cd "$(dirname "$0")/.."
art=${ART:-/tmp/world-build}
port=${PORT:-5080}
pport=${POKER_PORT:-5090}
dotnet build stubs/Backend/Backend.csproj --artifacts-path "$art" -v q -clp:NoSummary >/dev/null || exit 1
dotnet build stubs/PokerServer/PokerServer.csproj --artifacts-path "$art" -v q -clp:NoSummary >/dev/null || exit 1
dotnet build start/Start.csproj --artifacts-path "$art" -v q -clp:NoSummary >/dev/null || exit 1
dotnet "$art/bin/Backend/debug/Backend.dll" --urls http://127.0.0.1:$port --data stubs/Backend/sample-data.json >/tmp/world-backend-$port.log 2>&1 &
backend=$!
dotnet "$art/bin/PokerServer/debug/PokerServer.dll" --urls http://127.0.0.1:$pport --HousePlayers 1 >/tmp/world-poker-$pport.log 2>&1 &
poker=$!
trap 'kill $backend $poker 2>/dev/null' EXIT
for i in $(seq 1 50); do
    curl -s -o /dev/null http://127.0.0.1:$port/api/v1/game/editor/material/materialRangeMeters && break
    sleep 0.2
done
dotnet "$art/bin/Start/debug/Start.dll" --backend http://127.0.0.1:$port --poker ws://127.0.0.1:$pport/ "$@"
status=$?
# What the stand-in backend answered during the run (its first request is the readiness check above).
echo "--- stand-in backend: requests answered ---"
grep -E '^[A-Z]+ /' /tmp/world-backend-$port.log | sed 1d
# What the stand-in table server did, when the table was used.
if grep -q ' open #' /tmp/world-poker-$pport.log; then
    echo "--- stand-in table server ---"
    sed 1d /tmp/world-poker-$pport.log
fi
exit $status
