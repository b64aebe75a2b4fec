#!/usr/bin/env bash
# Builds everything and runs all tests against the stand-ins, started here on a fresh copy of
# their data (config server on port 81, the others on test ports). Stop stand-ins you started
# yourself first: the configuration server's port is fixed.
set -e
cd "$(dirname "$0")/.."
work=$(mktemp -d)
export MONO_IOMAP=all STUB_DATA=$work/data XDG_DATA_HOME=$work/home SPC_PIN=12345678 SPC_CERT_NO=CARD0001
mkdir -p "$STUB_DATA/update"
cp stubs/data/*.json "$STUB_DATA/"
sed -i "s#/tmp/message_home#$work/message_home#" "$STUB_DATA/config.json"
bash stubs/make-keys.sh demo pfx12345 "$STUB_DATA"

dotnet build Bridaza.sln
# the IC-card library stand-in, beside the tests and beside the main program
for dir in tests/bin/Debug/net48 Bridaza.Transmit.UI/bin/Debug; do
  gcc -shared -fPIC -o "$dir/libSPSecureAPI.so" stubs/SPSecureAPI.c
done

pids=()
trap 'kill "${pids[@]}" 2>/dev/null; rm -rf "$work"' EXIT
python3 stubs/server.py config 81 "$STUB_DATA" 2>"$work/config.log" & pids+=($!)
python3 stubs/server.py recv 18091 "$STUB_DATA" 2>"$work/recv.log" & pids+=($!)
python3 stubs/server.py send 18092 "$STUB_DATA" 2>"$work/send.log" & pids+=($!)
python3 -m http.server 18093 --bind 127.0.0.1 --directory "$STUB_DATA/update" >"$work/update.log" 2>&1 & pids+=($!)
for port in 81 18091 18092 18093; do
  for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done

LD_LIBRARY_PATH="$PWD/tests/bin/Debug/net48" xvfb-run -a dotnet test tests/Bridaza.Transmit.Tests.csproj --no-build "$@"
