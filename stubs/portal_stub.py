"""Stand-in for the VendorPortal WebApi, which can't be had here: the tray's calls, and admin calls in
place of the portal's management panel. In memory, standard library only. Prints its port on start.
Usage: python3 stubs/portal_stub.py PORT TENANT...   (127.0.0.1; PORT 0 picks a free one)
Admin: POST /admin/devices/CODE/activate, POST /admin/devices/CODE/revoke"""
import json, secrets, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

unread = {tenant: 0 for tenant in sys.argv[2:]}
devices = {}  # code -> {"tenant", "secret", "status", "token"}


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body={}):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        path = self.path.strip("/").split("/")
        if path == ["api", "tray", "devices"]:
            tenant = json.loads(self.rfile.read(int(self.headers["Content-Length"]))).get("tenant")
            if tenant not in unread:
                return self.reply(404, {"error": "unknown tenant"})
            code, secret = secrets.token_hex(4).upper(), secrets.token_urlsafe(16)
            devices[code] = {"tenant": tenant, "secret": secret, "status": "pending", "token": None}
            return self.reply(200, {"code": code, "secret": secret})
        if path[:2] == ["admin", "devices"] and path[2:3][0] in devices:
            device = devices[path[2]]
            if path[3:] == ["activate"]:
                device.update(status="activated", token=secrets.token_urlsafe(24))
            elif path[3:] == ["revoke"]:
                device["status"] = "revoked"
            return self.reply(200, device)
        self.reply(404)

    def do_GET(self):
        path = self.path.strip("/").split("/")
        if path[:3] == ["api", "tray", "devices"] and path[4:] == ["activation"]:
            device = devices.get(path[3])
            if device is None:
                return self.reply(404)
            if self.headers["X-Device-Secret"] != device["secret"]:
                return self.reply(403)
            return self.reply(200, {"status": device["status"], "token": device["token"]})
        self.reply(404)


server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
print(server.server_port, flush=True)
server.serve_forever()
