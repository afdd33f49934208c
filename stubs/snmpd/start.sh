#!/bin/bash
# Starts the stand-in SNMP device of the network sweep (stubs/snmpd): Debian's snmpd (package
# snmpd) with snmpd.conf, answering on 127.0.0.1 UDP 161 to community "public"; UDP 161 needs root.
# Idempotent: when it already answers it does nothing; otherwise it stops what its own pid file
# names (and Debian's snmpd service, which would hold the port) and starts it, keeping pid file,
# log and state in ${SNMPD_STANDIN_DIR:-/tmp/snmpd-standin}.
set -euo pipefail
HERE=$(cd "$(dirname "$0")" && pwd)
RUN=${SNMPD_STANDIN_DIR:-/tmp/snmpd-standin}
answers() { snmpget -v1 -c public -t 1 -r 0 -Oqv 127.0.0.1 1.3.6.1.2.1.1.5.0 2>/dev/null | grep -q switch1.corp.example; }

if [ -f "$RUN/snmpd.pid" ] && kill -0 "$(cat "$RUN/snmpd.pid")" 2>/dev/null; then
  if answers; then echo "stand-in SNMP device already running on 127.0.0.1:161"; exit 0; fi
  kill "$(cat "$RUN/snmpd.pid")"; sleep 0.5
fi
service snmpd stop >/dev/null 2>&1 || true
mkdir -p "$RUN"
MIBS="" SNMP_PERSISTENT_DIR="$RUN" /usr/sbin/snmpd -C -c "$HERE/snmpd.conf" -Lf "$RUN/snmpd.log" -p "$RUN/snmpd.pid"
for i in $(seq 50); do answers && exit 0; sleep 0.1; done
echo "snmpd did not answer on 127.0.0.1:161 (see $RUN/snmpd.log)" >&2
exit 1
