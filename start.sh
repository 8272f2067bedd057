#!/usr/bin/env bash
# Builds if needed, starts the stand-ins, fastcgi-mono-server4 and nginx on 127.0.0.1; Ctrl-C stops them all.
set -e
cd "$(dirname "$0")"
ROOT=$(pwd)
RUN=$ROOT/.run
LOGS=$RUN/logs
PY=/usr/bin/python3
export DOTNET_NOLOGO=1 DOTNET_CLI_TELEMETRY_OPTOUT=1 PYTHONUNBUFFERED=1

stale() # target, sources...: true if target is missing or a source file is newer
{
    local t=$1; shift
    [ ! -e "$t" ] || [ -n "$(find "$@" \( -name bin -o -name obj \) -prune -o \
        -type f \( -name '*.cs' -o -name '*.csproj' -o -name '*.sql' \) -newer "$t" -print -quit 2>/dev/null)" ]
}
if [ -f src/BillingSite.csproj ] && stale web/bin/BillingSite.dll src stubs/AjaxControlToolkit stubs/EO.Web stubs/CrystalDecisions; then
    dotnet build src/BillingSite.csproj -nologo -v q
fi
if [ -f stubs/tds/TdsStandIn.csproj ] && stale stubs/tds/bin/TdsStandIn.dll stubs/tds; then
    dotnet build stubs/tds/TdsStandIn.csproj -nologo -v q
fi

mkdir -p "$RUN"/{db,mail,sms,pay,logs,nginx}
pids=()
stop()
{
    trap - INT TERM EXIT
    set +e
    for p in "${pids[@]}"; do kill "$p" 2>/dev/null; done
    for p in "${pids[@]}"; do
        for _ in $(seq 50); do kill -0 "$p" 2>/dev/null || break; sleep 0.2; done
        kill -KILL "$p" 2>/dev/null
    done
    wait 2>/dev/null
    echo "Stopped."
}
trap 'stop; exit 130' INT TERM
trap stop EXIT

answers() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
run() # name port command...: starts it in the background, logs to .run/logs/name.log, waits for the port
{
    local name=$1 port=$2; shift 2
    if answers "$port"; then echo "Port $port is already in use ($name)." >&2; exit 1; fi
    "$@" > "$LOGS/$name.log" 2>&1 &
    pids+=($!)
    for _ in $(seq 1200); do
        answers "$port" && { echo "$name: 127.0.0.1:$port"; return; }
        kill -0 $! 2>/dev/null || break
        sleep 0.1
    done
    echo "$name did not start; see $LOGS/$name.log:" >&2
    tail -n 20 "$LOGS/$name.log" >&2
    exit 1
}

if [ -f stubs/tds/bin/TdsStandIn.dll ]; then
    run tds 14330 dotnet stubs/tds/bin/TdsStandIn.dll --port 14330 --data "$RUN/db" --schema Database/schema.sql
fi
[ -d stubs/smtp ] && MAIL_DIR=$RUN/mail run smtp 2525 $PY stubs/smtp/smtp_standin.py --port 2525
[ -d stubs/sms ] && run sms 8091 $PY stubs/sms/sms_gateway.py --port 8091 --authkey LOCAL-SMS-KEY --dir "$RUN/sms"
[ -d stubs/paygate ] && run paygate 8092 $PY stubs/paygate/paygate.py --port 8092 --dir "$RUN/pay"
run fastcgi 9000 fastcgi-mono-server4 "/applications=/:$ROOT/web" /socket=tcp:127.0.0.1:9000
user=""
[ "$(id -u)" = 0 ] && user="user root root;"
sed -e "s|@WEB@|$ROOT/web|g" -e "s|@RUN@|$RUN|g" -e "s|@USER@|$user|" stubs/nginx/nginx.conf.in > "$RUN/nginx.conf"
run nginx 8080 nginx -p "$RUN" -e "$LOGS/nginx-error.log" -c "$RUN/nginx.conf"

echo "Site: http://127.0.0.1:8080/"
wait -n || true
echo "A service stopped; stopping the rest." >&2
exit 1
