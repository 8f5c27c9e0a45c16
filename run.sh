#!/usr/bin/env bash
# Starts the API with its database and stand-ins, in the foreground; Ctrl-C stops them all.
. "$(dirname "$0")/scripts/services.sh"
trap stop_all EXIT
start_all
echo "SyneLin API: http://127.0.0.1:8080/api/  (mails kept in $RUN/maildir)"
wait
