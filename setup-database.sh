#!/usr/bin/env bash
# Sets up the database of the security component: installs PostgreSQL with apt-get where it is
# missing, starts it, creates the role and the database named in src/TrackIt.Core.Security.config
# (and sets the role's password to the configured one) and applies
# src/Core/Security/Security.sql. It can run again and again. Run it as root.
set -euo pipefail
cd "$(dirname "$0")"

config=src/TrackIt.Core.Security.config
setting() { sed -n "s/.*<setting name=\"$1\" value=\"\([^\"]*\)\".*/\1/p" "$config"; }
server=$(setting Server) database=$(setting Database) user=$(setting UserName) password=$(setting Password)

if ! compgen -G '/usr/lib/postgresql/*/bin/postgres' >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
[ -n "$(pg_lsclusters -h)" ] || pg_createcluster "$(ls /usr/lib/postgresql | sort -V | tail -n 1)" main

read -r version cluster port status _ < <(pg_lsclusters -h | head -n 1)
if [ "$status" != online ]; then
  # A socket lock left by a server that no longer runs would stop the start.
  rm -f "/var/run/postgresql/.s.PGSQL.$port.lock"
  pg_ctlcluster "$version" "$cluster" start
fi

runuser -u postgres -- psql -v ON_ERROR_STOP=1 -q -d postgres <<SQL
SELECT 'CREATE ROLE "$user"' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = '$user')\gexec
ALTER ROLE "$user" LOGIN PASSWORD '$password';
SELECT 'CREATE DATABASE "$database" OWNER "$user"' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = '$database')\gexec
SQL

PGPASSWORD=$password PGOPTIONS='-c client_min_messages=warning' \
  psql -v ON_ERROR_STOP=1 -q -h "$server" -U "$user" -d "$database" -f src/Core/Security/Security.sql
echo "Database $database is ready on $server for $user."
