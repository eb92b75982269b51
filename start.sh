#!/bin/sh
# Starts the stand-in application server (stubs/server/run.sh) in the background, waits for its
# READY line, then runs the client from its output folder (under Xvfb when there is no DISPLAY).
# The server stops when the client exits.
set -e
cd "$(dirname "$0")"
ROOT=$(pwd)
BIN=$ROOT/obmeno/bin/Debug
[ -f "$BIN/obmeno.exe" ] || dotnet build "$ROOT/obmeno/obmeno.csproj"

# the printer's stand-in (a CUPS PDF printer) when no printer is installed and this user may set one up
[ "$(id -u)" -ne 0 ] || sh "$ROOT/stubs/printer/setup.sh"

LOG=$(mktemp /tmp/standin-server.XXXXXX.log)
sh "$ROOT/stubs/server/run.sh" >"$LOG" 2>&1 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT INT TERM
i=0
until grep -q '^READY' "$LOG"; do
    if ! kill -0 $SERVER 2>/dev/null || [ $i -ge 600 ]; then
        cat "$LOG"; echo "stand-in server did not start"; exit 1
    fi
    i=$((i + 1)); sleep 0.5
done
echo "stand-in server: $(grep '^READY' "$LOG") (log $LOG)"

cd "$BIN"
export MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then
    mono obmeno.exe "$@"
else
    xvfb-run -a mono obmeno.exe "$@"
fi
