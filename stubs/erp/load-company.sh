#!/bin/sh
# Stands in for restoring the ERP's demo company: (re)creates the database DRAROTRO from schema.sql and demo.sql.
set -e
AQUI=$(cd "$(dirname "$0")" && pwd)
MARIADB="mariadb --no-defaults --protocol=tcp -h127.0.0.1 -P3306 -uerp -perp --default-character-set=utf8mb4"

# One load at a time: a second caller waits for the first instead of dropping the database under it.
exec 9>/tmp/erp-load-company.lock
flock 9

{
    echo "DROP DATABASE IF EXISTS DRAROTRO;"
    echo "CREATE DATABASE DRAROTRO CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;"
    echo "USE DRAROTRO;"
    cat "$AQUI/schema.sql" "$AQUI/demo.sql"
} | $MARIADB

# The documents' PDFs that the plug-in leaves in the temporary folder are named by type, series and number, which start
# again with the company.
rm -f "${TMPDIR:-/tmp}"/*_A_*.pdf
