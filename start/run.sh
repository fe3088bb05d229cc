#!/bin/bash
# Starts the stand-in backend on 127.0.0.1:5080 with the sample data, then the program with the given
# arguments (--mode host|server, --script FILE, --seconds N, ...); stops the backend when the program ends.
set -u
cd "$(dirname "$0")/.."
art=${ART:-/tmp/world-build}
dotnet build stubs/Backend/Backend.csproj --artifacts-path "$art" -v q -clp:NoSummary >/dev/null || exit 1
dotnet build start/Start.csproj --artifacts-path "$art" -v q -clp:NoSummary >/dev/null || exit 1
dotnet "$art/bin/Backend/debug/Backend.dll" --urls http://127.0.0.1:5080 --data stubs/Backend/sample-data.json >/tmp/world-backend.log 2>&1 &
backend=$!
trap 'kill $backend 2>/dev/null' EXIT
for i in $(seq 1 50); do
    curl -s -o /dev/null http://127.0.0.1:5080/api/v1/game/editor/material/materialRangeMeters && break
    sleep 0.2
done
dotnet "$art/bin/Start/debug/Start.dll" --backend http://127.0.0.1:5080 "$@"
