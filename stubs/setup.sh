#!/usr/bin/env bash
# Installs and starts what the tests need: Mono, which runs the net48 test host, and PostgreSQL,
# the stand-in for the report service's Oracle database, with stubs/intex.sql loaded.
# Running it twice is harmless.
set -e
cd "$(dirname "$0")"
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y mono-devel libmono-oracle4.0-cil libmono-i18n-cjk4.0-cil postgresql
service postgresql start
as_postgres() { runuser -u postgres -- "$@"; }
as_postgres psql -tAc "SELECT 1 FROM pg_roles WHERE rolname = 'intex'" | grep -q 1 \
    || as_postgres psql -c "CREATE ROLE intex LOGIN PASSWORD 'intex'"
as_postgres psql -tAc "SELECT 1 FROM pg_database WHERE datname = 'intex'" | grep -q 1 \
    || as_postgres createdb -O intex intex
PGPASSWORD=intex psql -q -h localhost -U intex -d intex -v ON_ERROR_STOP=1 -f intex.sql
