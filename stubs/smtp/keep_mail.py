# Stand-in for the mail server: aiosmtpd handler that keeps each received message as a .eml file in MAIL_DIR.
import os, time


class KeepMail:
    def __init__(self, folder=None):
        self.folder = folder or os.environ.get("MAIL_DIR", ".run/mail")
        os.makedirs(self.folder, exist_ok=True)

    async def handle_DATA(self, server, session, envelope):
        name = os.path.join(self.folder, "%d.eml" % time.time_ns())
        with open(name + ".part", "wb") as f:
            f.write(envelope.original_content or envelope.content)
        os.replace(name + ".part", name)
        return "250 Message accepted for delivery"
