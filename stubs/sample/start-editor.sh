#!/bin/bash
# Starts the configuration editor with the sample configuration in /work/main/run (created and
# seeded on the first start). Arguments are passed on (e.g. <section> <token> [UseAdfs]).
set -e
ROOT="$(cd "$(dirname "$0")/../.." && pwd)"
RUN="$ROOT/run"
mkdir -p "$RUN"
[ -f "$RUN/DornenoAdmin.ini" ] || cp "$ROOT/stubs/sample/DornenoAdmin.ini" "$RUN/"
for DB in $(sed -n 's/^CONNECT=//p' "$RUN/DornenoAdmin.ini" | tr -d '\r' | sort -u); do
  [ -f "$RUN/$DB" ] || sqlite3 "$RUN/$DB" < "$ROOT/stubs/sample/seed.sql"
done
mkdir -p "$RUN/web"
[ -f "$RUN/web/web.config" ] || cp "$ROOT/stubs/sample/web.config" "$RUN/web/"
export DORNENO_ADMIN_INI="$RUN/DornenoAdmin.ini" MONO_IOMAP=all
cd "$ROOT"
if [ -z "$DISPLAY" ]; then
  exec xvfb-run -a mono 001_DrataNo/bin/Release/net48/DrataNo.exe "$@"
fi
exec mono 001_DrataNo/bin/Release/net48/DrataNo.exe "$@"
