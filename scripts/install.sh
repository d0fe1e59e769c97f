#!/usr/bin/env bash
# Installs what a new machine lacks, then builds everything.
set -euo pipefail
cd "$(dirname "$0")/.."
need=()
for p in mono-complete mono-fastcgi-server4 libmono-microsoft-web-infrastructure1.0-cil nginx-light postgresql python3-aiosmtpd fonts-dejavu-core; do
    dpkg -s "$p" >/dev/null 2>&1 || need+=("$p")
done
if [ ${#need[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${need[@]}"
fi
npm ci --prefix lorleRix.MVC
# Every school database the SQL Server stand-in serves keeps its own PostgreSQL connections.
for conf in /etc/postgresql/*/main/conf.d; do
    if [ ! -f "$conf/lorlerix.conf" ]; then
        echo "max_connections = 500" > "$conf/lorlerix.conf"
        # A cluster that the package install already started takes the setting on a restart.
        version=$(basename "$(dirname "$(dirname "$conf")")")
        if pg_lsclusters -h | grep -q "^$version main .* online"; then pg_ctlcluster "$version" main restart; fi
    fi
done
dotnet build lorleRix.sln -c Debug
dotnet build stubs/SqlServer/SqlServer.csproj -c Release
