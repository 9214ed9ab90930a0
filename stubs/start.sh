#!/usr/bin/env bash
# Starts the stand-ins (company database, servers, X display); with "wordpress" or "intranet", then opens that window
# through the host program as the ERP would.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
# The ERP machine's Mono configuration: transactions may last an hour, as the plug-in's transactions expect (on .NET
# Framework it raises the cap itself through a private field that Mono does not have).
if [ ! -f /tmp/drarotro-mono/mono/4.5/machine.config ]; then
    rm -rf /tmp/drarotro-mono && mkdir -p /tmp/drarotro-mono && cp -r /etc/mono /tmp/drarotro-mono/
    sed -i 's|</configuration>|  <system.transactions><machineSettings maxTimeout="01:00:00" /></system.transactions>\n</configuration>|' \
        /tmp/drarotro-mono/mono/4.5/machine.config
fi
export MONO_CFG_DIR=/tmp/drarotro-mono
# The ERP runs in Portuguese: the plug-in reads numbers such as "1,23" with the current culture.
export LANG=pt_PT.UTF-8
bash "$here/erp/start-db.sh"
bash "$here/servers/start-servers.sh"
if [ -z "${DISPLAY:-}" ]; then
    export DISPLAY=:99
    # A socket left by an X server that no longer runs (an earlier session's) would make the windows wait forever.
    # -noreset: by default the server resets when its last client leaves, and refuses the next one meanwhile.
    if ! pgrep -f "Xvfb :99" >/dev/null; then
        rm -f /tmp/.X99-lock /tmp/.X11-unix/X99
        (cd / && Xvfb :99 -noreset -screen 0 1600x1000x24 >/tmp/xvfb.log 2>&1 &)
        for _ in $(seq 50); do [ -e /tmp/.X11-unix/X99 ] && break; sleep 0.2; done
    fi
fi
if [ $# -gt 0 ]; then
    # The window opens on the demo company, as the servers (started afresh above) hold their demo state.
    sh "$here/erp/load-company.sh"
    dotnet build "$here/Host/ErpHost.csproj" -nologo -v q
    MONO_IOMAP=all mono "$here/Host/bin/Debug/net48/ErpHost.exe" "$1"
fi
