"""Stand-in for the VendorPortal WebApi: the tray's calls in memory, and the management panel's as POST
/admin/devices/CODE/activate, /admin/devices/CODE/revoke, /admin/tenants/TENANT/unread/COUNT.
Usage: python3 portal_stub.py PORT TENANT...   (PORT 0: any free one)"""
import json, secrets, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

unread = {tenant: 0 for tenant in sys.argv[2:]}
devices = {}


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body={}):
        self.send_response(status)
        self.end_headers()
        self.wfile.write(json.dumps(body).encode())

    def do_POST(self):
        path = self.path.strip("/").split("/")
        if path == ["api", "tray", "devices"]:
            tenant = json.loads(self.rfile.read(int(self.headers["Content-Length"]))).get("tenant")
            if tenant not in unread:
                return self.reply(404)
            code, secret = secrets.token_hex(4).upper(), secrets.token_urlsafe(16)
            devices[code] = {"tenant": tenant, "secret": secret, "status": "pending", "token": None}
            return self.reply(200, {"code": code, "secret": secret})
        if path[:2] == ["admin", "devices"] and len(path) == 4 and path[2] in devices:
            device = devices[path[2]]
            if path[3:] == ["activate"]:
                device.update(status="activated", token=secrets.token_urlsafe(24))
            elif path[3:] == ["revoke"]:
                device["status"] = "revoked"
            return self.reply(200, device)
        if path[:2] == ["admin", "tenants"] and len(path) == 5 and path[2] in unread:
            unread[path[2]] = int(path[4])
            return self.reply(200)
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
        if path == ["api", "tray", "unread"]:
            for device in devices.values():
                if device["status"] == "activated" and self.headers["Authorization"] == "Bearer " + device["token"]:
                    chat = f"http://{self.headers['Host']}/webchat/{device['tenant']}"
                    return self.reply(200, {"unread": unread[device["tenant"]], "chatUrl": chat})
            return self.reply(401)
        self.reply(404)


server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
print(server.server_port, flush=True)
server.serve_forever()
