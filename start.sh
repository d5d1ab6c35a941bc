#!/usr/bin/env bash
# Starts the whole site on http://127.0.0.1:8080/: PostgreSQL (creating and loading the database
# when it is missing), the SQL Server stand-in, Mono's FastCGI server and nginx in front of it.
# ./start.sh stop ends what it started; ./start.sh fresh starts on a new, empty database.
set -euo pipefail
cd "$(dirname "$0")"
root=$(pwd)
run=$root/run
mkdir -p "$run"
pg_version=$(pg_lsclusters -h | awk 'NR==1 {print $1}')

stop() {
    for pid in "$run"/*.pid; do
        [ -e "$pid" ] && kill "$(cat "$pid")" 2>/dev/null || true
        rm -f "$pid"
    done
    nginx -c "$run/nginx.conf" -s stop 2>/dev/null || true
    pg_ctlcluster "$pg_version" main stop 2>/dev/null || true
}
if [ "${1:-}" = stop ]; then stop; exit 0; fi
stop

dotnet build src/EllaBex.csproj -nologo -v q
dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q

pg_ctlcluster "$pg_version" main start 2>/dev/null || true
for _ in $(seq 60); do pg_isready -q -h 127.0.0.1 -p 5432 && break; sleep 1; done
as_postgres() { su postgres -c "psql -v ON_ERROR_STOP=1 -qtA $*"; }
if [ "${1:-}" = fresh ]; then
    as_postgres "-c \"DROP DATABASE IF EXISTS carserver\""
    rm -f src/App_Data/membership.sqlite
fi
if [ -z "$(as_postgres "-c \"SELECT 1 FROM pg_roles WHERE rolname = 'ellabex'\"")" ]; then
    as_postgres "-c \"CREATE ROLE ellabex LOGIN PASSWORD 'ellabex'\""
fi
if [ -z "$(as_postgres "-c \"SELECT 1 FROM pg_database WHERE datname = 'carserver'\"")" ]; then
    as_postgres "-c \"CREATE DATABASE carserver OWNER ellabex\""
    PGPASSWORD=ellabex psql -v ON_ERROR_STOP=1 -q -h 127.0.0.1 -U ellabex -d carserver -f db/schema.sql
fi

mkdir -p src/App_Data
[ -e src/App_Data/membership.sqlite ] || sqlite3 src/App_Data/membership.sqlite < db/membership.sql

nohup dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll 14330 \
    "Host=127.0.0.1;Port=5432;Database=carserver;Username=ellabex;Password=ellabex" \
    > "$run/sqlserver.log" 2>&1 &
echo $! > "$run/sqlserver.pid"

MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9000 \
    > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"

cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log $run/nginx-access.log;
    client_body_temp_path $run;
    fastcgi_temp_path $run;
    server {
        listen 127.0.0.1:8080;
        root $root/src;
        index Default.aspx;
        location / {
            fastcgi_pass 127.0.0.1:9000;
            include /etc/nginx/fastcgi_params;
            fastcgi_index Default.aspx;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
nginx -c "$run/nginx.conf"
for _ in $(seq 120); do
    if curl -sf -o /dev/null http://127.0.0.1:8080/AccountLogin.aspx; then
        echo "EllaBex is up on http://127.0.0.1:8080/"
        exit 0
    fi
    sleep 1
done
echo "EllaBex did not come up: see $run/*.log" >&2
exit 1
