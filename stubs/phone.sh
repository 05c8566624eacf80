#!/usr/bin/env bash
# Stands in for the phone (no phone head is here): builds the console phone and the backend
# replacement, starts the backend on 127.0.0.1:$PORT and runs the app against it in this terminal.
# Run from anywhere: bash stubs/phone.sh
set -euo pipefail
cd "$(dirname "$0")/.."
PORT="${PORT:-5080}"

for project in stubs/Phone stubs/Backend; do
    if ! log=$(dotnet build "$project" -nologo -v q 2>&1); then
        echo "$log" >&2
        exit 1
    fi
done

dotnet stubs/Backend/bin/Debug/net10.0/Backend.dll --urls "http://127.0.0.1:$PORT" >/dev/null 2>&1 &
BACKEND=$!
trap 'kill "$BACKEND" 2>/dev/null || true' EXIT

for _ in $(seq 1 100); do
    if curl -fs "http://127.0.0.1:$PORT/api/company" >/dev/null 2>&1; then break; fi
    if ! kill -0 "$BACKEND" 2>/dev/null; then echo "El backend no arrancó" >&2; exit 1; fi
    sleep 0.2
done

export API_URL="http://127.0.0.1:$PORT/api"
export GRAPH_URL="http://127.0.0.1:$PORT/v1.0"
dotnet stubs/Phone/bin/Debug/net10.0/Phone.dll
