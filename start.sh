#!/usr/bin/env bash
# Starts the application on 127.0.0.1: creates the SQLite database from the shipped schema when it
# is missing, then the SMTP server (prints every mail to .run/smtp.log), fastcgi-mono-server4 with
# the application and nginx in front of it. Build first (see README). Stop with ./start.sh stop.
set -e
cd "$(dirname "$0")"
ROOT="$PWD/src/Ser"
RUN="$PWD/.run"
PORT="${PORT:-8080}"; FCGI="${FCGI:-9000}"; SMTP="${SMTP:-2525}"
stop() {
  [ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true
  for p in fastcgi smtp; do [ -f "$RUN/$p.pid" ] && kill "$(cat "$RUN/$p.pid")" 2>/dev/null || true; done
  rm -f "$RUN"/*.pid
}
if [ "$1" = "stop" ]; then stop; exit 0; fi
stop
mkdir -p "$RUN"
[ -f "$ROOT/App_Data/Ser.db" ] || sqlite3 "$ROOT/App_Data/Ser.db" < "$ROOT/App_Data/Schema.sql"
nohup /usr/bin/python3 -m aiosmtpd -n -l "127.0.0.1:$SMTP" > "$RUN/smtp.log" 2>&1 &
echo $! > "$RUN/smtp.pid"
export MONO_IOMAP=all
nohup fastcgi-mono-server4 "/applications=/:$ROOT" "/socket=tcp:127.0.0.1:$FCGI" > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
sed -e "s#@RUN@#$RUN#g" -e "s#@ROOT@#$ROOT#g" -e "s#@PORT@#$PORT#g" -e "s#@FCGI@#$FCGI#g" host/nginx.conf > "$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf" -p "$RUN"
echo "Open http://127.0.0.1:$PORT/ (SMTP server on 127.0.0.1:$SMTP, mails in .run/smtp.log)"
