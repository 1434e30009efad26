#!/bin/sh
# Modality worklist server for tries and tests: dcmtk's wlmscpfs on <port> serving the worklist
# files made (dump2dcm) from the *.dump files beside this script, one scheduled patient each.
# Usage: stubs/worklist/start.sh <port> [called AE title, default TargetAe]; stop it with kill (TERM).
set -e
here=$(cd "$(dirname "$0")" && pwd)
db=$(mktemp -d)
ae="$db/${2:-TargetAe}"
mkdir "$ae"
touch "$ae/lockfile"
for f in "$here"/*.dump; do dump2dcm -q -g "$f" "$ae/$(basename "$f" .dump).wl"; done
wlmscpfs -s -csk -dfp "$db" "$1" &
pid=$!
trap 'kill $pid; wait $pid; rm -rf "$db"; exit 0' INT TERM
wait $pid
rm -rf "$db"
