#!/usr/bin/env bash
# Starts the program: the gateway stand-in (stubs/Gateway) in the background, then the app (host/) in the
# foreground, reading its commands from standard input; the gateway stops when the app ends.
cd "$(dirname "$0")" || exit 1
dotnet build stubs/Gateway/Gateway.csproj -nologo -v q >&2 && dotnet build host/Cydaria.Cobalt.Host.csproj -nologo -v q >&2 || exit 1
dotnet stubs/Gateway/bin/Debug/net10.0/Gateway.dll > "${TMPDIR:-/tmp}/cobalt-gateway.log" 2>&1 &
gateway=$!
trap 'kill $gateway 2>/dev/null' EXIT
# Wait until the gateway answers on the port appsettings.json names (http://127.0.0.1:5080).
for _ in $(seq 100); do (: > /dev/tcp/127.0.0.1/5080) 2>/dev/null && break; sleep 0.1; done
dotnet host/bin/Debug/net10.0/Cydaria.Cobalt.Host.dll
