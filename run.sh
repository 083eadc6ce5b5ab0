#!/usr/bin/env bash
# ZallaZa: build, start, stop and test, all on 127.0.0.1.
#   ./run.sh build   builds src/ (the web application) and the stand-ins in stubs/
#   ./run.sh start   builds when needed, starts the stand-ins, the mail sink, Xvfb, fastcgi-mono-server4 and nginx
#   ./run.sh stop    stops what start started
#   ./run.sh test    start, the tests in tests/, stop
# ZZ_OFFSET (default 0) moves every port by that much, so that two copies can run side by side:
# nginx 8080, fastcgi 9000, Web API stand-in 8090, SQL Server stand-in 1433, mail sink 2525, X display :90.
set -euo pipefail
ROOT=$(cd "$(dirname "$0")" && pwd)
O=${ZZ_OFFSET:-0}
export ZZ_PORT=$((8080 + O)) ZZ_FCGI_PORT=$((9000 + O)) ZZ_WA_PORT=$((8090 + O)) ZZ_SQL_PORT=$((1433 + O)) ZZ_SMTP_PORT=$((2525 + O))
export DISPLAY=:$((90 + O / 100))
RUN=$ROOT/run/$O
export ZZ_URL=http://127.0.0.1:$ZZ_PORT/ ZZ_CORREOS=$RUN/correo.log

build() {
    dotnet build "$ROOT/src/ZallaZa.csproj" -nologo -v q
    for p in "$ROOT"/stubs/*/*.csproj; do dotnet build "$p" -nologo -v q -o "$(dirname "$p")/bin/out"; done
}

fondo() { # name, command...: runs in the background, log and pid in run/
    local nombre=$1; shift
    nohup "$@" >"$RUN/$nombre.log" 2>&1 &
    echo $! >"$RUN/$nombre.pid"
}

espera() { # port: waits until something listens on it
    for _ in $(seq 1 120); do (exec 3<>/dev/tcp/127.0.0.1/"$1") 2>/dev/null && return 0; sleep 0.5; done
    echo "nothing answers on port $1" >&2; return 1
}

correo_tls() { # the mail sink's STARTTLS certificate (Correo.cs sends with EnableSsl), trusted by the machine and by Mono's store
    local confianza=/usr/local/share/ca-certificates/zallaza-correo-$O.crt
    [ -f "$RUN/correo.key" ] && cmp -s "$RUN/correo.crt" "$confianza" && return 0
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost -addext subjectAltName=DNS:localhost,IP:127.0.0.1 \
        -keyout "$RUN/correo.key" -out "$RUN/correo.crt" 2>/dev/null
    cp "$RUN/correo.crt" "$confianza"
    update-ca-certificates >/dev/null 2>&1 && cert-sync /etc/ssl/certs/ca-certificates.crt >/dev/null
}

start() {
    stop 2>/dev/null || true
    mkdir -p "$RUN"
    [ -f "$ROOT/src/bin/zallaza.dll" ] && [ -z "$(find "$ROOT/src" "$ROOT/stubs" -newer "$ROOT/src/bin/zallaza.dll" -name '*.cs' -not -path '*/obj/*')" ] || build
    if [ "$O" != 0 ]; then
        cat >"$ROOT/src/Local.config" <<CONF
<appSettings>
  <add key="Direccion_wa" value="http://127.0.0.1:$ZZ_WA_PORT/" />
  <add key="strCnxApp" value="Data Source=127.0.0.1,$ZZ_SQL_PORT;Initial Catalog=zallaza;User ID=zallaza;Password=zallaza;Pooling=false" />
  <add key="servidor" value="127.0.0.1,$ZZ_SQL_PORT" />
  <add key="correo_Puerto" value="$ZZ_SMTP_PORT" />
</appSettings>
CONF
    else
        rm -f "$ROOT/src/Local.config"
    fi
    for p in "$ROOT"/stubs/*/*.csproj; do
        n=$(basename "$p" .csproj)
        fondo "$n" dotnet "$(dirname "$p")/bin/out/$n.dll"
    done
    correo_tls
    fondo correo /usr/bin/python3 -u -W ignore "$ROOT/stubs/Correo/correo.py" "$RUN/correo.crt" "$RUN/correo.key" "$ZZ_SMTP_PORT"
    fondo xvfb Xvfb "$DISPLAY" -screen 0 1280x1024x24 -nolisten tcp
    fondo fastcgi fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:$ZZ_FCGI_PORT
    cat >"$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
    include /etc/nginx/mime.types;
    access_log off;
    client_max_body_size 20m;
    client_body_temp_path $RUN/tmp; proxy_temp_path $RUN/tmp; fastcgi_temp_path $RUN/tmp; uwsgi_temp_path $RUN/tmp; scgi_temp_path $RUN/tmp;
    server {
        listen 127.0.0.1:$ZZ_PORT;
        root $ROOT/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$ZZ_FCGI_PORT;
        }
    }
}
CONF
    mkdir -p "$RUN/tmp"
    fondo nginx nginx -c "$RUN/nginx.conf"
    espera "$ZZ_WA_PORT"; espera "$ZZ_SMTP_PORT"; espera "$ZZ_FCGI_PORT"; espera "$ZZ_PORT"
    # the first request compiles the views
    curl -s -o /dev/null --max-time 300 "$ZZ_URL" || true
    echo "ZallaZa: $ZZ_URL  (log in as admin / admin123)"
}

stop() {
    for f in "$RUN"/*.pid; do
        [ -e "$f" ] || continue
        kill "$(cat "$f")" 2>/dev/null || true
        rm -f "$f"
    done
}

case "${1:-}" in
    build) build ;;
    start) start ;;
    stop) stop ;;
    test)
        start
        trap stop EXIT
        dotnet test "$ROOT/tests/ZallaZa.Tests" -nologo -v q --logger "console;verbosity=normal"
        ;;
    *) echo "usage: $0 build|start|stop|test" >&2; exit 2 ;;
esac
