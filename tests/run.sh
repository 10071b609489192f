#!/usr/bin/env bash
# Builds the solution and runs the tests under Mono and Xvfb, with the stand-in server behind the proxy setting.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/CoursePlayer.sln" -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out="$root/tests/CoursePlayer.Tests/bin/Debug/net48"
# the tests' own home keeps their Mono registry, trust store and records apart from the user's
export HOME="$out/home"
rm -rf "$HOME" && mkdir -p "$HOME"
bash "$root/stubs/server/make-certs.sh" "$HOME/certs"
cert-sync --user --quiet "$HOME/certs/ca.crt"
port=${TEST_PROXY_PORT:-18899}
python3 "$root/stubs/server/server.py" --port $port --certs "$HOME/certs" 2>"$HOME/server.log" &
server=$!
trap 'kill $server' EXIT
export http_proxy=http://127.0.0.1:$port https_proxy=http://127.0.0.1:$port MONO_IOMAP=all
export PATH="$out:$PATH" XDG_OPEN_LOG="$HOME/xdg-open.log"
# the runner is copied beside the tests: in-process, the program's own folder is the runner's
cp -n "$(dirname "$runner")"/xunit.* "$out"/
cd "$out"
xvfb-run -a -s "-screen 0 1280x1024x24" mono --debug xunit.console.exe CoursePlayer.Tests.exe -noshadow -appdomains denied -parallel none "$@"
