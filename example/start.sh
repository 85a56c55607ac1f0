#!/usr/bin/env bash
# The start: the game server stand-in in the background on 127.0.0.1 (PORT, default 5080), then
# the player, reading commands from standard input. Both end together.
set -e
cd "$(dirname "$0")/.."
port=${PORT:-5080}
dotnet build -v q -nologo stubs/GameServer/GameServer.csproj >/dev/null
dotnet build -v q -nologo example/Example.csproj >/dev/null
dotnet run --no-build --project stubs/GameServer -- --urls "http://127.0.0.1:$port" ${MATCH_SECONDS:+--MatchSeconds $MATCH_SECONDS} &
server=$!
trap 'kill $server 2>/dev/null; wait $server' EXIT
until curl -s -o /dev/null "http://127.0.0.1:$port/avatar.png"; do sleep 0.2; done
GAME_SERVER="http://127.0.0.1:$port" dotnet run --no-build --project example
