#!/bin/bash
# Starts Termometro on the phone stand-in (stubs/Phone), with the stand-in forecast and place-name server
# (stubs/Meteo) on a free loopback port; the PHONE_* variables of the caller reach the phone as they are.
set -e
cd "$(dirname "$0")/.."
build=$(dotnet build Termometro.sln -v q --nologo 2>&1) || { echo "$build" >&2; exit 1; }
PORT=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
dotnet stubs/Meteo/bin/Debug/net10.0/Meteo.dll "$PORT" >/dev/null &
trap 'kill $! 2>/dev/null' EXIT
until (echo > "/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; do sleep 0.1; done
export TERMOMETRO_METEO_URL="http://127.0.0.1:$PORT/weatherapi/locationforecast/2.0/classic"
export TERMOMETRO_CITTA_URL="http://127.0.0.1:$PORT/reverse"
dotnet stubs/Phone/bin/Debug/net10.0/Phone.dll
