#!/bin/bash
# Starts the stand-in backend on 127.0.0.1:5080 (or $PORT) with the sample data, then the program with the given
# arguments (--mode host|server, --script FILE, --seconds N, ...); stops the backend when the program ends.
set -u
cd "$(dirname "$0")/.."
art=${ART:-/tmp/world-build}
port=${PORT:-5080}
dotnet build stubs/Backend/Backend.csproj --artifacts-path "$art" -v q -clp:NoSummary >/dev/null || exit 1
dotnet build start/Start.csproj --artifacts-path "$art" -v q -clp:NoSummary >/dev/null || exit 1
dotnet "$art/bin/Backend/debug/Backend.dll" --urls http://127.0.0.1:$port --data stubs/Backend/sample-data.json >/tmp/world-backend-$port.log 2>&1 &
backend=$!
trap 'kill $backend 2>/dev/null' EXIT
for i in $(seq 1 50); do
    curl -s -o /dev/null http://127.0.0.1:$port/api/v1/game/editor/material/materialRangeMeters && break
    sleep 0.2
done
dotnet "$art/bin/Start/debug/Start.dll" --backend http://127.0.0.1:$port "$@"
