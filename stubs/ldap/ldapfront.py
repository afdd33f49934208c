#!/usr/bin/env python3
"""LDAP front of the stand-in Active Directory domain controller (stubs/ldap), started by start.sh.

Listens on 127.0.0.1 and on the domain controllers' own addresses (start.sh lists their names there in
/etc/hosts, so the collectors reach a controller by its name too) and relays each LDAP connection to
slapd's socket, answering three requests the way a domain controller does where slapd cannot:
- a simple bind whose name is no DN ("user", "DOMAIN\\user", "user@domain"; AD resolves these, and
  Mono's DirectoryEntry sends the user name it is given as is) binds as the account found by
  sAMAccountName or userPrincipalName; an unknown name binds as a DN that does not exist, so slapd
  answers invalidCredentials as AD does;
- a search based at "rootDSE" (Mono's DirectoryEntry sends that for LDAP://<dc>/rootDSE, which
  slapd rejects as no DN) reads the root DSE;
- a search whose filter is (objectCategory=<class name>) asks for the DN that AD expands that name to,
  CN=<Class-Name>,CN=Schema,CN=Configuration,<domain DN>.
In search results, DNs get AD's upper-case CN=, OU=, DC= (slapd writes them in lower case; the
collectors cut DNs at "CN=", ",DC" ...). Everything else passes through unchanged, both ways.
Usage: ldapfront.py <port> <slapd socket> <domain DN> <lookup DN> <lookup password> [address,...]
"""
import re, socket, subprocess, sys, threading, urllib.parse

PORT, SOCK, BASE, LOOKUP_DN, LOOKUP_PW = sys.argv[1:6]
URI = "ldapi://" + urllib.parse.quote(SOCK, safe="")
cache = {}


def header(buf, pos):
    """(tag, start of value, end of value) of the BER element at pos, or None if incomplete."""
    if len(buf) < pos + 2:
        return None
    tag, n, pos = buf[pos], buf[pos + 1], pos + 2
    if n & 0x80:
        size = n & 0x7F
        if len(buf) < pos + size:
            return None
        n, pos = int.from_bytes(buf[pos:pos + size], "big"), pos + size
    return tag, pos, pos + n


