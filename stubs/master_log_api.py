#!/usr/bin/env python3
# Stand-in for the companion logger's API (the master log is that program's, which can't be had here).
# Usage: master_log_api.py PORT MASTERLOG.csv. The CSV's first row names the fields (e.g. CALL,COUNTRYWORKED).
# Each request line "FIELD,value" is answered YES when a row of the file holds that value in that field, else NO.
import csv, socketserver, sys

class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        for line in self.rfile:
            field, _, value = line.decode().strip().partition(",")
            with open(sys.argv[2], newline="") as f:
                found = any(row.get(field, "").strip().lower() == value.lower() for row in csv.DictReader(f))
            self.wfile.write(b"YES\n" if found else b"NO\n")

socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
