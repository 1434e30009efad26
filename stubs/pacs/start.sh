#!/bin/sh
# PACS server for tries and tests: dcmtk's storescp on <port> storing each image it receives (C-STORE) into <folder>.
# Usage: stubs/pacs/start.sh <port> <folder> [called AE title, default TargetAe]; stop it with kill (TERM).
set -e
mkdir -p "$2"
storescp -aet "${3:-TargetAe}" +xa -od "$2" "$1" &
pid=$!
trap 'kill $pid; wait $pid; exit 0' INT TERM
wait $pid
