#!/usr/bin/env bash
# Starts the candidate list site: PostgreSQL with the schema, the build, fastcgi-mono-server4 and
# nginx in front of it, serving http://localhost:8080/candidateList.aspx. Run it again to restart.
set -eu
cd "$(dirname "$0")"
site=$PWD/src

pg_ctlcluster "$(ls /etc/postgresql | tail -n 1)" main start 2>/dev/null || true
runuser -u postgres -- psql -qc "DO \$\$BEGIN CREATE ROLE candidateapp LOGIN PASSWORD 'candidateapp'; EXCEPTION WHEN duplicate_object THEN END\$\$"
runuser -u postgres -- createdb -O candidateapp candidateapp 2>/dev/null || true
PGPASSWORD=candidateapp psql -h localhost -U candidateapp -d candidateapp -qf db/candidateDetails.sql

dotnet build src -nologo -v q

pkill -f fastcgi-mono-server4 && sleep 1
[ -f /tmp/candidateapp-nginx.pid ] && nginx -c /tmp/candidateapp-nginx.conf -s stop && sleep 1
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 > /tmp/candidateapp-mono.log 2>&1 &
cat > /tmp/candidateapp-nginx.conf <<CONF
pid /tmp/candidateapp-nginx.pid;
error_log /tmp/candidateapp-nginx.log;
events {}
http {
    access_log off;
    server {
        listen 8080;
        root $site;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
nginx -c /tmp/candidateapp-nginx.conf
for i in $(seq 60); do
    curl -sf -o /dev/null http://localhost:8080/candidateList.aspx && exit 0
    sleep 2
done
echo "the site did not answer; see /tmp/candidateapp-mono.log" >&2
exit 1
