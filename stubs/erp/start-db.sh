#!/bin/sh
# Stands in for the ERP's database server: starts Debian's MariaDB (already installed) on 127.0.0.1:3306 and loads the demo company.
# Idempotent: when the server already answers, it does nothing. Installs nothing.
# ERP_DB_DIR chooses the data folder (default /tmp/erp-mariadb).
set -e
AQUI=$(cd "$(dirname "$0")" && pwd)
DATADIR=${ERP_DB_DIR:-/tmp/erp-mariadb}
SOCK=$DATADIR/mariadbd.sock

if mariadb-admin --no-defaults --protocol=tcp -h127.0.0.1 -P3306 -uerp -perp ping >/dev/null 2>&1; then
    echo "MariaDB already running on 127.0.0.1:3306"
    exit 0
fi

if [ ! -d "$DATADIR/mysql" ]; then
    mkdir -p "$DATADIR"
    mariadb-install-db --no-defaults --user=root --datadir="$DATADIR" \
        --lower-case-table-names=1 --auth-root-authentication-method=socket \
        --skip-test-db >"$DATADIR/install.log" 2>&1
fi

setsid mariadbd --no-defaults --user=root --datadir="$DATADIR" \
    --socket="$SOCK" --pid-file="$DATADIR/mariadbd.pid" --log-error="$DATADIR/error.log" \
    --bind-address=127.0.0.1 --port=3306 \
    --lower-case-table-names=1 --sql-mode=MSSQL \
    --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
    --skip-log-bin --innodb-flush-log-at-trx-commit=0 --innodb-doublewrite=0 \
    --innodb-buffer-pool-size=64M --skip-name-resolve \
    </dev/null >/dev/null 2>&1 &

i=0
until mariadb-admin --no-defaults --socket="$SOCK" -uroot ping >/dev/null 2>&1; do
    i=$((i + 1))
    if [ $i -gt 60 ]; then
        echo "MariaDB did not start; see $DATADIR/error.log" >&2
        exit 1
    fi
    sleep 0.5
done

mariadb --no-defaults --socket="$SOCK" -uroot <<'SQL'
CREATE USER IF NOT EXISTS 'erp'@'127.0.0.1' IDENTIFIED BY 'erp';
CREATE USER IF NOT EXISTS 'erp'@'localhost' IDENTIFIED BY 'erp';
GRANT ALL PRIVILEGES ON `drarotro`.* TO 'erp'@'127.0.0.1';
GRANT ALL PRIVILEGES ON `drarotro`.* TO 'erp'@'localhost';
FLUSH PRIVILEGES;
SQL

"$AQUI/load-company.sh"
echo "MariaDB running on 127.0.0.1:3306 (data folder $DATADIR)"
