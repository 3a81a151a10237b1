#!/usr/bin/env bash
# Starts the game: the game service stand-in on 127.0.0.1 (unless one answers there already), then the example host,
# which reads its commands from standard input. Settings: SHAMAN_PREFS (the player's save file), SHAMAN_SERVICE_URL.
set -e
cd "$(dirname "$0")"
dotnet build example -nologo -v q >&2
dotnet build stubs/ShamanService -nologo -v q >&2
export SHAMAN_PREFS=${SHAMAN_PREFS:-$PWD/player.prefs}
export SHAMAN_SERVICE_URL=${SHAMAN_SERVICE_URL:-http://127.0.0.1:5080}
port=${SHAMAN_SERVICE_URL##*:}; port=${port%%/*}
if ! (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then
	dotnet stubs/ShamanService/bin/Debug/net10.0/ShamanService.dll "$port" >/dev/null &
	trap "kill $! 2>/dev/null" EXIT
	until (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; do sleep 0.2; done
fi
dotnet example/bin/Debug/net10.0/ShamanShowdown.Example.dll
