#!/usr/bin/env bash
# Installs what the program needs, builds it and starts it with its stand-ins, all on loopback:
#   MariaDB 3307 (data folder .run/mysql), SMTP stand-in 2525 (messages in .run/maildir),
#   HTTP stand-in 8081, fastcgi-mono-server4 9000, nginx 8080 (http://127.0.0.1:8080/api/...).
# Sourced by test.sh and run.sh: `start_all` then `stop_all`.
set -euo pipefail
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
RUN="$ROOT/.run"
WEBROOT="$ROOT/src/SyneLin"
PACKAGES="mono-complete mono-fastcgi-server4 nginx-light mariadb-server python3-aiosmtpd poppler-utils"

install_packages() {
  local missing=""
  for p in $PACKAGES; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
  if [ -n "$missing" ]; then
    echo "installing:$missing"
    apt-get update -q >/dev/null
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing >/dev/null
  fi
}

build() {
  dotnet build "$ROOT/SyneLin.slnx" -nologo -v q
}

wait_for() { # wait_for <what> <command...>
  local what=$1; shift
  for _ in $(seq 1 120); do "$@" >/dev/null 2>&1 && return 0; sleep 1; done
  echo "$what did not start" >&2; return 1
}

start_db() {
  local user; user=$(id -un)
  if [ ! -d "$RUN/mysql" ]; then
    mariadb-install-db --datadir="$RUN/mysql" --user="$user" --auth-root-authentication-method=normal >/dev/null 2>&1
  fi
  mariadbd --no-defaults --datadir="$RUN/mysql" --user="$user" --port=3307 --bind-address=127.0.0.1 \
    --socket="$RUN/mysql.sock" --pid-file="$RUN/mysql.pid" --log-error="$RUN/mysql.log" >/dev/null 2>&1 &
  wait_for MariaDB mariadb --no-defaults -S "$RUN/mysql.sock" -u root -e "SELECT 1"
  load_db
}

# A fresh database: the tables with their reference data, one procedure per data-layer method, then the store
# content for trying and testing (tests/data).
load_db() {
  local sql=(mariadb --no-defaults -S "$RUN/mysql.sock" -u root)
  "${sql[@]}" -e "DROP DATABASE IF EXISTS synelin; CREATE DATABASE synelin CHARACTER SET utf8mb4;
    CREATE USER IF NOT EXISTS 'synelin'@'127.0.0.1'; GRANT ALL ON synelin.* TO 'synelin'@'127.0.0.1';"
  cat "$ROOT"/src/SSDal/Sql/*.sql | "${sql[@]}" synelin
  cat "$ROOT"/src/SSDal/Sql/Procedures/*.sql | "${sql[@]}" synelin
  cat "$ROOT"/tests/data/*.sql | "${sql[@]}" synelin
}

start_smtp() {
  rm -rf "$RUN/maildir" && mkdir -p "$RUN/maildir/cur" "$RUN/maildir/new" "$RUN/maildir/tmp"
  /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox "$RUN/maildir" \
    >"$RUN/smtp.log" 2>&1 &
  echo $! >"$RUN/smtp.pid"
  wait_for "SMTP stand-in" bash -c "exec 3<>/dev/tcp/127.0.0.1/2525"
}

start_standin() {
  rm -f "$RUN/httpstandin.log"
  mono "$ROOT/stubs/HttpStandIn/bin/HttpStandIn.exe" "$RUN/httpstandin.log" >"$RUN/standin.out" 2>&1 &
  echo $! >"$RUN/standin.pid"
  wait_for "HTTP stand-in" bash -c "exec 3<>/dev/tcp/127.0.0.1/8081"
}

start_web() {
  fastcgi-mono-server4 /applications=/:"$WEBROOT" /socket=tcp:127.0.0.1:9000 \
    /logfile="$RUN/fastcgi.log" >"$RUN/fastcgi.out" 2>&1 &
  echo $! >"$RUN/fastcgi.pid"
  mkdir -p "$RUN/nginx"
  sed -e "s#@RUN@#$RUN#g" -e "s#@WEBROOT@#$WEBROOT#g" "$ROOT/scripts/nginx.conf" >"$RUN/nginx/nginx.conf"
  nginx -c "$RUN/nginx/nginx.conf"
  # the first request starts the app; wait until the API answers
  wait_for "the API" curl -sf -X POST -H 'Content-Type: application/json' -d '{"action":"Encript","value":"x"}' \
    http://127.0.0.1:8080/api/PaymentGateway/EncDecValue
}

start_all() {
  mkdir -p "$RUN"
  stop_all
  install_packages
  build
  start_db
  start_smtp
  start_standin
  start_web
}

stop_all() {
  [ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true
  for s in fastcgi smtp standin; do
    [ -f "$RUN/$s.pid" ] && kill "$(cat "$RUN/$s.pid")" 2>/dev/null || true
    rm -f "$RUN/$s.pid"
  done
  [ -f "$RUN/mysql.pid" ] && kill "$(cat "$RUN/mysql.pid")" 2>/dev/null || true
  sleep 1
}
