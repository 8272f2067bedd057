# Stand-in for the SMS gateway: checks the auth key and number, keeps each message in <dir>/messages.jsonl.
import argparse, json, os
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit, parse_qs

ap = argparse.ArgumentParser()
ap.add_argument("--port", type=int, default=8091)
ap.add_argument("--authkey", action="append", default=[])
ap.add_argument("--dir", default=".run/sms")
args = ap.parse_args()
os.makedirs(args.dir, exist_ok=True)
store = os.path.join(args.dir, "messages.jsonl")


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if url.path != "/sendsms":
            return self.answer(404, "Error: not found")
        q = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        mobile = q.get("mobile", "").strip()
        if q.get("authkey", "") not in args.authkey:
            return self.answer(200, "Error: invalid authentication key")
        if not mobile.isdigit():
            return self.answer(200, "Error: invalid mobile number")
        n = 1
        if os.path.exists(store):
            with open(store, encoding="utf-8") as f:
                n += sum(1 for _ in f)
        with open(store, "a", encoding="utf-8") as f:
            f.write(json.dumps({"id": n, "authkey": q["authkey"], "mobile": mobile, "message": q.get("message", "")}) + "\n")
        self.answer(200, "Message Submitted, id %d" % n)

    def answer(self, code, text):
        body = text.encode()
        self.send_response(code)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
