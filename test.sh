#!/usr/bin/env bash
# Builds everything, starts the site on a fresh database, runs the tests, stops what it started.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/EllaBex.Tests -nologo -v q
./start.sh stop
pg_ctlcluster "$(pg_lsclusters -h | awk 'NR==1 {print $1}')" main start 2>/dev/null || true
for _ in $(seq 60); do pg_isready -q -h 127.0.0.1 -p 5432 && break; sleep 1; done
su postgres -c "dropdb --if-exists carserver"
rm -f src/App_Data/membership.sqlite
./start.sh
status=0
dotnet test tests/EllaBex.Tests --no-build -nologo || status=$?
./start.sh stop
exit $status
