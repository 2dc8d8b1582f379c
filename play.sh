#!/usr/bin/env bash
# Builds the game folder (game/) and the game server stand-in, makes its certificate (game/certs, trusted by the
# host's Mono), starts the server (its output in game/server.log; extra arguments go to it) and the stand-in host in
# game/, pointed at it; the host reads standard input.
set -euo pipefail
cd "$(dirname "$0")"
port=${PORT:-8090}
dotnet build src --nologo -v q >&2
dotnet build stubs/GameServer --nologo -v q >&2
bash stubs/GameServer/cert.sh game/certs
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --http "$port" --cert game/certs/server.pem --key game/certs/server.key "$@" > game/server.log &
trap 'kill $!' EXIT
until grep -q ready game/server.log; do sleep 0.2; done
cd game && XDG_CONFIG_HOME=$PWD/certs http_proxy=http://127.0.0.1:$port mono RAGEPluginHook.exe
