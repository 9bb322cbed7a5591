#!/usr/bin/env bash
# Builds the screen into web/bin and serves web/ with fastcgi-mono-server4 behind nginx, both on
# 127.0.0.1. PORT (8080), FCGI_PORT (9000) and LOGON_ID (ADMIN, the signed-in user) can be set.
set -e
cd "$(dirname "$0")"
bash install.sh
dotnet build src -c Release -o web/bin
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
RUN=$(mktemp -d)
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events {}
http {
	access_log off;
	client_body_temp_path $RUN;
	server {
		listen 127.0.0.1:$PORT;
		root $PWD/web;
		location / {
			include /etc/nginx/fastcgi_params;
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
			fastcgi_param PATH_INFO "";
			fastcgi_pass 127.0.0.1:$FCGI_PORT;
		}
	}
}
CONF
fastcgi-mono-server4 /applications=/:"$PWD/web/" /socket=tcp:127.0.0.1:$FCGI_PORT &
nginx -c "$RUN/nginx.conf" &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
echo "Open http://127.0.0.1:$PORT/index.ashx?ZZLiveBlock=${LOGON_ID:-ADMIN}"
wait
