#!/usr/bin/env python3
"""Stand-in for the dynamic-DNS service ddns-service.example, which can't be reached here.

Clients reach it as their HTTP proxy, so the program keeps its own addresses. Accounts live in memory.
Usage: python3 stubs/ddns_server.py [port, default 8080] [newest version, default 1.0.0.0]
It prints one line per request."""
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 8080
NEWEST = sys.argv[2] if len(sys.argv) > 2 else "1.0.0.0"
accounts = {}  # user name -> {password, email, subdomain, ip}


def register(form, ip):
    fields = ("user_name", "password", "email", "subdomain")
    if not all(form.get(name) for name in fields):
        return "Please fill in user name, password, email and subdomain"
    if form["user_name"] in accounts:
        return "User name is already taken"
    if any(a["subdomain"] == form["subdomain"] for a in accounts.values()):
        return "Subdomain is already taken"
    accounts[form["user_name"]] = dict((name, form[name]) for name in fields[1:])
    accounts[form["user_name"]]["ip"] = ip
    return "Successfull|" + ip


def update(form, ip):
    account = accounts.get(form.get("user_name"))
    if not account or account["password"] != form.get("password"):
        return "Incorrect user name or password"
    account["ip"] = ip
    return "Successfull|" + ip


def remove(form, ip):
    account = accounts.get(form.get("user_name"))
    if not account or account["password"] != form.get("password") or account["subdomain"] != form.get("subdomain"):
        return "No such registration"
    del accounts[form["user_name"]]
    return "Successfull"


POSTS = {
    "/remote_register.php": register,
    "/remote_update.php": update,
    "/remote_remove_registration.php": remove,
    "/remote_version.php": lambda form, ip: NEWEST,
}


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, text, kind="text/plain"):
        print(self.command, self.path, code, text if kind == "text/plain" else "(page)", flush=True)
        body = text.encode()
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        path = urlsplit(self.path).path
        self.answer(200, "<html><body><h1>ddns-service.example</h1><p>%s</p></body></html>" % path, "text/html")

    def do_POST(self):
        data = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode()
        form = dict((k, v[0]) for k, v in parse_qs(data, keep_blank_values=True).items())
        handler = POSTS.get(urlsplit(self.path).path)
        if handler:
            self.answer(200, handler(form, self.client_address[0]))
        else:
            self.answer(404, "Not found")

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
