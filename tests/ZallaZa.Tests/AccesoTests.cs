/*
 * Drives the Acceso log-in pages over HTTP through Cliente and checks the JSON each one answers. A
 * good admin log-in gives the path of its home page in Message and opens a session that
 * Datos_Usuario reports. A wrong password or an empty user gives Id -1, Message "/Acceso" and an
 * error text. Without a session, a GET of a page answers a redirect to /Acceso, while a POST
 * answers that same -1 JSON. The password-change test sets admin123 back at its end, and Salida is
 * checked by the redirect that follows it.
 */
using System.Net;
using System.Text.Json;

namespace ZallaZa.Tests
{
    public class AccesoTests
    {
        [Fact]
        public void El_administrador_entra_y_llega_a_su_inicio()
        {
            using var c = new Cliente();
            JsonElement r = c.Post("Acceso/Index", ("usuario", "admin"), ("clave", "admin123"));
            Assert.Equal("/Home_AdminGral", r.GetProperty("Message").GetString());
            Assert.Contains("Tipos de colonia", c.Html("Home_AdminGral"));
            Assert.Equal("admin", c.GetJson("Acceso/Datos_Usuario").GetProperty("Usuario").GetString());
        }

        [Theory]
        [InlineData("admin", "otra")]
        [InlineData("", "admin123")]
        public void Una_clave_mala_o_un_usuario_vacio_no_entran(string usuario, string clave)
        {
            using var c = new Cliente();
            JsonElement r = c.Post("Acceso/Index", ("usuario", usuario), ("clave", clave));
            Assert.Equal(-1, r.GetProperty("Id").GetInt32());
            Assert.Equal("/Acceso", r.GetProperty("Message").GetString());
            Assert.NotEqual("", r.GetProperty("responseText").GetString());
        }

        [Fact]
        public void Una_pantalla_sin_sesion_regresa_a_entrar()
        {
            using var c = new Cliente();
            HttpResponseMessage r = c.Get("Acceso/Cambio_Clave");
            // The 302 itself, rather than the log-in page it points to, is seen only if
            // Cliente.Get does not follow redirects.
            Assert.Equal(HttpStatusCode.Redirect, r.StatusCode);
            Assert.Equal("/Acceso", r.Headers.Location.OriginalString);
        }

        [Theory]
        [InlineData("Acceso/Cambio_Clave")]
        [InlineData("Acceso/Primer_Ingreso")]
        public void Sin_sesion_cambiar_la_clave_o_el_primer_ingreso_regresan_a_entrar(string ruta)
        {
            using var c = new Cliente();
            JsonElement r = c.Post(ruta, ("pCveAnterior", "admin123"), ("pCveNueva", "x"), ("Nombre", "Ana"));
            Assert.Equal(-1, r.GetProperty("Id").GetInt32());
            Assert.Equal("/Acceso", r.GetProperty("Message").GetString());
        }

        [Fact]
        public void Cambia_la_clave_y_entra_con_la_nueva()
        {
            using (var c = Cliente.Entrar())
            {
                // A wrong old password is refused with its own text, before the real change on the
                // next line.
                JsonElement mala = c.Post("Acceso/Cambio_Clave", ("pCveAnterior", "no-es"), ("pCveNueva", "x"));
                Assert.Equal("La clave anterior no es la correcta", mala.GetProperty("responseText").GetString());
                Assert.Equal(0, c.Post("Acceso/Cambio_Clave", ("pCveAnterior", "admin123"), ("pCveNueva", "nueva456")).GetProperty("Id").GetInt32());
            }
            // If this second session did not set admin123 back, the tests here that log in as
            // admin with admin123 would fail when they run afterwards.
            using (var c = Cliente.Entrar("admin", "nueva456"))
                Assert.Equal(0, c.Post("Acceso/Cambio_Clave", ("pCveAnterior", "nueva456"), ("pCveNueva", "admin123")).GetProperty("Id").GetInt32());
        }

        [Fact]
        public void Salida_cierra_la_sesion()
        {
            using var c = Cliente.Entrar();
            JsonElement r = c.GetJson("Acceso/Salida");
            Assert.True(r.GetProperty("IsSuccess").GetBoolean());
            Assert.Equal("Salida OK", r.GetProperty("Message").GetString());
            Assert.Equal(HttpStatusCode.Redirect, c.Get("Acceso/Cambio_Clave").StatusCode);
        }
    }
}
