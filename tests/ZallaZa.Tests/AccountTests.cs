using System.Net;
using System.Text.Json;

namespace ZallaZa.Tests
{
    public class AccountTests
    {
        [Fact]
        public void Se_registra_entra_y_ve_la_lista_de_usuarios()
        {
            string correo = Cliente.Unico("vecino") + "@zallaza.test";
            using var c = new Cliente();
            JsonElement r = c.Post("Account/Registrarme", ("CorreoElectronico", correo), ("Password", "secreta1"));
            Assert.Equal("Te registraste correctamente, ya puedes entrar al sistema.", r.GetProperty("Message").GetString());
            Assert.True(r.GetProperty("Id").GetInt32() > 0);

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
            Assert.Equal(0, r.GetProperty("Id").GetInt32());
            Assert.Equal(HttpStatusCode.Redirect, c.Get("Home").StatusCode);
        }

        [Fact]
        public void Recupera_solo_una_cuenta_registrada_y_un_token_vencido_no_cambia_la_contrasena()
        {
            string correo = Cliente.Unico("olvido") + "@zallaza.test";
            using var c = new Cliente();
            c.Post("Account/Registrarme", ("CorreoElectronico", correo), ("Password", "vieja"));
            JsonElement r = c.Post("Account/RecuperarCuenta", ("CorreoElectronico", correo));
            Assert.StartsWith("Se envío un correo", r.GetProperty("Message").GetString());
            Assert.Equal("El correo no se encuentra registrado.", c.Post("Account/RecuperarCuenta", ("CorreoElectronico", "nadie" + correo)).GetProperty("Message").GetString());
            r = c.Post("Account/ResetPass", ("Password", "nueva"), ("tkn", "no-es-un-token"));
            Assert.StartsWith("El token se encuentra vencido", r.GetProperty("Message").GetString());
        }
    }
}
