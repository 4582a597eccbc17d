#!/usr/bin/env python3
"""Stand-in for the web servers that the Dashboard reaches (the Channel 9 feed, the update
server), which are not reachable here: an HTTP proxy on this machine that answers each request
from a file, FOLDER/<host>/<path>, the query left out, and 404 when there is none. Programs are
pointed at it with the standard variable: http_proxy=http://127.0.0.1:PORT/

    python3 stubs/webproxy.py FOLDER [PORT]    (PORT defaults to 8642)
"""
import os
import sys
import urllib.parse
from http.server import BaseHTTPRequestHandler, HTTPServer

FOLDER = os.path.abspath(sys.argv[1])


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        host = url.hostname or self.headers.get('Host', '').split(':')[0]
        path = os.path.normpath(os.path.join(FOLDER, host, urllib.parse.unquote(url.path).lstrip('/')))
        if not path.startswith(FOLDER + os.sep) or not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, 'rb') as f:
            data = f.read()
        self.send_response(200)
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


HTTPServer(('127.0.0.1', int(sys.argv[2]) if len(sys.argv) > 2 else 8642), Handler).serve_forever()
