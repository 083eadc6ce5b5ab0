/*
 * Checks each FileUpload action named in the theory twice. First a logged-in colony administrator
 * sends a file with an .aspx name; then a client with no session sends the valid shared image.
 * Both uploads must be refused. Rechazado reads the outcome from IsSuccess or, when that key is
 * absent, from success, because the screens answer with either one.
 */
using System.Text.Json;

namespace ZallaZa.Tests
{
    /// <summary>The FileUpload actions of every screen keep only images, PDF documents and spreadsheets, and only a logged-in user's.</summary>
    public class CargasTests
    {
        [Theory]
        [InlineData("Activo/FileUpload")]
        [InlineData("Aviso/FileUpload")]
        [InlineData("Anuncio/FileUpload")]
        [InlineData("Empleado/FileUpload")]
        [InlineData("Etiqueta/FileUpload")]
        [InlineData("Usuario_Sistema/FileUpload")]
        [InlineData("Vigilante/FileUpload")]
        [InlineData("Categoria/FileUpload")]
        [InlineData("Colonia/FileUpload")]
        [InlineData("Colonia/FotoFileUpload")]
        [InlineData("Cargos/FileUpload")]
        [InlineData("Abono/FileUpload")]
        [InlineData("Acceso/FileUpload")]
        [InlineData("Mesa_Directiva/FileUpload")]
        [InlineData("Residente/FileUpload")]
        [InlineData("Residente/FotoFileUpload")]
        public void Sin_sesion_o_con_otra_extension_el_archivo_se_rechaza(string ruta)
        {
            using var c = Cliente.Entrar("admincol", "admincol123");
            // The content bytes play no part in the check; only the .aspx name is expected to
            // cause the refusal.
            Rechazado(c.Subir(ruta, "pagina.aspx", new byte[] { 60, 37, 61, 49, 37, 62 }));
            using var anonimo = new Cliente();
            // A new Cliente is used without logging in, so the image would be accepted except for
            // the missing session.
            Rechazado(anonimo.Subir(ruta, "foto.png", Publicacion.Png));
        }

        /// <summary>
        /// If neither key exists, GetProperty throws, which also fails the test.
        /// </summary>
        private static void Rechazado(JsonElement r) =>
            Assert.False((r.TryGetProperty("IsSuccess", out JsonElement e) ? e : r.GetProperty("success")).GetBoolean(), r.ToString());
    }
}
