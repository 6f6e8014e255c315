#!/bin/bash
# Starts the configuration editor with the sample configuration in run/ at the project's root
# (created and seeded on the first start). Arguments are passed on (e.g. <section> <token> [UseAdfs]).
set -e
ROOT="$(cd "$(dirname "$0")/../.." && pwd)"
. "$ROOT/stubs/sample/prepare-run.sh"
export FONTCONFIG_FILE="$ROOT/stubs/sample/fonts.conf"
mkdir -p "$RUN/web"
[ -f "$RUN/web/web.config" ] || cp "$ROOT/stubs/sample/web.config" "$RUN/web/"
cd "$ROOT"
if [ -z "$DISPLAY" ]; then
  exec xvfb-run -a mono DrataNo/bin/Release/net48/DrataNo.exe "$@"
fi
exec mono DrataNo/bin/Release/net48/DrataNo.exe "$@"
