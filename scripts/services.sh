# Sourced by start.sh and test.sh: starts each service of the program that is not running yet,
# and ends on exit only what it started itself, by its process id.
# Ports: SQL Server stand-in $SQLSERVER_PORT (14330; the tests read it too), SMTP sink 2525, FastCGI $FCGI_PORT (9000), nginx $WEB_PORT (8080),
# the update server stand-in 8090 (Web.config's UpdateServer).
WEB_PORT=${WEB_PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
SQLSERVER_PORT=${SQLSERVER_PORT:-14330}
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
UPDATE_PORT=$(grep -o 'key="UpdateServer" value="http://127.0.0.1:[0-9]*' "$ROOT/lorleRix.MVC/Web.config" | grep -o '[0-9]*$')
RUN="$ROOT/.run"
mkdir -p "$RUN"
# Where the SMTP sink writes the mails; the tests read them there.
export MAIL_LOG=${MAIL_LOG:-$RUN/mail.log}
export MONO_IOMAP=all
STARTED=()

listening() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

wait_port() {
    for _ in $(seq 1 "${2:-60}"); do listening "$1" && return 0; sleep 1; done
    echo "port $1 did not open" >&2; return 1
}

stop_started() {
    for pid in "${STARTED[@]}"; do kill "$pid" 2>/dev/null || true; done
    if [ -n "${PG_STARTED:-}" ]; then pg_ctlcluster "$PG_VERSION" main stop || true; fi
}

start_postgres() {
    PG_VERSION=$(ls /etc/postgresql | sort -n | tail -1)
    if ! pg_lsclusters -h | grep -q "online"; then
        pg_ctlcluster "$PG_VERSION" main start
        PG_STARTED=1
    fi
}

start_sqlserver() {
    listening $SQLSERVER_PORT && return 0
    # sa's password is the one in Web.config's connection string; PostgreSQL lets the stand-in in
    # over its socket as the OS user postgres.
    local pwd
    pwd=$(grep -o 'User ID=sa;Password=[^;"]*' "$ROOT/lorleRix.MVC/Web.config" | head -1 | sed 's/.*Password=//')
    runuser -u postgres -- dotnet "$ROOT/stubs/SqlServer/bin/Release/SqlServerStandIn.dll" --port $SQLSERVER_PORT --sa-password "$pwd" > "$RUN/sqlserver.log" 2>&1 &
    STARTED+=($!)
    wait_port $SQLSERVER_PORT
}

start_smtp() {
    listening 2525 && return 0
    /usr/bin/python3 -u -m aiosmtpd -n -l 127.0.0.1:2525 > "$MAIL_LOG" 2>&1 &
    STARTED+=($!)
    wait_port 2525
}

start_web() {
    if [ ! -f "$ROOT/lorleRix.MVC/Web.config" ]; then
        echo "The web application is not joined yet." >&2
        return 0
    fi
    if ! listening $FCGI_PORT; then
        fastcgi-mono-server4 /applications=/:"$ROOT/lorleRix.MVC" /socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
        STARTED+=($!)
        wait_port $FCGI_PORT
    fi
    if ! listening $WEB_PORT; then
        local ohne=""
        if listening "$UPDATE_PORT"; then ohne='/# update server/,/# end of update server/d'; fi
        sed "$ohne; s#@ROOT@#$ROOT#g; s#@WEB_PORT@#$WEB_PORT#; s#@FCGI_PORT@#$FCGI_PORT#; s#@UPDATE_PORT@#$UPDATE_PORT#" "$ROOT/scripts/nginx.conf" > "$RUN/nginx.conf"
        nginx -c "$RUN/nginx.conf" -g "daemon off;" &
        STARTED+=($!)
        wait_port $WEB_PORT
    fi
}

start_all() {
    start_postgres
    start_sqlserver
    start_smtp
    start_web
}
