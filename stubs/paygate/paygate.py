# Stand-in for the payment gateway (plain): hands out a transaction id and token, shows an unpaid page, never reports a payment.
import argparse, html, json, os
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit, parse_qs

ap = argparse.ArgumentParser()
ap.add_argument("--port", type=int, default=8092)
ap.add_argument("--dir", default=".run/pay")
args = ap.parse_args()
os.makedirs(args.dir, exist_ok=True)
store = os.path.join(args.dir, "requests.jsonl")
PATH = "/paynetz/epi/fts"


def records():
    if not os.path.exists(store):
        return []
    with open(store, encoding="utf-8") as f:
        return [json.loads(line) for line in f if line.strip()]


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        if urlsplit(self.path).path != PATH:
            return self.answer(404, "text/plain", "not found")
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8", "replace")
        rec = {k: v[0] for k, v in parse_qs(body, keep_blank_values=True).items()}
        n = len(records()) + 1
        rec.update(tempTxnId="T%d" % n, token="K%d" % n)
        with open(store, "a", encoding="utf-8") as f:
            f.write(json.dumps(rec) + "\n")
        url = html.escape("http://%s%s" % (self.headers.get("Host", "127.0.0.1:%d" % args.port), PATH))
        self.answer(200, "text/xml", '<?xml version="1.0" encoding="UTF-8"?><MMP><MERCHANT><RESPONSE><url>%s</url>'
                    '<param name="ttype">NBFundTransfer</param><param name="tempTxnId">%s</param><param name="token">%s</param>'
                    '<param name="txnStage">1</param></RESPONSE></MERCHANT></MMP>' % (url, rec["tempTxnId"], rec["token"]))

    def do_GET(self):
        url = urlsplit(self.path)
        if url.path != PATH:
            return self.answer(404, "text/plain", "not found")
        q = {k: v[0] for k, v in parse_qs(url.query).items()}
        txn = q.get("tempTxnId", "")
        amt = next((r.get("amt", "") for r in records() if r["tempTxnId"] == txn and r.get("token") == q.get("token")), "?")
        text = html.escape("Payment gateway stand-in: transaction %s for Rs. %s. This bill is not paid." % (txn, amt))
        self.answer(200, "text/html; charset=utf-8", "<html><head><title>Payment gateway stand-in</title></head><body><p>%s</p></body></html>" % text)

    def answer(self, code, ctype, text):
        body = text.encode()
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


HTTPServer(("127.0.0.1", args.port), Handler).serve_forever()
