#!/usr/bin/env bash
# Starts the launcher under Mono and Xvfb against the stand-ins in stubs/: a CDN made from the
# client stand-in, served with the log stand-in on 127.0.0.1:$PORT, and an install folder in
# $RUN_DIR. Arguments are handed on to the launcher.
#   CLIENT_VERSION, LAUNCHER_VERSION  the CDN's versions (default 1 and 0)
set -euo pipefail
cd "$(dirname "$0")"
RUN_DIR=${RUN_DIR:-/tmp/superrumble}
PORT=${PORT:-8765}
build=src/SuperRumble_Launcher/bin/Debug/net48
install=$RUN_DIR/install

dotnet build -v q -nologo src/SuperRumble_Launcher > /dev/null
dotnet build -v q -nologo stubs/Client > /dev/null
python3 stubs/cdn.py make stubs/Client/bin/Debug/net48 "$RUN_DIR/cdn" "${CLIENT_VERSION:-1}" "${LAUNCHER_VERSION:-0}" "$build/SuperRumble Launcher.exe"
python3 stubs/cdn.py serve "$RUN_DIR/cdn" "$PORT" "$RUN_DIR/posts.txt" 2>> "$RUN_DIR/requests.txt" &

mkdir -p "$install"
cp -u "$build"/* "$install/"
[ -e "$install/Config.ini" ] || printf '[DEVELOP]\nCDNURL=http://127.0.0.1:%s/\nLOGURL=http://127.0.0.1:%s/log\n' "$PORT" "$PORT" > "$install/Config.ini"
# Mono names every other managed process after the runtime; a copy of it named after the
# program lets the launcher find a second start of itself, as on Windows.
cp -u "$(readlink -f "$(which mono)")" "$install/SuperRumble Launcher"

if [ -z "${DISPLAY:-}" ]; then
    Xvfb :99 -screen 0 1280x800x24 > /dev/null 2>&1 &
    export DISPLAY=:99
    sleep 1
fi
MONO_IOMAP=all "$install/SuperRumble Launcher" "$install/SuperRumble Launcher.exe" "$@"
