# Stand-in for the mail server: SMTP on 127.0.0.1 (no TLS) that accepts any AUTH login and keeps each message (keep_mail.KeepMail).
import argparse, asyncio
from aiosmtpd.smtp import SMTP, AuthResult
from keep_mail import KeepMail

ap = argparse.ArgumentParser()
ap.add_argument("--port", type=int, default=2525)
args = ap.parse_args()
handler = KeepMail()
loop = asyncio.new_event_loop()
loop.run_until_complete(loop.create_server(
    lambda: SMTP(handler, auth_require_tls=False, authenticator=lambda *a: AuthResult(success=True)), "127.0.0.1", args.port))
loop.run_forever()
