#!/bin/bash
# Starts the stand-in Active Directory domain controller (stubs/ldap) for runs and tests: Debian's
# slapd with ad.schema, rootdse.ldif and the made-up domain corp.example from corp.ldif, behind
# ldapfront.py on 127.0.0.1 port ${LDAP_STANDIN_PORT:-389}. Runs give the collectors 127.0.0.1 as
# the domain controller and CORP\scanadmin / Scan-Pass1 as credentials.
# Idempotent: when both are already up it does nothing; otherwise it stops what its own pid files
# name, loads a fresh copy of the domain into ${LDAP_STANDIN_DIR:-/tmp/ldap-standin} and starts both.
# Where /etc/hosts is writable (CI runs as root) it lists there the names of the domain's computers
# on 127.0.1.x, as the domain's DNS would, so that looking them up stays on this machine, and the
# domain's own name on 127.0.0.1 (a domain name finds its controller), as the GUI binds to the typed domain.
set -euo pipefail
HERE=$(cd "$(dirname "$0")" && pwd)
RUN=${LDAP_STANDIN_DIR:-/tmp/ldap-standin}
PORT=${LDAP_STANDIN_PORT:-389}
BASE="DC=corp,DC=example"
ROOTDN="CN=Administrator,CN=Users,$BASE"
ROOTPW=Admin-Pass1
URI="ldapi://$(python3 -c 'import sys, urllib.parse; print(urllib.parse.quote(sys.argv[1], safe=""))' "$RUN/ldapi")"

alive() { [ -f "$RUN/$1.pid" ] && kill -0 "$(cat "$RUN/$1.pid" 2>/dev/null)" 2>/dev/null; }
answers() { ldapsearch -x -H "ldap://127.0.0.1:$PORT" -b "" -s base namingContexts >/dev/null 2>&1; }

if [ -w /etc/hosts ]; then
  # One line per computer account: 127.0.1.N, its dNSHostName if any, its name; rewritten each start.
  mark="# corp.example stand-in (stubs/ldap)"
  hosts=$(grep -v "$mark" /etc/hosts || true)
  { echo "$hosts"
    printf "127.0.0.1\tcorp.example\t%s\n" "$mark"
    awk -v mark="$mark" 'BEGIN { RS = "" } /\nobjectClass: computer\n/ {
      cn = ""; dns = ""; n = split($0, l, "\n")
      for (i = 1; i <= n; i++) { if (l[i] ~ /^cn: /) cn = substr(l[i], 5); if (l[i] ~ /^dNSHostName: /) dns = substr(l[i], 14) " " }
      printf "127.0.1.%d\t%s%s\t%s\n", ++k, dns, tolower(cn), mark }' "$HERE/corp.ldif"; } > /etc/hosts
fi

if alive slapd && alive front && answers; then
  echo "stand-in domain controller already running on 127.0.0.1:$PORT"
  exit 0
fi
for p in front slapd; do
  if alive $p; then kill "$(cat "$RUN/$p.pid")"; fi
done
for i in $(seq 50); do alive slapd || alive front || break; sleep 0.1; done

rm -rf "$RUN"
mkdir -p "$RUN/configuration" "$RUN/domain"
sed "s|@RUN@|$RUN|g; s|@HERE@|$HERE|g" "$HERE/slapd.conf" > "$RUN/slapd.conf"
/usr/sbin/slapd -f "$RUN/slapd.conf" -h "$URI/"
for i in $(seq 50); do [ -S "$RUN/ldapi" ] && break; sleep 0.1; done

# AD keeps every object's name (its first RDN's value) and distinguishedName; add them on load.
awk '/^dn: /{ print; dn = substr($0, 5); rdn = dn; sub(/,.*/, "", rdn); sub(/^[^=]*=/, "", rdn)
              print "distinguishedName: " dn; print "name: " rdn; next } { print }' "$HERE/corp.ldif" |
  ldapadd -x -H "$URI" -D "$ROOTDN" -w "$ROOTPW" >/dev/null

# The relay answers on the domain controllers' addresses of /etc/hosts too (computers under OU=Domain Controllers).
DCS=$(awk 'BEGIN { RS = "" } /\nobjectClass: computer\n/ { ++k; if ($0 ~ /^dn: [^\n]*,OU=Domain Controllers,/) printf "%s127.0.1.%d", (n++ ? "," : ""), k }' "$HERE/corp.ldif")
nohup python3 "$HERE/ldapfront.py" "$PORT" "$RUN/ldapi" "$BASE" "$ROOTDN" "$ROOTPW" "$DCS" >"$RUN/front.log" 2>&1 &
echo $! > "$RUN/front.pid"
for i in $(seq 50); do answers && break; sleep 0.1; done

answers && echo "stand-in domain controller running on 127.0.0.1:$PORT ($RUN)"
