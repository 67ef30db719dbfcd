#!/usr/bin/env bash
# Builds the SolsaRa site and starts it with its stand-in services (stubs/Services).
#   ./site.sh start   serves http://127.0.0.1:8080/ until Ctrl-C, then stops what it started
#   ./site.sh test    runs the tests in tests/ against them, stops them, exits with the tests' status
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
web=$root/src/SolsaRa/SolsaRa/SolsaRa
run=$root/run
pids=()

stop() {
    for pid in "${pids[@]}"; do kill "$pid" 2>/dev/null || true; done
    wait 2>/dev/null || true
}
trap stop EXIT
trap 'exit 130' INT TERM

build() {
    dotnet build "$web/SolsaRa.csproj" -nologo -v q
    dotnet build "$root/stubs/Services" -nologo -v q -o "$run/services"
}

start() {
    mkdir -p "$run/nginx"
    (cd "$run/services" && exec dotnet Services.dll --urls http://127.0.0.1:5080) > "$run/services.log" 2>&1 &
    pids+=($!)
    fastcgi-mono-server4 /applications=/:"$web" /socket=tcp:127.0.0.1:9090 > "$run/mono.log" 2>&1 &
    pids+=($!)
    cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log $run/nginx-access.log;
    client_body_temp_path $run/nginx;
    fastcgi_temp_path $run/nginx;
    server {
        listen 127.0.0.1:8080;
        root $web;
        location / {
            fastcgi_pass 127.0.0.1:9090;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
    nginx -c "$run/nginx.conf" -p "$run/nginx" &
    pids+=($!)
    for _ in $(seq 180); do
        if curl -sf -o /dev/null http://127.0.0.1:5080/api/CustomRelease/GetCustomDetails -H 'Content-Type: application/json' -d '{}' \
            && curl -sf -o /dev/null http://127.0.0.1:8080/TopUpConfirmation.aspx; then
            return 0
        fi
        sleep 1
    done
    echo "the site did not start; see $run/*.log" >&2
    return 1
}

case "${1:-}" in
    start)
        build
        start
        echo "SolsaRa at http://127.0.0.1:8080/TopUpConfirmation.aspx (Ctrl-C stops it); logs in $run/"
        wait
        ;;
    test)
        build
        start
        SOLSARA_SERVICES_LOG="$run/services.log" SOLSARA_SITE_LOG="$web/App_Data/SolsaRa.log" dotnet test "$root/tests/SolsaRa.Tests" -nologo
        ;;
    *)
        echo "usage: $0 start|test" >&2
        exit 2
        ;;
esac
