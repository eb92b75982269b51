#!/bin/sh
# Stand-in application server: builds stubs/server if needed, then runs it on 127.0.0.1.
# Usage: stubs/server/run.sh [options]   (defaults: remoting 17001, broadcast 17002, SMTP 17025,
#   database, files and spool under stubs/server/var; other options as in src/Program.cs, e.g. --init)
set -e
here=$(cd "$(dirname "$0")" && pwd)
if [ ! -f "$here/bin/standin-server.exe" ] || [ -n "$(find "$here/src" "$here/sql" "$here/files" "$here/../../lib.common/src" -newer "$here/bin/standin-server.exe" -type f | head -1)" ]; then
  dotnet build "$here/standin-server.csproj" -nologo -v q
fi
exec mono "$here/bin/standin-server.exe" --port 17001 --bc-port 17002 --smtp-port 17025 \
  --db "$here/var/standin.db" --files "$here/var/files" --spool "$here/var/spool" "$@"
