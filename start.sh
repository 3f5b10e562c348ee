#!/usr/bin/env bash
# Builds the site and starts it on 127.0.0.1: fastcgi-mono-server4 behind nginx.
# The database web/App_Data/$dbPath is created from web/App_Data/schema.sql when it is first opened.
# Usage: ./start.sh [stop]    Port: $PORT (default 8080).
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
PORT=${PORT:-8080}
FCGI=${FCGI:-9000}
RUN=$ROOT/run
stop() {
    [ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true
    [ -f "$RUN/servers.pid" ] && kill "$(cat "$RUN/servers.pid")" 2>/dev/null || true
    [ -f "$RUN/fastcgi.pid" ] && kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null || true
    rm -f "$RUN"/*.pid
    sleep 1
}
stop
[ "$1" = "stop" ] && exit 0
mkdir -p "$RUN"
dotnet build "$ROOT/CmsApp.csproj" -nologo -v q
dotnet build "$ROOT/stubs/Servers/Servers.csproj" -nologo -v q
export MONO_IOMAP=all
cd "$ROOT"
nohup mono "$ROOT/stubs/Servers/bin/Servers.exe" > "$RUN/servers.log" 2>&1 &
echo $! > "$RUN/servers.pid"
nohup fastcgi-mono-server4 --applications=/:"$ROOT/web" --socket=tcp:127.0.0.1:$FCGI \
    --printlog --loglevels=Standard > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
sed -e "s|@ROOT@|$ROOT|g" -e "s|@PORT@|$PORT|g" -e "s|@FCGI@|$FCGI|g" "$ROOT/deploy/nginx.conf" > "$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf" -p "$RUN"
for i in $(seq 60); do
    (echo > /dev/tcp/127.0.0.1/$FCGI) 2>/dev/null && break
    sleep 1
done
echo "site: http://127.0.0.1:$PORT/"
