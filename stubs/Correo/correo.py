# The mail sink: Debian's aiosmtpd, printing every mail it receives (run.sh keeps them in run/<n>/correo.log).
# Clases/Correo.cs sends with EnableSsl and credentials, and Mono's SmtpClient offers only TLS 1.0:
# so STARTTLS with TLS 1.0 allowed, and any log-in accepted.
import asyncio, ssl, sys
from aiosmtpd.handlers import Debugging
from aiosmtpd.smtp import SMTP, AuthResult

certificado, llave, puerto = sys.argv[1:4]
tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
tls.minimum_version = ssl.TLSVersion.TLSv1
tls.set_ciphers("DEFAULT:@SECLEVEL=0")
tls.load_cert_chain(certificado, llave)
loop = asyncio.new_event_loop()
loop.run_until_complete(loop.create_server(
    lambda: SMTP(Debugging(), tls_context=tls, authenticator=lambda *datos: AuthResult(success=True)), "127.0.0.1", int(puerto)))
loop.run_forever()