def element(tag, value):
    n = len(value)
    size = bytes([n]) if n < 0x80 else bytes([0x80 | ((n.bit_length() + 7) // 8)]) + n.to_bytes((n.bit_length() + 7) // 8, "big")
    return bytes([tag]) + size + value


def account_dn(name):
    """The DN of the account a non-DN bind name stands for (looked up in slapd, then cached)."""
    if name not in cache:
        user = name.split("\\")[-1]
        esc = lambda s: "".join("\\%02x" % ord(c) if c in "()*\\\0" else c for c in s)
        filt = "(|(sAMAccountName=%s)(userPrincipalName=%s))" % (esc(user), esc(user))
        out = subprocess.run(["ldapsearch", "-x", "-LLL", "-o", "ldif-wrap=no", "-H", URI, "-D", LOOKUP_DN,
                              "-w", LOOKUP_PW, "-b", BASE, filt, "1.1"], capture_output=True, text=True).stdout
        dns = [l[4:] for l in out.splitlines() if l.startswith("dn: ")]
        cache[name] = dns[0] if dns else "CN=%s,CN=Users,%s" % (user.replace(",", "\\,"), BASE)
    return cache[name]


def rewrite(msg):
    """One LDAPMessage from the client, with the bind name or search base replaced if needed."""
    _, start, end = header(msg, 0)
    _, _, id_end = header(msg, start)
    op_tag, op_start, op_end = header(msg, id_end)
    if op_tag == 0x60:  # BindRequest: version, name, authentication
        _, _, v_end = header(msg, op_start)
        _, n_start, n_end = header(msg, v_end)
        name = msg[n_start:n_end].decode("utf-8", "replace")
        if not name or "=" in name:
            return msg
        new = element(0x04, account_dn(name).encode()) + msg[n_end:op_end]
        op = element(0x60, msg[op_start:v_end] + new)
    elif op_tag == 0x63:  # SearchRequest: baseObject, scope, derefAliases, sizeLimit, timeLimit, typesOnly, filter, ...
        _, b_start, b_end = header(msg, op_start)
        base = b"" if msg[b_start:b_end].lower() == b"rootdse" else msg[b_start:b_end]
        pos = b_end
        for _ in range(5):
            pos = header(msg, pos)[2]
        f_tag, f_start, f_end = header(msg, pos)
        filt = msg[pos:f_end]
        if f_tag == 0xA3:  # equalityMatch: attributeDesc, assertionValue
            _, a_start, a_end = header(msg, f_start)
            _, v_start, v_end = header(msg, a_end)
            value = msg[v_start:v_end]
            if msg[a_start:a_end].lower() == b"objectcategory" and b"=" not in value:
                # msExchExchangeServer -> CN=ms-Exch-Exchange-Server,CN=Schema,CN=Configuration,<domain>
                value = b"CN=" + re.sub(rb"(?<=[a-z])(?=[A-Z])", b"-", value) + b",CN=Schema,CN=Configuration," + BASE.encode()
                filt = element(0xA3, msg[f_start:a_end] + element(0x04, value))
        op = element(0x63, element(0x04, base) + msg[b_end:pos] + filt + msg[f_end:op_end])
    else:
        return msg
    return element(0x30, msg[start:id_end] + op + msg[op_end:end])


def ad_dn(value):
    return re.sub(rb"(^|,)(cn|ou|dc)=", lambda m: m.group(1) + m.group(2).upper() + b"=", value)


def entry(msg):
    """One LDAPMessage from slapd; in a SearchResultEntry the DN and DN values are written as AD does."""
    _, start, end = header(msg, 0)
    _, _, id_end = header(msg, start)
    op_tag, op_start, op_end = header(msg, id_end)
    if op_tag != 0x64:  # SearchResultEntry: objectName, attributes
        return msg
    _, n_start, n_end = header(msg, op_start)
    _, a_start, a_end = header(msg, n_end)
    attrs, pos = b"", a_start
    while pos < a_end:  # PartialAttribute: type, SET OF value
        _, p_start, p_end = header(msg, pos)
        _, t_start, t_end = header(msg, p_start)
        _, v_start, v_end = header(msg, t_end)
        vals, vpos = b"", v_start
        while vpos < v_end:
            _, x_start, x_end = header(msg, vpos)
            vals += element(0x04, ad_dn(msg[x_start:x_end]) if re.match(rb"(cn|ou|dc)=", msg[x_start:x_end]) else msg[x_start:x_end])
            vpos = x_end
        attrs += element(0x30, msg[p_start:t_end] + element(0x31, vals))
        pos = p_end
    op = element(0x64, element(0x04, ad_dn(msg[n_start:n_end])) + element(0x30, attrs))
    return element(0x30, msg[start:id_end] + op + msg[op_end:end])


def relay(source, target, change):
    """Copies LDAP messages from source to target, each through change, until either side closes.
    A search's entries and references go out together with the response that ends it, in one send."""
    buf, out = b"", b""
    try:
        while True:
            data = source.recv(65536)
            if not data:
                break
            buf += data
            while True:
                h = header(buf, 0)
                if h is None or len(buf) < h[2]:
                    break
                out += change(buf[:h[2]])
                # the operation follows the message ID; SearchResultEntry and -Reference wait for the rest
                if header(buf, header(buf, h[1])[2])[0] not in (0x64, 0x73):
                    target.sendall(out)
                    out = b""
                buf = buf[h[2]:]
    except OSError:
        pass
    for s in (source, target):
        try:
            s.shutdown(socket.SHUT_RDWR)
        except OSError:
            pass
        s.close()


def main():
    for address in ["127.0.0.1"] + (sys.argv[6].split(",") if len(sys.argv) > 6 and sys.argv[6] else []):
        listener = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
        listener.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
        listener.bind((address, int(PORT)))
        listener.listen(64)
        threading.Thread(target=serve, args=(listener,), daemon=True).start()
    threading.Event().wait()


def serve(listener):
    while True:
        client, _ = listener.accept()
        server = socket.socket(socket.AF_UNIX, socket.SOCK_STREAM)
        try:
            server.connect(SOCK)
        except OSError:
            client.close()
            continue
        threading.Thread(target=relay, args=(client, server, rewrite), daemon=True).start()
        threading.Thread(target=relay, args=(server, client, entry), daemon=True).start()


if __name__ == "__main__":
    main()
