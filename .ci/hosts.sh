#!/usr/bin/env bash
# Points the NTP pool names that the game asks (DataCenter.TryGetNetworkTime) at the stand-in SNTP responder
# on 127.0.0.1, by adding them to /etc/hosts when missing.
set -eu
missing=""
for name in cn.pool.ntp.org asia.pool.ntp.org pool.ntp.org; do
    if ! awk -v n="$name" '$1 !~ /^#/ { for (i = 2; i <= NF; i++) if ($i == n) found = 1 } END { exit !found }' /etc/hosts; then
        missing="$missing $name"
    fi
done
if [ -n "$missing" ]; then
    echo "127.0.0.1$missing" >> /etc/hosts
fi
