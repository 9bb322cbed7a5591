#!/usr/bin/env bash
# Installs what a new machine lacks: Mono (runtime, System.Web, Mono.Data.Sqlite), its FastCGI server and nginx.
set -e
if command -v mono >/dev/null && command -v fastcgi-mono-server4 >/dev/null && command -v nginx >/dev/null \
	&& [ -f /usr/lib/mono/4.5/Mono.Data.Sqlite.dll ]; then exit 0; fi
apt-get update
DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mono-fastcgi-server4 nginx-light
