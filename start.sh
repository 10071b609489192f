#!/usr/bin/env bash
# Starts the course player from its output folder, with the stand-in server of stubs/server behind the proxy
# setting; on $DISPLAY, or under Xvfb where there is none.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
out="$root/src/bin/Debug/net48"
[ -f "$out/CoursePlayer.exe" ] || dotnet build "$root/src/CoursePlayer.csproj" -nologo -v q
certs="$HOME/.courseplayer/certs"
bash "$root/stubs/server/make-certs.sh" "$certs"
cert-sync --user --quiet "$certs/ca.crt"
port=${COURSEPLAYER_PROXY_PORT:-8899}
python3 "$root/stubs/server/server.py" --port "$port" --certs "$certs" &
server=$!
trap 'kill $server' EXIT
sleep 1
export http_proxy=http://127.0.0.1:$port https_proxy=http://127.0.0.1:$port MONO_IOMAP=all
cd "$out"
if [ -n "${DISPLAY:-}" ]; then mono CoursePlayer.exe; else xvfb-run -a -s "-screen 0 1280x1024x24" mono CoursePlayer.exe; fi
