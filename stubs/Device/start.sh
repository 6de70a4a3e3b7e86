#!/usr/bin/env bash
# The start: builds everything, uses the API stand-in already listening on 127.0.0.1:5080 or else
# starts (and at the end stops) its own there, then Jalnorio on the phone stand-in pointed at it
# with JALNORIO_API. Commands are read from standard input, one a
# line, typed or piped in; what the server prints goes to standard error.
set -euo pipefail
cd "$(dirname "$0")/../.."
dotnet build Jalnorio.sln -v quiet -nologo >&2
if ! (echo > /dev/tcp/127.0.0.1/5080) 2>/dev/null; then
  dotnet stubs/Server/bin/Debug/net10.0/Server.dll --urls http://127.0.0.1:5080 >&2 &
  server=$!
  trap 'kill $server' EXIT
  until (echo > /dev/tcp/127.0.0.1/5080) 2>/dev/null; do sleep 0.3; done
fi
JALNORIO_API=http://127.0.0.1:5080/api/ dotnet stubs/Device/bin/Debug/net10.0/Device.dll
