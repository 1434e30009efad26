#!/usr/bin/env bash
# Starts the program with what it needs from stubs/: the SQL Server stand-in on 127.0.0.1:1433 (the
# program's default server setting "localhost"), its data in ~/.colposcopy-db, created from
# data/Colposcopy.sql on the first start. Without a display the program runs under xvfb-run.
set -e
cd "$(dirname "$0")/.."
dotnet build -v q Colposcopy.csproj >/dev/null
dotnet build -v q stubs/SqlServer >/dev/null
mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe 1433 "$HOME/.colposcopy-db" data/Colposcopy.sql &
sql=$!
trap 'kill $sql' EXIT
cd bin/Debug/net48
export MONO_IOMAP=all
if [ -n "${DISPLAY:-}" ]; then mono Colposcopy.exe; else xvfb-run -a mono Colposcopy.exe; fi
