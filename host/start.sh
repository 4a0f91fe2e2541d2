#!/usr/bin/env bash
# The start: builds the host as the user's own settings say (NuGet's restore included), then points the pool names
# and the game's HTTP at the stand-in servers on this machine and runs it.
set -euo pipefail
cd "$(dirname "$0")/.."
bash .ci/hosts.sh
build=$(dotnet build host -v q -nologo --property WarningLevel=0 --property NoWarn=all 2>&1) || { echo "$build"; exit 1; }
export http_proxy=http://127.0.0.1:18080
export PERSISTENT_DATA_PATH="${PERSISTENT_DATA_PATH:-$HOME/.local/share/game-save}"
exec dotnet run --project host --no-build
