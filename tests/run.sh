#!/usr/bin/env bash
# Installs what is needed, starts the stand-ins and runs every test.
set -euo pipefail
cd "$(dirname "$0")/.."
bash stubs/install.sh
bash stubs/start.sh
export DISPLAY=${DISPLAY:-:99} MONO_IOMAP=all MONO_CFG_DIR=/tmp/drarotro-mono LANG=pt_PT.UTF-8
dotnet test Drarotro.Wordpress.Integration.slnx -nologo
