/*
 * Checks the Account pages for e-mail accounts over HTTP: registering, logging in by address,
 * refusing a repeated address or a wrong password, and recovering an account through the link it
 * mails. Correo reads the mails back from the mail sink's log. Each test builds its own address
 * with Cliente.Unico, because Correo returns the first mail in the log with that address and
 * subject.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace ZallaZa.Tests
{
    public class AccountTests
    {
        /// <summary>The text of the mail with that subject that the sink received for that address (run.sh names its log in ZZ_CORREOS).</summary>
        private static string Correo(string destino, string asunto)
        {
            string log = Environment.GetEnvironmentVariable("ZZ_CORREOS") ?? "../../../../../run/0/correo.log";
            // With 20 tries 500 ms apart, a mail that reaches the log up to about ten seconds late
            // still matches; after that the test fails, naming the log path it read.
            for (int i = 0; i < 20; i++)
            {
                string texto = File.Exists(log) ? File.ReadAllText(log) : "";
                // After To and Subject, the subject may go on past the given text. Any further
                // non-empty header lines are skipped up to the blank line, and the base64 body up
                // to the "-----" line is captured. Regex.Match takes the first such mail in the
                // log.
                Match m = Regex.Match(texto, "To: " + Regex.Escape(destino) + "\nSubject: " + asunto + "[^\n]*\n(?:[^\n]+\n)*\n([A-Za-z0-9+/=\n]+)-----");
                if (m.Success) return Encoding.UTF8.GetString(Convert.FromBase64String(m.Groups[1].Value.Replace("\n", "")));
                Thread.Sleep(500);
            }
            throw new Xunit.Sdk.XunitException("no mail '" + asunto + "' to " + destino + " in " + log);
        }

        [Fact]
        public void Se_registra_entra_y_ve_la_lista_de_usuarios()
        {
            string correo = Cliente.Unico("vecino") + "@zallaza.test";
            using var c = new Cliente();
            JsonElement r = c.Post("Account/Registrarme", ("CorreoElectronico", correo), ("Password", "secreta1"));
            Assert.Equal("Te registraste correctamente, ya puedes entrar al sistema.", r.GetProperty("Message").GetString());
            Assert.True(r.GetProperty("Id").GetInt32() > 0);
            Assert.Contains("Gracias por suscribirse", Correo(correo, "Gracias por registrarte"));

            // Registering alone opens no session, so Home still redirects until Account/Index is
            // posted with email and password. The Message of that log-in is the page to go to.
            Assert.Equal(HttpStatusCode.Redirect, c.Get("Home").StatusCode);
            r = c.Post("Account/Index", ("email", correo), ("password", "secreta1"));
            Assert.Equal("/Home", r.GetProperty("Message").GetString());
            Assert.Contains(correo, c.Html("Home"));
        }

        [Fact]
        public void Una_contrasena_mala_o_un_correo_repetido_no_pasan()
        {
            string correo = Cliente.Unico("doble") + "@zallaza.test";
            using var c = new Cliente();
            c.Post("Account/Registrarme", ("CorreoElectronico", correo), ("Password", "buena"));
            JsonElement r = c.Post("Account/Registrarme", ("CorreoElectronico", correo), ("Password", "otra"));
            Assert.StartsWith("El usuario ya existe", r.GetProperty("Message").GetString());
            r = c.Post("Account/Index", ("email", correo), ("password", "otra"));
            Assert.Equal("El usuario y/o contraseña son incorrectos.", r.GetProperty("Message").GetString());
            // A refused Account log-in answers Id 0, unlike Acceso/Index, which answers Id -1.
            Assert.Equal(0, r.GetProperty("Id").GetInt32());
            Assert.Equal(HttpStatusCode.Redirect, c.Get("Home").StatusCode);
        }

        [Fact]
        public void Recupera_la_cuenta_con_la_liga_del_correo_y_entra_con_la_nueva_contrasena()
        {
            string correo = Cliente.Unico("olvido") + "@zallaza.test";
            using var c = new Cliente();
            c.Post("Account/Registrarme", ("CorreoElectronico", correo), ("Password", "vieja"));
            JsonElement r = c.Post("Account/RecuperarCuenta", ("CorreoElectronico", correo));
            Assert.StartsWith("Se envío un correo", r.GetProperty("Message").GetString());

            // Only the path from Account/ResetPass on is kept from the mailed link, so the host it
            // names does not matter. The reset page carries the token in a hidden tkn field, which
            // is HTML-decoded before it is posted back.
            string liga = Regex.Match(Correo(correo, "Recuperar cuenta"), "href='[^']*/(Account/ResetPass/\\?tkn=[^']+)'").Groups[1].Value;
            string tkn = WebUtility.HtmlDecode(Regex.Match(c.Html(liga), "name=\"tkn\" value=\"([^\"]+)\"").Groups[1].Value);
            r = c.Post("Account/ResetPass", ("Password", "nueva"), ("tkn", tkn));
            Assert.StartsWith("Se actualizó la contraseña", r.GetProperty("Message").GetString());
            Assert.Equal("/Home", c.Post("Account/Index", ("email", correo), ("password", "nueva")).GetProperty("Message").GetString());
        }

        [Fact]
        public void No_recupera_un_correo_sin_cuenta_ni_acepta_un_token_vencido()
        {
            using var c = new Cliente();
            JsonElement r = c.Post("Account/RecuperarCuenta", ("CorreoElectronico", Cliente.Unico("nadie") + "@zallaza.test"));
            Assert.Equal("El correo no se encuentra registrado.", r.GetProperty("Message").GetString());
            // A string that is no token at all gets the same answer as an expired one.
            r = c.Post("Account/ResetPass", ("Password", "nueva"), ("tkn", "no-es-un-token"));
            Assert.StartsWith("El token se encuentra vencido", r.GetProperty("Message").GetString());
        }
    }
}
