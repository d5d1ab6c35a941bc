#!/usr/bin/env bash
# Builds the site and the stand-ins, starts what the tests need, runs the tests, stops it all.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build src/EllaBex.csproj -nologo -v q
dotnet build stubs/SqlServer/SqlServer.csproj -nologo -v q
