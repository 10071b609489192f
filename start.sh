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
trap 'kill $server ${xvfb:-}' EXIT
if [ -z "${DISPLAY:-}" ]; then
    n=90; while [ -e /tmp/.X$n-lock ]; do n=$((n + 1)); done
    Xvfb :$n -screen 0 1280x1024x24 & xvfb=$!
    export DISPLAY=:$n
fi
sleep 1
export http_proxy=http://127.0.0.1:$port https_proxy=http://127.0.0.1:$port MONO_IOMAP=all
cd "$out"
mono CoursePlayer.exe || true  # a restart leaves this process to end on its disposed window
# the settings tab restarts the program in a new process: serve it until it ends too
while pgrep -f "CoursePlayer\.exe" >/dev/null; do sleep 1; done
