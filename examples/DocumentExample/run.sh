#!/bin/bash
# Runs the document services example on the sample configuration in /work/main/run (shared with
# start-web.sh and start-editor.sh; created and seeded here as they do when absent).
set -e
ROOT="$(cd "$(dirname "$0")/../.." && pwd)"
RUN="$ROOT/run"
mkdir -p "$RUN"
[ -f "$RUN/DornenoAdmin.ini" ] || cp "$ROOT/stubs/sample/DornenoAdmin.ini" "$RUN/"
for DB in $(sed -n 's/^CONNECT=//p' "$RUN/DornenoAdmin.ini" | tr -d '\r' | sort -u); do
  [ -f "$RUN/$DB" ] || sqlite3 "$RUN/$DB" < "$ROOT/stubs/sample/seed.sql"
  [ "$(sqlite3 "$RUN/$DB" "SELECT COUNT(*) FROM sqlite_master WHERE name = 'ITEM_FIELDMAP'")" = 1 ] || sqlite3 "$RUN/$DB" < "$ROOT/stubs/sample/seed-zgw.sql"
done
[ -f "$ROOT/examples/DocumentExample/bin/DocumentExample.exe" ] || dotnet build "$ROOT/examples/DocumentExample/DocumentExample.csproj" -c Release -nologo -v q
MONO_IOMAP=all exec mono "$ROOT/examples/DocumentExample/bin/DocumentExample.exe" "$ROOT/003_DornenoZgwZrcWebControllers"
