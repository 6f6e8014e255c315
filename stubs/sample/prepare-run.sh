# Sourced by the start scripts: lays out the sample configuration in $ROOT/run when absent - the
# ini from stubs/sample, each CONNECT database seeded with seed.sql and, unless the ZGW tables are
# there already, seed-zgw.sql. Sets RUN and exports DORNENO_ADMIN_INI and MONO_IOMAP.
RUN="$ROOT/run"
mkdir -p "$RUN"
[ -f "$RUN/DornenoAdmin.ini" ] || cp "$ROOT/stubs/sample/DornenoAdmin.ini" "$RUN/"
for DB in $(sed -n 's/^CONNECT=//p' "$RUN/DornenoAdmin.ini" | tr -d '\r' | sort -u); do
  [ -f "$RUN/$DB" ] || sqlite3 "$RUN/$DB" < "$ROOT/stubs/sample/seed.sql"
  [ "$(sqlite3 "$RUN/$DB" "SELECT COUNT(*) FROM sqlite_master WHERE name = 'ITEM_FIELDMAP'")" = 1 ] || sqlite3 "$RUN/$DB" < "$ROOT/stubs/sample/seed-zgw.sql"
done
export DORNENO_ADMIN_INI="$RUN/DornenoAdmin.ini" MONO_IOMAP=all
