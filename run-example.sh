#!/usr/bin/env bash
# Builds the example and the analytics-service stand-in, runs the example against the stand-in
# on a free local port with a temporary local folder, and prints what the stand-in received.
set -e
cd "$(dirname "$0")"

dotnet build stubs/AnalyticsServer/AnalyticsServer.csproj -nologo -v q
dotnet build example/Example.csproj -nologo -v q

PORT=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
WORK=$(mktemp -d)
dotnet stubs/AnalyticsServer/bin/Debug/net10.0/AnalyticsServer.dll "$PORT" > "$WORK/received.txt" 2> "$WORK/server.log" &
SERVER=$!
trap 'kill $SERVER 2> /dev/null || true; rm -rf "$WORK"' EXIT
for i in $(seq 50); do grep -q listening "$WORK/server.log" && break; sleep 0.2; done

mkdir "$WORK/local"
WELNEVIO_API_DOMAIN="http://127.0.0.1:$PORT" WINRT_LOCAL_FOLDER="$WORK/local" \
    dotnet example/bin/Debug/net10.0/Example.dll || STATUS=$?

echo "--- The analytics-service stand-in received:"
cat "$WORK/received.txt"
exit ${STATUS:-0}
