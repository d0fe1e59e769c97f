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
dotnet build lorleRix.sln -c Debug
dotnet build stubs/SqlServer/SqlServer.csproj -c Release
