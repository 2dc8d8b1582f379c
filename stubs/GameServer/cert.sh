#!/usr/bin/env bash
# Makes, once, the game server stand-in's self-signed certificate for gameserver.example and ws.portal.example in
# DIR (server.pem, server.key) and a private Mono trust store that holds it: run Mono with XDG_CONFIG_HOME=DIR.
set -euo pipefail
dir=$1
[ -f "$dir/server.pem" ] && exit 0
mkdir -p "$dir/.mono/new-certs/Trust"
openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=gameserver.example \
  -addext subjectAltName=DNS:gameserver.example,DNS:ws.portal.example -keyout "$dir/server.key" -out "$dir/server.pem" 2>/dev/null
cp "$dir/server.pem" "$dir/.mono/new-certs/Trust/$(openssl x509 -noout -subject_hash -in "$dir/server.pem").0"
