#!/usr/bin/env bash
# Starts the whole program (PostgreSQL, the SQL Server stand-in, the SMTP sink,
# fastcgi-mono-server4 and nginx) and stays until Ctrl-C, which ends what it started.
set -euo pipefail
source "$(dirname "$0")/services.sh"
trap stop_started EXIT
start_all
echo "lorleRix runs at http://127.0.0.1:$WEB_PORT/ (mails in $MAIL_LOG; Ctrl-C ends it)"
while true; do sleep 3600; done
