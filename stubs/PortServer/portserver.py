#!/usr/bin/env python3
"""Stand-in for the internet port-test server of the outbound port check (-testports): on
127.0.0.1 it sends back whatever a TCP client or a UDP datagram sends it, on each port given.
Usage: python3 portserver.py --tcp PORT... --udp PORT..."""
import socketserver, sys, threading

class Tcp(socketserver.BaseRequestHandler):
    def handle(self):
        while data := self.request.recv(256):
            self.request.sendall(data)

class Udp(socketserver.BaseRequestHandler):
    def handle(self):
        data, sock = self.request
        sock.sendto(data, self.client_address)

socketserver.TCPServer.allow_reuse_address = True
kind, servers = "--tcp", []
for a in sys.argv[1:]:
    if a.startswith("--"):
        kind = a
    elif kind == "--tcp":
        servers.append(socketserver.ThreadingTCPServer(("127.0.0.1", int(a)), Tcp))
    else:
        servers.append(socketserver.ThreadingUDPServer(("127.0.0.1", int(a)), Udp))
for s in servers:
    threading.Thread(target=s.serve_forever, daemon=True).start()
print("port server listening", sys.argv[1:], flush=True)
threading.Event().wait()
