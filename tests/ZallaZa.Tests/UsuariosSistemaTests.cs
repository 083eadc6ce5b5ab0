/*
 * Drives the system-user screens over HTTP through the test client and checks the JSON and HTML
 * that come back. A guard booth user is created by uploading a photo and then posting the add
 * form. That user is then found in both user lists and in the JSON details, and gets a badge
 * image. It is changed to another user type, which removes it from the booth list, and finally
 * deleted. Other tests log that user in with its password and with its badge code, reject bad
 * codes, and check the error messages for a missing user type, a repeated login, a saved position
 * and ids that do not exist.
 */
using System.Net;
using System.Text.Json;

namespace ZallaZa.Tests
{
    public class UsuariosSistemaTests
    {
        /// <summary>
        /// Bytes uploaded under the name foto.png by Nuevo_Caseta; being static, every booth user
        /// the tests make gets the same content.
        /// </summary>
        public static readonly byte[] Foto = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGP4z8AARAwQCgAf7gP9i18U1AAAAABJRU5ErkJggg==");

        /// <summary>A guard booth user made through the screen, with its photo; its id.</summary>
        public static int Nuevo_Caseta(Cliente c, string login, string clave)
        {
            // The upload comes first because its returned ArchivoGrabado name is what Add receives
            // in foto_IMG_add; the first test later expects the stored name to start with
            // Foto_User_.
            string foto = c.Subir("Usuario_Sistema/FileUpload", "foto.png", Foto).GetProperty("ArchivoGrabado").GetString();
            // Type "4" is the one the tests later see flagged Bit_Caseta and listed in
            // Lista_Usuario_Caseta; the email is built from the login so the badge code in the
            // login test can be rebuilt from it.
            JsonElement r = c.Post("Usuario_Sistema/Add", ("Login_Usuario", login), ("Clave_Usuario", clave), ("radios_g1", "4"),
                ("Nombre", "Vigilante"), ("Ap_Paterno", login), ("eMail", login + "@caseta.mx"), ("foto_IMG_add", foto));
            // Passing the whole response as the message shows the server's reason when the add
            // fails.
            Assert.True(r.GetProperty("IsSuccess").GetBoolean(), r.ToString());
            return r.GetProperty("Id").GetInt32();
        }

        [Fact]
        public void Se_administran_usuarios_del_sistema_y_de_caseta_con_foto_y_gafete()
        {
            using var c = Cliente.Entrar();
            // Cliente.Unico gives a login the tests treat as new, so Add does not stop at its
            // repeated-user check.
            string login = Cliente.Unico("cas");
            int id = Nuevo_Caseta(c, login, "clave1");
            Assert.Contains(login, c.Html("Usuario_Sistema/Lista_Usuario_Sistema"));
            Assert.Contains("<img src=\"/Archivos/Imagenes/No_Foto_256.png\"", c.Html("Usuario_Sistema/Lista_Usuario_Sistema"));
            Assert.Equal(HttpStatusCode.OK, c.Get("Archivos/Imagenes/No_Foto_256.png").StatusCode);
            Assert.Contains(login, c.Html("Usuario_Sistema/Lista_Usuario_Caseta"));
            JsonElement d = c.GetJson("Usuario_Sistema/Datos_Usuario_Caseta?ID=" + id)[0];
            Assert.True(d.GetProperty("Bit_Caseta").GetBoolean());
            Assert.StartsWith("Foto_User_", d.GetProperty("Foto").GetString());

            // Gafete returns the badge path in Message; fetching that path must give a PNG, and
            // the booth list must then show it.
            string gafete = c.Post("Usuario_Sistema/Gafete", ("ID", id.ToString())).GetProperty("Message").GetString();
            HttpResponseMessage img = c.Get(gafete);
            Assert.Equal(HttpStatusCode.OK, img.StatusCode);
            Assert.Equal("image/png", img.Content.Headers.ContentType.MediaType);
            Assert.Contains(gafete, c.Html("Usuario_Sistema/Lista_Usuario_Caseta"));

            // Modify reads the id and type from fields ending in _mod; type "2" makes
            // Datos_Usuario_Sistema report Bit_Admin_Col and takes the user out of the booth list.
            JsonElement m = c.Post("Usuario_Sistema/Modify", ("uId_Usuario_mod", id.ToString()), ("Login_Usuario", login), ("Clave_Usuario", "clave1"),
                ("radios_g1_mod", "2"), ("Nombre", "Administradora"), ("Ap_Paterno", login), ("eMail", login + "@caseta.mx"));
            Assert.True(m.GetProperty("IsSuccess").GetBoolean(), m.ToString());
            d = c.GetJson("Usuario_Sistema/Datos_Usuario_Sistema?ID=" + id)[0];
            Assert.Equal("Administradora", d.GetProperty("Nombre").GetString());
            Assert.True(d.GetProperty("Bit_Admin_Col").GetBoolean());
            Assert.DoesNotContain(login, c.Html("Usuario_Sistema/Lista_Usuario_Caseta"));

            // Deleting last leaves the created user out of the system list.
            Assert.True(c.Post("Usuario_Sistema/Delete", ("ID", id.ToString())).GetProperty("IsSuccess").GetBoolean());
            Assert.DoesNotContain(login, c.Html("Usuario_Sistema/Lista_Usuario_Sistema"));
        }

