#!/usr/bin/env bash
# Builds the data-block stand-in into src/Bin, loads db/ into MariaDB, starts fastcgi-mono-server4
# and nginx on 127.0.0.1, and prints the page's URL once it answers.
set -e
cd "$(dirname "$0")"
mkdir -p src/App_Data
dotnet build stubs -c Release -o src/Bin -nologo -v q
service mariadb start
mariadb < db/schema.sql
pkill -f fastcgi-mono-server4 || true
while pgrep -f fastcgi-mono-server4 > /dev/null; do sleep 1; done
nohup fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 > src/App_Data/fastcgi.log 2>&1 &
nginx -p "$PWD/" -c nginx.conf -s reload 2> /dev/null || nginx -p "$PWD/" -c nginx.conf
url=http://127.0.0.1:8080/FrontEnd/ft5minintra.aspx
for i in $(seq 90); do
    if curl -sf "$url?param=1" > /dev/null; then
        echo "$url"
        exit 0
    fi
    sleep 2
done
echo "The page did not answer; see src/App_Data/fastcgi.log" >&2
exit 1
