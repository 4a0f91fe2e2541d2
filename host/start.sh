#!/usr/bin/env bash
# The start: points the pool names and the game's HTTP at the stand-in servers on this machine, then runs the host.
set -euo pipefail
cd "$(dirname "$0")/.."
bash .ci/hosts.sh
export http_proxy="${http_proxy:-http://127.0.0.1:18080}"
export PERSISTENT_DATA_PATH="${PERSISTENT_DATA_PATH:-$HOME/.local/share/game-save}"
exec dotnet run --project host -v q --property WarningLevel=0 --property NoWarn=all
