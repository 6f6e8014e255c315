#!/bin/bash
# Starts the case-registration API (Zgw/Zrc/Web, built by build-and-test.sh or dotnet build) under
# fastcgi-mono-server4 (127.0.0.1:9000) behind nginx (http://127.0.0.1:8080), on the sample
# configuration in run/ at the project's root, shared with start-editor.sh (created and seeded
# when absent).
# `start-web.sh stop` stops both.
set -e
ROOT="$(cd "$(dirname "$0")/../.." && pwd)"
RUN="$ROOT/run"
WEB="$ROOT/Zgw/Zrc/Web"
stop() {
  for P in nginx fastcgi; do
    [ -f "$RUN/$P.pid" ] && kill "$(cat "$RUN/$P.pid")" 2>/dev/null || true
    rm -f "$RUN/$P.pid"
  done
}
stop
[ "$1" = "stop" ] && exit 0
[ -f "$WEB/bin/Dorneno.Zgw.Web.dll" ] || { echo "Build first: dotnet build Dorneno.slnx -c Release" >&2; exit 1; }
. "$ROOT/stubs/sample/prepare-run.sh"
mkdir -p "$RUN/nginx"
cat > "$RUN/nginx/nginx.conf" <<CONF
pid $RUN/nginx.pid;
error_log $RUN/nginx/error.log;
events { worker_connections 64; }
http {
  access_log $RUN/nginx/access.log;
  client_body_temp_path $RUN/nginx/body;
  fastcgi_temp_path $RUN/nginx/fastcgi;
  proxy_temp_path $RUN/nginx/proxy;
  uwsgi_temp_path $RUN/nginx/uwsgi;
  scgi_temp_path $RUN/nginx/scgi;
  server {
    listen 127.0.0.1:8080;
    root $WEB;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:9000;
    }
  }
}
CONF
nohup fastcgi-mono-server4 /applications=/:"$WEB" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
nginx -e "$RUN/nginx/error.log" -c "$RUN/nginx/nginx.conf"
for i in $(seq 1 60); do
  case "$(curl -s -o /dev/null -m 30 -w '%{http_code}' http://127.0.0.1:8080/zrcapi/v1/zaken)" in 000|502|504) ;; *) echo "ZGW API at http://127.0.0.1:8080/zrcapi/v1"; exit 0 ;; esac
  sleep 1
done
echo "The API did not answer; see $RUN/fastcgi.log" >&2
exit 1
