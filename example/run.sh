#!/usr/bin/env bash
# Starts the asset server stand-in on 127.0.0.1, then the launcher against it, with the download folder
# in PAL_PERSISTENT_DATA_PATH (default: pal/persistent in the system's temp folder). Run it again for a second run.
set -eu
cd "$(dirname "$0")/.."
port=${PAL_ASSET_SERVER_PORT:-8090}
dotnet build example/Example.csproj -v q -nologo >/dev/null
python3 stubs/asset-server/serve.py --port "$port" &
server=$!
trap 'kill $server' EXIT
until curl -s -o /dev/null "http://127.0.0.1:$port/"; do sleep 0.2; done
PAL_ASSET_SERVER="http://127.0.0.1:$port/" dotnet run --no-build --project example
