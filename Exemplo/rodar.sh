#!/usr/bin/env bash
# Starts the WT stand-in on 127.0.0.1, runs the example against it and stops the stand-in.
set -euo pipefail
cd "$(dirname "$0")/.."
porta=${PORTA_WT:-5080}
dotnet build stubs/WtServidor -v q -nologo >/dev/null
dotnet build Exemplo -v q -nologo >/dev/null
dotnet stubs/WtServidor/bin/Debug/net10.0/WtServidor.dll "$porta" stubs/WtServidor/torneio.json &
servidor=$!
trap 'kill $servidor' EXIT
for _ in $(seq 50); do
    (exec 3<>"/dev/tcp/127.0.0.1/$porta") 2>/dev/null && break
    sleep 0.2
done
dotnet run --no-build --project Exemplo -- "http://127.0.0.1:$porta" 1
