#!/usr/bin/env bash
# Starts PostgreSQL, creates the role and the databases belvaro (the program's) and belvaro_test
# (the tests') from src/belvaro.sql when they are missing, starts the standard-time stand-in
# stubs/timeserver.py, builds, then runs the tests (./run.sh test) or the program (./run.sh).
set -euo pipefail
cd "$(dirname "$0")"

pg_ctlcluster 15 main status >/dev/null 2>&1 || pg_ctlcluster 15 main start
pgsql() { su postgres -c "psql -v ON_ERROR_STOP=1 -qtA $*"; }
[ "$(pgsql "-c \"SELECT 1 FROM pg_roles WHERE rolname = 'belvaro'\"")" = 1 ] \
    || pgsql "-c \"CREATE ROLE belvaro LOGIN PASSWORD 'belvaro'\""
for db in belvaro belvaro_test; do
    if [ "$(pgsql "-c \"SELECT 1 FROM pg_database WHERE datname = '$db'\"")" != 1 ]; then
        pgsql "-c \"CREATE DATABASE $db OWNER belvaro\""
        PGPASSWORD=belvaro psql -v ON_ERROR_STOP=1 -q -h 127.0.0.1 -U belvaro -d "$db" -f src/belvaro.sql
    fi
done

if ! (exec 3<>/dev/tcp/127.0.0.1/18080) 2>/dev/null; then
    python3 stubs/timeserver.py 18080 &
    trap "kill $! 2>/dev/null" EXIT
    until (exec 3<>/dev/tcp/127.0.0.1/18080) 2>/dev/null; do sleep 0.2; done
fi

x() { if [ -n "${DISPLAY:-}" ]; then "$@"; else xvfb-run -a "$@"; fi; }
if [ "${1:-}" = test ]; then
    dotnet build tests/syvoVik.Tests.csproj
    x mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/syvoVik.Tests.dll
else
    dotnet build syvoVik.csproj
    cd bin/Debug/net48 && x mono syvoVik.exe
fi
