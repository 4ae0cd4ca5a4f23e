#!/usr/bin/env python3
"""Stand-in for the network standard-time server that RegSoft.MyStringSecurity.GetStandardTime asks.
It answers every GET with this machine's current time in the tags that GetStandardTime parses.
The address it serves is the StandardTimeUrl setting in App.config. Usage: timeserver.py [port]"""
import sys
from datetime import datetime
from http.server import BaseHTTPRequestHandler, HTTPServer


class TimeHandler(BaseHTTPRequestHandler):
    def do_GET(self):
        now = datetime.now()
        body = "<time><year>%d</year><month>%d</month><day>%d</day><hour>%d</hour><minite>%d</minite><second>%d</second></time>" % (
            now.year, now.month, now.day, now.hour, now.minute, now.second)
        data = body.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 18080), TimeHandler).serve_forever()
