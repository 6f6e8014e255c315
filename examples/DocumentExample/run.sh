#!/bin/bash
# Runs the document services example on the sample configuration in run/ at the project's root
# (shared with start-web.sh and start-editor.sh; created and seeded here as they do when absent).
set -e
ROOT="$(cd "$(dirname "$0")/../.." && pwd)"
. "$ROOT/stubs/sample/prepare-run.sh"
[ -f "$ROOT/examples/DocumentExample/bin/DocumentExample.exe" ] || dotnet build "$ROOT/examples/DocumentExample/DocumentExample.csproj" -c Release -nologo -v q
exec mono "$ROOT/examples/DocumentExample/bin/DocumentExample.exe" "$ROOT/Zgw/Zrc/Web"
