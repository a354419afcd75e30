#!/usr/bin/env bash
# Builds AdminAct, then runs the built AdminAct.exe under Mono as a user starts it: copied under
# a launcher name into a fresh folder, and run from another working directory.
cd "$(dirname "$0")/.." || exit 1
dotnet build -nologo -v q || exit 1
exe=$PWD/bin/Debug/net48/AdminAct.exe
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
passed=0 failed=0
ok() { passed=$((passed+1)); }
fail() { failed=$((failed+1)); echo "FAIL: $1"; }

# launch NAME [TARGET]: copies AdminAct.exe as NAME into a fresh folder $dir, with TARGET beside
# it, and runs it from /; $rc and $out hold its exit code and all that it printed.
launch() {
  dir=$(mktemp -d -p "$tmp")
  cp "$exe" "$dir/$1"
  if [ -n "$2" ]; then
    # Stand-in target: an executable script that leaves the marker file "started" beside itself.
    printf '#!/bin/sh\n: > "$(dirname "$0")/started"\n' > "$dir/$2"
    chmod +x "$dir/$2"
  fi
  out=$(cd / && mono "$dir/$1" 2>&1)
  rc=$?
}

# The launcher does not wait for its target: wait up to 5 seconds for the marker.
started() {
  for _ in $(seq 50); do [ -e "$dir/started" ] && return 0; sleep 0.1; done
  return 1
}

# the job
launch aapp.exe app.exe; started && ok || fail "aapp.exe did not start app.exe"

# copy suffixes
for name in 'aapp[2].exe' 'aapp(3).exe'; do
  launch "$name" app.exe; started && ok || fail "$name did not start app.exe"
done

# the name check
launch AdminAct.exe dminact.exe; started && fail "AdminAct.exe started dminact.exe" || ok

# the error path
launch aapp.exe
[ "$rc" = 0 ] && [ -z "$out" ] && ok || fail "aapp.exe without app.exe: exit $rc, printed: $out"

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
