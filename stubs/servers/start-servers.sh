#!/bin/bash
# Starts the stand-in servers (servers.py: licence, shop, intranet, ICP, FTP) fresh on localhost: HTTP 80, HTTPS 443, FTP 21.
#
#   start-servers.sh [STATE_FOLDER]     (default $DRAROTRO_STUBS_STATE or /tmp/drarotro-stubs)
#
# Creates once a local CA and a certificate for localhost signed by it (in $DRAROTRO_STUBS_CERTS,
# default /var/lib/drarotro-stubs), trusts the CA (system store, and Mono's through
# ca-certificates-mono), stops the servers this script started before (pid in the state folder),
# starts them again with an empty state and waits until the three ports answer.
# The log is STATE_FOLDER/servers.log. To empty the state without a restart:
#   curl -X POST http://localhost/__reset
set -euo pipefail

AQUI=$(cd "$(dirname "$0")" && pwd)
ESTADO=${1:-${DRAROTRO_STUBS_STATE:-/tmp/drarotro-stubs}}
CERTS=${DRAROTRO_STUBS_CERTS:-/var/lib/drarotro-stubs}
CA_SISTEMA=/usr/local/share/ca-certificates/drarotro-stubs-ca.crt
PORTAS="80 443 21"

# -- the local CA and the certificate for localhost (once) --
mkdir -p "$CERTS"
if [ ! -s "$CERTS/ca.crt" ] || [ ! -s "$CERTS/ca.key" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 \
        -keyout "$CERTS/ca.key" -out "$CERTS/ca.crt" -subj "/CN=Drarotro stand-in CA" \
        -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null
    rm -f "$CERTS/localhost.crt"
fi
if [ ! -s "$CERTS/localhost.crt" ] || [ ! -s "$CERTS/localhost.key" ]; then
    openssl req -newkey rsa:2048 -nodes -sha256 -keyout "$CERTS/localhost.key" \
        -out "$CERTS/localhost.csr" -subj "/CN=localhost" 2>/dev/null
    printf '%s\n' "subjectAltName=DNS:localhost,IP:127.0.0.1,IP:::1" "basicConstraints=CA:FALSE" \
        "keyUsage=critical,digitalSignature,keyEncipherment" "extendedKeyUsage=serverAuth" > "$CERTS/localhost.ext"
    openssl x509 -req -sha256 -days 825 -in "$CERTS/localhost.csr" -CA "$CERTS/ca.crt" -CAkey "$CERTS/ca.key" \
        -CAcreateserial -out "$CERTS/localhost.crt" -extfile "$CERTS/localhost.ext" 2>/dev/null
    rm -f "$CERTS/localhost.csr"
fi
chmod 600 "$CERTS/ca.key" "$CERTS/localhost.key"

# -- trust the CA: the system store; ca-certificates-mono's hook copies it into Mono's store --
if ! cmp -s "$CERTS/ca.crt" "$CA_SISTEMA"; then
    cp "$CERTS/ca.crt" "$CA_SISTEMA"
    update-ca-certificates >/dev/null 2>&1
    # ca-certificates-mono's hook runs cert-sync but ignores its failure: run it again, loudly.
    if command -v cert-sync >/dev/null; then
        cert-sync --quiet /etc/ssl/certs/ca-certificates.crt
    fi
fi

# -- stop the servers this script started before --
mkdir -p "$ESTADO"
if [ -s "$ESTADO/servers.pid" ]; then
    PID_ANTIGO=$(cat "$ESTADO/servers.pid")
    # Only that pid, and only while it is still servers.py (a stale file may name another process).
    if kill -0 "$PID_ANTIGO" 2>/dev/null && grep -q "servers.py" "/proc/$PID_ANTIGO/cmdline" 2>/dev/null; then
        kill "$PID_ANTIGO"
        for _ in $(seq 50); do
            kill -0 "$PID_ANTIGO" 2>/dev/null || break
            sleep 0.1
        done
        kill -0 "$PID_ANTIGO" 2>/dev/null && kill -9 "$PID_ANTIGO"
    fi
    rm -f "$ESTADO/servers.pid"
fi

# -- start them fresh --
nohup /usr/bin/python3 "$AQUI/servers.py" --state "$ESTADO" \
    --cert "$CERTS/localhost.crt" --key "$CERTS/localhost.key" \
    </dev/null >"$ESTADO/servers.log" 2>&1 &
PID=$!
echo "$PID" > "$ESTADO/servers.pid"

porta_responde() {
    (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null
}
for _ in $(seq 100); do
    if ! kill -0 "$PID" 2>/dev/null; then
        echo "start-servers.sh: servers.py stopped; its log ($ESTADO/servers.log):" >&2
        tail -n 20 "$ESTADO/servers.log" >&2
        exit 1
    fi
    prontas=1
    for porta in $PORTAS; do
        porta_responde "$porta" || prontas=0
    done
    if [ "$prontas" = 1 ]; then
        echo "stand-in servers running (pid $PID): HTTP 80, HTTPS 443, FTP 21 on localhost; state $ESTADO"
        exit 0
    fi
    sleep 0.2
done
echo "start-servers.sh: the ports $PORTAS did not all answer in 20 s; log: $ESTADO/servers.log" >&2
exit 1
