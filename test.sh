#!/usr/bin/env bash
# Builds everything, starts the site on a fresh database, runs the tests, stops what it started.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/EllaBex.Tests -nologo -v q
./start.sh fresh
status=0
dotnet test tests/EllaBex.Tests --no-build -nologo || status=$?
./start.sh stop
exit $status
