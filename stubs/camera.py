#!/usr/bin/python3
"""Stand-in for one Axis network camera, a device that can't be had here (see README.md).

serve:  answers HTTP on port 80 of its address (the video control connects there, and the row's
        product number opens it as the camera's web page) and serves over FTP on port 21, for the
        user and password given, the two setup files that AxisVideo reads:
        etc/sysconfig/brand.conf (the product number) and
        usr/etc/param/par_image_appearance.conf (the Resolution enum list).
motion: connects from the camera's address to the recorder's port and sends a motion message.
Only loopback addresses (127.0.0.0/8) are taken.
"""
import argparse
import http.server
import ipaddress
import os
import socket
import tempfile
import threading

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


def loopback(text):
    if not ipaddress.ip_address(text).is_loopback:
        raise argparse.ArgumentTypeError("only 127.0.0.0/8 addresses: " + text)
    return text


class Page(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        body = ("<html><body>Camera stand-in " + self.server.server_address[0] + "</body></html>").encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/html")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


def write(root, path, text):
    path = os.path.join(root, path)
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "w") as f:
        f.write(text)


def serve(args):
    root = tempfile.mkdtemp(prefix="camera-")
    write(root, "etc/sysconfig/brand.conf", 'Brand="AXIS"\nProdNbr="%s"\n' % args.product)
    write(root, "usr/etc/param/par_image_appearance.conf",
          'ImageSource.I0.Appearance.Resolution="%s" type="enum:%s"\n'
          % (args.resolutions.split(",")[0], args.resolutions))
    web = http.server.ThreadingHTTPServer((args.ip, 80), Page)
    threading.Thread(target=web.serve_forever, daemon=True).start()
    authorizer = DummyAuthorizer()
    authorizer.add_user(args.user, args.password, root, perm="elr")
    handler = type("Handler", (FTPHandler,), {"authorizer": authorizer, "banner": "camera stand-in"})
    ftp = FTPServer((args.ip, 21), handler)
    print("camera stand-in on", args.ip, flush=True)
    ftp.serve_forever()


def motion(args):
    with socket.socket() as s:
        s.bind((args.ip, 0))
        s.connect((args.recorder, args.port))
        s.sendall(args.message.encode("ascii"))


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    commands = parser.add_subparsers(dest="command", required=True)
    s = commands.add_parser("serve")
    s.add_argument("--ip", type=loopback, default="127.0.0.1")
    s.add_argument("--user", default="root")
    s.add_argument("--password", default="pass")
    s.add_argument("--product", default="P1344")
    s.add_argument("--resolutions", default="1280x720,800x450,640x360,320x180")
    m = commands.add_parser("motion")
    m.add_argument("--ip", type=loopback, default="127.0.0.1")
    m.add_argument("--recorder", type=loopback, default="127.0.0.1")
    m.add_argument("--port", type=int, default=7004)
    m.add_argument("--message", default="motion")
    args = parser.parse_args()
    serve(args) if args.command == "serve" else motion(args)


if __name__ == "__main__":
    main()
