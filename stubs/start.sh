#!/usr/bin/env bash
# Starts the stand-ins (company database, servers, X display); with "wordpress" or "intranet", then opens that window
# through the host program as the ERP would.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
bash "$here/erp/start-db.sh"
bash "$here/servers/start-servers.sh"
if [ -z "${DISPLAY:-}" ]; then
    export DISPLAY=:99
    if [ ! -e /tmp/.X11-unix/X99 ]; then
        Xvfb :99 -screen 0 1600x1000x24 >/tmp/xvfb.log 2>&1 &
        sleep 1
    fi
fi
if [ $# -gt 0 ]; then
    dotnet build "$here/Host/ErpHost.csproj" -nologo -v q
    MONO_IOMAP=all mono "$here/Host/bin/Debug/net48/ErpHost.exe" "$1"
fi