        [Fact]
        public void El_usuario_de_caseta_entra_con_su_clave_y_con_el_codigo_de_su_gafete()
        {
            // The badge code is USUARIO, 0, the email and the password joined by pipes, matching
            // the email Nuevo_Caseta builds.
            string login = Cliente.Unico("cas"), codigo = "USUARIO|0|" + login + "@caseta.mx|clave2";
            using (var admin = Cliente.Entrar())
            {
                Nuevo_Caseta(admin, login, "clave2");
                string lista = admin.Html("Usuario_Sistema/Lista_Usuario_Caseta");
                Assert.Contains(login, lista);
                // The booth list may show the login but must not show the password.
                Assert.DoesNotContain("clave2", lista);
            }

            // New clients are used here with no admin session, so each login is checked on its
            // own.
            using var c = new Cliente();
            Assert.Equal("/Home_Caseta", c.Post("Acceso/Index", ("usuario", login), ("clave", "clave2")).GetProperty("Message").GetString());
            using var g = new Cliente();
            JsonElement r = g.Post("Acceso/Acceso_Vigilante", ("codigo", codigo));
            // A good code answers Id 0, while a wrong password answers Id -1.
            Assert.Equal(0, r.GetProperty("Id").GetInt32());
            Assert.Equal("/Home_Caseta", r.GetProperty("Message").GetString());
            Assert.Contains("Leer QR", g.Html("Home_Caseta"));
        }

        [Fact]
        public void Un_codigo_mal_formado_o_con_otra_clave_no_entra()
        {
            using var c = new Cliente();
            // A code with only three parts gets the bad-code message, not the wrong-credentials
            // one.
            JsonElement r = c.Post("Acceso/Acceso_Vigilante", ("codigo", "USUARIO|0|alguien@caseta.mx"));
            Assert.Equal("El código ingresado es incorrecto", r.GetProperty("responseText").GetString());
            r = c.Post("Acceso/Acceso_Vigilante", ("codigo", "USUARIO|0|admin|otra"));
            Assert.Equal(-1, r.GetProperty("Id").GetInt32());
            Assert.Equal("El usuario o la clave son incorrectos", r.GetProperty("responseText").GetString());
        }

        [Fact]
        public void Sin_tipo_de_usuario_o_con_un_usuario_repetido_no_se_guarda()
        {
            using var c = Cliente.Entrar();
            // Only radios_g1 is left out here, so the answer is the type-required message; the
            // next post sends a type with the existing login "admin".
            JsonElement r = c.Post("Usuario_Sistema/Add", ("Login_Usuario", Cliente.Unico("u")), ("Clave_Usuario", "x"));
            Assert.False(r.GetProperty("IsSuccess").GetBoolean());
            Assert.Equal("Favor de seleccionar una opción", r.GetProperty("Message").GetString());
            r = c.Post("Usuario_Sistema/Add", ("Login_Usuario", "admin"), ("Clave_Usuario", "x"), ("radios_g1", "4"));
            Assert.False(r.GetProperty("IsSuccess").GetBoolean());
            Assert.Contains("El usuario ya existe", r.GetProperty("Message").GetString());
        }

        [Fact]
        public void El_usuario_guarda_el_puesto_elegido()
        {
            string puesto = Cliente.Unico("Vocal"), login = Cliente.Unico("pue");
            using var c = Cliente.Entrar();
            // The position must exist before Add names it by description in cbPuestoadd, and
            // Datos_Usuario_Sistema must return that same description.
            Assert.True(c.Post("Puesto_Directivo/Add", ("Desc_PuestoDirectivo", puesto), ("Abrev_PuestoDirectivo", "VOC")).GetProperty("IsSuccess").GetBoolean());
            JsonElement r = c.Post("Usuario_Sistema/Add", ("Login_Usuario", login), ("Clave_Usuario", "x1"), ("radios_g1", "2"), ("Nombre", "Vocal"), ("cbPuestoadd", puesto));
            Assert.True(r.GetProperty("IsSuccess").GetBoolean(), r.ToString());
            Assert.Equal(puesto, c.GetJson("Usuario_Sistema/Datos_Usuario_Sistema?ID=" + r.GetProperty("Id").GetInt32())[0].GetProperty("cbPuestoadd").GetString());
        }

        [Fact]
        public void No_hay_gafete_ni_borrado_de_un_usuario_de_caseta_que_no_existe()
        {
            using var c = Cliente.Entrar();
            // The test expects user 1 to have no booth data, so Gafete fails with a message
            // instead of a path; Delete with ID 0 finds nothing to remove.
            JsonElement r = c.Post("Usuario_Sistema/Gafete", ("ID", "1"));
            Assert.False(r.GetProperty("IsSuccess").GetBoolean());
            Assert.Equal("No existe la información del usuario de caseta", r.GetProperty("Message").GetString());
            Assert.Equal("No existe la información a eliminar", c.Post("Usuario_Sistema/Delete", ("ID", "0")).GetProperty("Message").GetString());
        }
    }
}
