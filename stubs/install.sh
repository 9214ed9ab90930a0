#!/usr/bin/env bash
# Installs the Debian packages that the build, the stand-ins and the tests need (NuGet packages come with the restore).
set -euo pipefail
pkgs="mono-devel libmono-system-windows-forms4.0-cil libmono-system-servicemodel4.0a-cil ca-certificates-mono
      xvfb xauth procps mariadb-server python3-pyftpdlib openssl"
missing=$(for p in $pkgs; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing
fi
