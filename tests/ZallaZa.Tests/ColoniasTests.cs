/*
 * Tests colony administration against the running application. The general administrator manages
 * colonies and their images; the seeded colony administrator manages residences (one by one or by
 * range), residents, authorisation, the board and the directory. A residence's master user,
 * logging in as "maestro" plus the residence id with the residence code, registers one resident
 * who waits for authorisation; mails are read back from the mail sink's log file. Helpers recover
 * ids from list HTML with regular expressions, so unique names keep tests and repeated runs from
 * matching each other's rows. Theories check that id 0 is refused and that no session redirects to
 * the log-in.
 */
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace ZallaZa.Tests
{
    /// <summary>Colonies, residences, residents and their authorisation, the master user's first access, the board, the directory.</summary>
    public class ColoniasTests
    {
        // The seeded administrator of a colony (the stand-in's seed).
        private static Cliente AdminCol() => Cliente.Entrar("admincol", "admincol123");

        /// <summary>
        /// Fixed image bytes reused for every upload in this class.
        /// </summary>
        private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        /// <summary>
        /// Parses the first capture group of the first match as the id, so each pattern must
        /// capture digits in group 1; the pattern is the failure message when nothing matches.
        /// </summary>
        private static int Id(string html, string patron)
        {
            Match m = Regex.Match(html, patron, RegexOptions.Singleline);
            Assert.True(m.Success, "not found: " + patron);
            return int.Parse(m.Groups[1].Value);
        }

        private static string Mensaje(JsonElement r) => r.GetProperty("Message").GetString();

        /// <summary>Adds a residence with the code given and answers its Id_Residencia.</summary>
        private static int Residencia(Cliente c, string calle, string codigo)
        {
            // No Desc_Residencia is sent, so the list shows Calle and No_Externo, "calle 7", which
            // is what the id lookup and later residence names use.
            Assert.True(c.Post("Residencia/Add", ("Calle", calle), ("No_Externo", "7"), ("Codigo_Residencia", codigo)).GetProperty("IsSuccess").GetBoolean());
            return Id(c.Html("Residencia/Lista_Residencia"), @"<td>(\d+)</td><td>" + calle + " 7</td>");
        }

        /// <summary>The master user of the residence registers a resident, who then waits for authorisation.</summary>
        private static void PrimerIngreso(int residencia, string codigo, string login, string correo)
        {
            // A fresh client with no session; the master user never gets a normal log-in.
            using var m = new Cliente();
            // The master user's log-in answers the first-access path in Message instead of opening
            // a session on the home page.
            Assert.Equal("/Acceso/Primer_Ingreso", Mensaje(m.Post("Acceso/Index", ("usuario", "maestro" + residencia), ("clave", codigo))));
            Assert.Contains("name=\"Login_Usuario\"", m.Html("Acceso/Primer_Ingreso"));
            JsonElement r = m.Post("Acceso/Primer_Ingreso", ("Nombre", login), ("Ap_Paterno", "Prueba"), ("eMail", correo),
                ("Login_Usuario", login), ("Clave_Usuario", "clave123"), ("Bit_Datos", "1"));
            // The resident is created pending; logging in before authorisation is refused.
            Assert.Equal("Se crea el usuario, espere a que se autorice.", r.GetProperty("responseText").GetString());
        }

        /// <summary>
        /// Logs in on a throwaway client: with Id 0 it answers Message (the destination path),
        /// otherwise responseText (the refusal), so tests compare either one.
        /// </summary>
        private static string Entrar(string login, string clave)
        {
            using var c = new Cliente();
            JsonElement r = c.Post("Acceso/Index", ("usuario", login), ("clave", clave));
            return r.GetProperty("Id").GetInt32() == 0 ? Mensaje(r) : r.GetProperty("responseText").GetString();
        }

        /// <summary>The mail the sink received for that address (run.sh names the sink's log in ZZ_CORREOS).</summary>
        private static string Correo(string destino)
        {
            // Without ZZ_CORREOS it falls back to a path relative to the test's working directory.
            string log = Environment.GetEnvironmentVariable("ZZ_CORREOS") ?? "../../../../../run/0/correo.log";
            // Polls up to 20 times 500 ms, about 10 seconds, allowing the mail to be written after
            // the request has answered.
            for (int i = 0; i < 20; i++)
            {
                string texto = File.Exists(log) ? File.ReadAllText(log) : "";
                // Takes the first mail to that address, up to its END MESSAGE marker; test
                // addresses are unique, so the first is the one sent by the test.
                int desde = texto.IndexOf("To: " + destino, StringComparison.Ordinal);
                if (desde >= 0) return texto.Substring(desde, texto.IndexOf("END MESSAGE", desde, StringComparison.Ordinal) - desde);
                Thread.Sleep(500);
            }
            throw new Xunit.Sdk.XunitException("no mail to " + destino + " in " + log);
        }

        [Fact]
        public void Administra_colonias_con_su_foto()
        {
            using var c = Cliente.Entrar();
            // The photo and the attached file go to different upload actions; the photo's stored
            // name starts with "Foto_Col_".
            string nombre = Cliente.Unico("Col"), foto = c.Subir("Colonia/FotoFileUpload", "foto.png", Png).GetProperty("name").GetString();
            string archivo = c.Subir("Colonia/FileUpload", "plano.png", Png).GetProperty("name").GetString();
            Assert.StartsWith("Foto_Col_", foto);
            Assert.True(c.Post("Colonia/Add", ("cbTipoColoniaadd", "Casas"), ("Nom_Colonia", nombre), ("Desc_Colonia", "prueba"), ("Ciudad_Colonia", "Saltillo"),
                ("Estado_Colonia", "Coahuila"), ("CP_Colonia", "25000"), ("Imp_Inicial", "1250.75"), ("foto_IMG_add", foto), ("Archivos_IMG_add", archivo)).GetProperty("IsSuccess").GetBoolean());
            // The id is found by the row whose image is this photo and whose name cell follows it.
            int id = Id(c.Html("Colonia/Lista"), @"<td>(\d+)</td>\s*<td><img src=""/Archivos/Imagenes/" + foto + @""" [^>]*/></td>\s*<td>" + nombre + "</td>");
            Assert.Equal(200, (int)c.Get("Archivos/Imagenes/" + foto).StatusCode);

            // Datos_Colonia answers an array; the colony is its first element.
            JsonElement d = c.GetJson("Colonia/Datos_Colonia?Id_Colonia=" + id)[0];
            Assert.Equal("Casas", d.GetProperty("Desc_TipoColonia").GetString());
            Assert.Equal(1250.75m, d.GetProperty("Imp_Inicial").GetDecimal());
            Assert.Contains("<td>1250.75</td>", c.Html("Colonia/Lista"));
            // Attached files come back as one string, each path preceded by "|".
            Assert.Equal("|/Archivos/Imagenes/" + archivo, d.GetProperty("Archivos_IMG_mod").GetString());

            Assert.Equal("Se actualizó la información", Mensaje(c.Post("Colonia/Modify", ("Id_Colonia_mod", id.ToString()), ("cbTipoColoniamod", "Departamentos"),
                ("Nom_Colonia", nombre), ("Ciudad_Colonia", "Torreon"), ("CP_Colonia", "27000"), ("Imp_Inicial", "0"),
                ("foto_IMG_mod", d.GetProperty("foto_IMG_mod").GetString()), ("Archivos_IMG_mod", d.GetProperty("Archivos_IMG_mod").GetString()))));
            d = c.GetJson("Colonia/Datos_Colonia?Id_Colonia=" + id)[0];
            Assert.Equal(("Torreon", "Departamentos", "/Archivos/Imagenes/" + foto), (d.GetProperty("Ciudad_Colonia").GetString(), d.GetProperty("Desc_TipoColonia").GetString(), d.GetProperty("Foto").GetString()));
            Assert.Contains(c.GetJson("Colonia/Combo_Tipo_Colonia").EnumerateArray(), t => t.GetProperty("DescCombo").GetString() == "Departamentos");

            Assert.True(c.Post("Colonia/Delete", ("Id_Colonia", id.ToString())).GetProperty("IsSuccess").GetBoolean());
            Assert.DoesNotContain(nombre, c.Html("Colonia/Lista"));
        }

        [Fact]
        public void Administra_residencias_una_a_una_y_por_rango()
        {
            using var c = AdminCol();
            string calle = Cliente.Unico("Calle"), rango = Cliente.Unico("Rango");
            int id = Residencia(c, calle, "4321");
            JsonElement d = c.GetJson("Residencia/Datos_Residencia?ID=" + id)[0];
            // The code comes back as a string; the type id is compared as read.
            Assert.Equal(("4321", 1), (d.GetProperty("Codigo_Residencia").GetString(), d.GetProperty("Id_TipoColonia").GetInt32()));

            // Sending checkboxes_mod as "1" sets Bit_Renta, read back as true.
            Assert.Equal("Se actualizó la información", Mensaje(c.Post("Residencia/Modify", ("Id_Residencia_mod", id.ToString()), ("Desc_Residencia", calle + " casa"),
                ("Codigo_Residencia", "4321"), ("Calle", calle), ("No_Externo", "7"), ("checkboxes_mod", "1"))));
            d = c.GetJson("Residencia/Datos_Residencia?ID=" + id)[0];
            Assert.Equal((calle + " casa", true), (d.GetProperty("Desc_Residencia").GetString(), d.GetProperty("Bit_Renta").GetBoolean()));

            // Numbers 3 to 5 inclusive give three residences, "rango 3", "rango 4" and "rango 5",
            // listed in that order.
            Assert.Equal("Se ingreso la información", Mensaje(c.Post("Residencia/Generar_Residencia_Automatica", ("calle", rango), ("no_inicial", "3"), ("no_final", "5"))));
            string lista = c.Html("Residencia/Lista_Residencia");
            Assert.Equal(new[] { rango + " 3", rango + " 4", rango + " 5" }, Regex.Matches(lista, rango + @" \d+").Select(m => m.Value));
            Assert.Contains(c.GetJson("Residente/Combo_Residencia").EnumerateArray(), r => r.GetProperty("DescCombo").GetString() == rango + " 4");

            Assert.True(c.Post("Residencia/Delete", ("ID", id.ToString())).GetProperty("IsSuccess").GetBoolean());
            Assert.DoesNotContain(calle, c.Html("Residencia/Lista_Residencia"));
            Assert.Contains("Generar residencias", c.Html("Residencia/Pantalla_Residencia_Automatica"));
        }

        [Fact]
        public void Las_residencias_por_rango_de_un_edificio_cubren_cada_departamento()
        {
            using var c = AdminCol();
            string torre = Cliente.Unico("Torre");
            // Buildings 1 and 2 times departments 301 and 302 on floor 3 give 4 residences, such
            // as "torre 1 Piso 3 Dpto 301"; the answer itself is not checked.
            c.Post("Residencia/Generar_Residencia_Automatica", ("calle", torre), ("no_inicial", "1"), ("no_final", "2"), ("no_piso", "3"), ("dpto_inicial", "301"), ("dpto_final", "302"));
            Assert.Equal(4, Regex.Matches(c.Html("Residencia/Lista_Residencia"), torre + @" \d Piso 3 Dpto 30\d").Count);
        }

        [Fact]
        public void Administra_residentes_con_su_foto()
        {
            using var c = AdminCol();
            string calle = Cliente.Unico("Res"), login = Cliente.Unico("res");
            Residencia(c, calle, "1111");
            // This upload answers the stored name in nombrefile, not name as for colonies.
            string foto = c.Subir("Residente/FotoFileUpload", "yo.png", Png).GetProperty("nombrefile").GetString();
            // The residence is chosen by its list text, street plus " 7".
            Assert.Equal("Se ingreso la información", Mensaje(c.Post("Residente/Add", ("cbResidenciaadd", calle + " 7"), ("Nombre", login), ("Ap_Paterno", "Uno"),
                ("eMail", login + "@zallaza.local"), ("Login_Usuario", login), ("Clave_Usuario", "clave1"), ("Bit_Renta_add", "1"), ("foto_IMG_add", foto))));
            int id = Id(c.Html("Residente/Lista_Residente"), @"<td>(\d+)</td><td><img src=""/Archivos/Imagenes/" + foto + @"""[^>]*/></td>\s*<td>" + login + " Uno");

            JsonElement d = c.GetJson("Residente/Datos_Residente?ID=" + id)[0];
            // Here Bit_Renta is read as a number, 1.
            Assert.Equal((calle + " 7", 1), (d.GetProperty("cbResidenciamod").GetString(), d.GetProperty("Bit_Renta").GetInt32()));
            // A resident added by the administrator logs in at once, without the authorisation
            // step of the first access.
            Assert.Equal("/Home_Residente", Entrar(login, "clave1"));

            // The photo is sent back unchanged and the password changed to clave2, which the next
            // log-in uses.
            Assert.Equal("Se actualizó la información", Mensaje(c.Post("Residente/Modify", ("Id_Residente_mod", id.ToString()), ("cbResidenciamod", calle + " 7"),
                ("Nombre", login), ("Ap_Paterno", "Dos"), ("Login_Usuario", login), ("Clave_Usuario", "clave2"), ("foto_IMG_mod", d.GetProperty("foto_IMG_mod").GetString()))));
            Assert.Contains(login + " Dos", c.Html("Residente/Lista_Residente"));
            Assert.Equal("/Home_Residente", Entrar(login, "clave2"));

            Assert.True(c.Post("Residente/Delete", ("ID", id.ToString())).GetProperty("IsSuccess").GetBoolean());
            Assert.DoesNotContain(login, c.Html("Residente/Lista_Residente"));
            // A deleted resident's log-in gets the same message as a wrong password.
            Assert.Equal("El usuario o la clave son incorrectos", Entrar(login, "clave2"));
        }

        [Fact]
        public void La_clave_del_residente_no_sale_y_se_conserva_al_modificar_sin_ella()
        {
            using var c = AdminCol();
            string calle = Cliente.Unico("Cla"), login = Cliente.Unico("cla");
            Residencia(c, calle, "7777");
            // Added without an eMail; the row is then found by any image followed by the name.
            c.Post("Residente/Add", ("cbResidenciaadd", calle + " 7"), ("Nombre", login), ("Ap_Paterno", "Uno"), ("Login_Usuario", login), ("Clave_Usuario", "secreta1"));
            int id = Id(c.Html("Residente/Lista_Residente"), @"<td>(\d+)</td><td><img [^>]*/></td>\s*<td>" + login + " Uno");
            // The resident's data carry no Clave_Usuario property.
            Assert.False(c.GetJson("Residente/Datos_Residente?ID=" + id)[0].TryGetProperty("Clave_Usuario", out _));

            // An empty Clave_Usuario keeps the old password, as the log-in with secreta1 shows.
            Assert.Equal("Se actualizó la información", Mensaje(c.Post("Residente/Modify", ("Id_Residente_mod", id.ToString()), ("cbResidenciamod", calle + " 7"),
                ("Nombre", login), ("Ap_Paterno", "Dos"), ("Login_Usuario", login), ("Clave_Usuario", ""))));
            Assert.Equal("/Home_Residente", Entrar(login, "secreta1"));
        }

        [Fact]
        public void Autoriza_y_rechaza_residentes_pendientes_con_su_correo()
        {
            using var c = AdminCol();
            string calle = Cliente.Unico("Pend"), si = Cliente.Unico("si"), no = Cliente.Unico("no");
            // Each residence needs its own street and code; the second street ends in "b".
            PrimerIngreso(Residencia(c, calle, "2222"), "2222", si, si + "@zallaza.local");
            PrimerIngreso(Residencia(c, calle + "b", "2223"), "2223", no, no + "@zallaza.local");
            string pendientes = c.Html("Residente/Listar_Pendientes");
            // At least 2, since pending residents left by other tests or runs are counted too.
            Assert.True(c.GetJson("Residente/Cantidad_Pendiente").GetInt32() >= 2);
            int idSi = Id(pendientes, @"<td>(\d+)</td><td>" + si), idNo = Id(pendientes, @"<td>(\d+)</td><td>" + no);

            // Authorising answers "OK" and mails a welcome; rejecting answers the update message
            // and mails a rejection naming the residence.
            Assert.Equal("OK", Mensaje(c.Post("Residente/Autorizar", ("ID", idSi.ToString()))));
            Assert.Contains("Subject: Bienvenido a ZallaZa", Correo(si + "@zallaza.local"));
            Assert.Equal("Se actualizó la información", Mensaje(c.Post("Residente/Rechazar", ("ID", idNo.ToString()))));
            string rechazo = Correo(no + "@zallaza.local");
            Assert.Contains("Subject: Rechazo de usuario para ZallaZa", rechazo);
            Assert.Contains(calle + "b 7", rechazo);

            pendientes = c.Html("Residente/Listar_Pendientes");
            Assert.DoesNotContain(si, pendientes);
            Assert.DoesNotContain(no, pendientes);
            Assert.Contains(si, c.Html("Residente/Lista_Residente"));
            // A rejected resident stays unable to log in.
            Assert.Equal("El usuario no esta autorizado para entrar", Entrar(no, "clave123"));
            Assert.Contains("Pendientes", c.Html("Residente/Pantalla_Autorizar_Residente"));
        }

        [Fact]
        public void El_usuario_maestro_registra_al_primer_residente_que_entra_ya_autorizado()
        {
            using var c = AdminCol();
            string calle = Cliente.Unico("Mae"), login = Cliente.Unico("pri");
            int residencia = Residencia(c, calle, "3333");
            // A wrong residence code is refused like any bad password.
            Assert.Equal("El usuario o la clave son incorrectos", Entrar("maestro" + residencia, "9999"));
            PrimerIngreso(residencia, "3333", login, login + "@zallaza.local");
            Assert.Equal("El usuario no esta autorizado para entrar", Entrar(login, "clave123"));
            // Once used, the master user's log-in answers that the first access is done.
            Assert.StartsWith("El usuario maestro ya realizo su proceso de 1er acceso", Entrar("maestro" + residencia, "3333"));

            int id = Id(c.Html("Residente/Listar_Pendientes"), @"<td>(\d+)</td><td>" + login);
            // The answer is unchecked; the log-in below requires the authorisation to have worked.
            c.Post("Residente/Autorizar", ("ID", id.ToString()));
            using var r = Cliente.Entrar(login, "clave123");
            Assert.Contains("Mis pagos", r.Html("Home_Residente"));
            Assert.Equal(login + "@zallaza.local", r.GetJson("Acceso/Datos_Usuario").GetProperty("eMail").GetString());

            // The verification code is the hex value after Code= in the first mail to that
            // address.
            string codigo = Regex.Match(Correo(login + "@zallaza.local"), "Code=([0-9a-f]+)").Groups[1].Value;
            // Redirects are not followed, so the Location header shows where verification sends
            // the browser.
            HttpResponseMessage v = new Cliente().Get("Acceso/VerificarCorreo?Code=" + codigo);
            Assert.Equal("/Acceso/Verificar", v.Headers.Location.OriginalString);
            // An unknown code goes to the not-verified page.
            Assert.Equal("/Acceso/NoVerificar", new Cliente().Get("Acceso/VerificarCorreo?Code=nada").Headers.Location.OriginalString);
        }

        [Fact]
        public void El_usuario_maestro_rechazado_no_abre_el_primer_ingreso()
        {
            using var c = AdminCol();
            string login = Cliente.Unico("ya");
            int residencia = Residencia(c, Cliente.Unico("Ya"), "4444");
            PrimerIngreso(residencia, "4444", login, login + "@zallaza.local");
            using var m = new Cliente();
            // The second master log-in is refused, and that client cannot open the first-access
            // page either.
            Assert.StartsWith("El usuario maestro ya realizo", m.Post("Acceso/Index", ("usuario", "maestro" + residencia), ("clave", "4444")).GetProperty("responseText").GetString());
            Assert.Equal(HttpStatusCode.Redirect, m.Get("Acceso/Primer_Ingreso").StatusCode);
        }

        [Fact]
        public void El_correo_del_residente_conserva_las_letras_rn()
        {
            using var c = AdminCol();
            string calle = Cliente.Unico("Cuernavaca"), login = Cliente.Unico("rn");
            // The street and login both contain the letters "rn"; the rejection mail must show the
            // street exactly as stored.
            PrimerIngreso(Residencia(c, calle, "6666"), "6666", login, login + "@zallaza.local");
            int id = Id(c.Html("Residente/Listar_Pendientes"), @"<td>(\d+)</td><td>" + login);
            c.Post("Residente/Rechazar", ("ID", id.ToString()));
            Assert.Contains(calle + " 7", Correo(login + "@zallaza.local"));
        }

        [Fact]
        public void Administra_la_mesa_directiva()
        {
            // The post is created by the general administrator and then offered to the colony
            // administrator's combo.
            string puesto = Cliente.Unico("Tesorero");
            using (var g = Cliente.Entrar())
                Assert.True(g.Post("Puesto_Directivo/Add", ("Desc_PuestoDirectivo", puesto), ("Abrev_PuestoDirectivo", "TES")).GetProperty("IsSuccess").GetBoolean());
            using var c = AdminCol();
            Assert.Contains(c.GetJson("Mesa_Directiva/Combo_Puesto_Directivo").EnumerateArray(), p => p.GetProperty("DescCombo").GetString() == puesto);
            // This upload answers the stored file name in Mensaje.
            string archivo = c.Subir("Mesa_Directiva/FileUpload", "ine.png", Png).GetProperty("Mensaje").GetString();
            Assert.True(c.Post("Mesa_Directiva/Add", ("cbPuesto_Directivoadd", puesto), ("Nombre_Completo", "Rosa Prieto"), ("Telefono_Celular", "555"),
                ("eMail", "rosa@zallaza.local"), ("Archivos_IMG_add", archivo)).GetProperty("IsSuccess").GetBoolean());
            string lista = c.Html("Mesa_Directiva/Lista_Mesa_Directiva");
            // The row shows post and full name, with the file name later in the same list.
            Assert.Matches("(?s)<td>" + puesto + "</td><td>Rosa Prieto</td>.*" + archivo, lista);
            // The lazy match takes the Datos link nearest after this post's cell.
            int id = Id(lista, "<td>" + puesto + @"</td>.*?Datos_Mesa_Directiva\?ID=(\d+)");

            // Id_PuestoDirectivo_mod carries the board member's id taken from the list link.
            Assert.True(c.Post("Mesa_Directiva/Modify", ("cbPuesto_Directivomod", puesto), ("Id_PuestoDirectivo_mod", id.ToString()), ("Nombre_Completo", "Rosa Prieto Luna"),
                ("Archivos_IMG_mod", archivo)).GetProperty("IsSuccess").GetBoolean());
            Assert.Equal("Rosa Prieto Luna", c.GetJson("Mesa_Directiva/Datos_Mesa_Directiva?ID=" + id)[0].GetProperty("Nombre_Completo").GetString());
            Assert.True(c.Post("Mesa_Directiva/Delete", ("ID", id.ToString())).GetProperty("IsSuccess").GetBoolean());
            Assert.DoesNotContain(puesto, c.Html("Mesa_Directiva/Lista_Mesa_Directiva"));
        }

        [Fact]
        public void Busca_y_ordena_el_directorio()
        {
            using var c = AdminCol();
            string calle = Cliente.Unico("Dir");
            Residencia(c, calle, "5555");
            // All three share the unique street as surname; only Oculto sends Bit_Datos_add 0.
            foreach (string nombre in new[] { "Beto", "Alma", "Oculto" })
                c.Post("Residente/Add", ("cbResidenciaadd", calle + " 7"), ("Nombre", nombre), ("Ap_Paterno", calle), ("Login_Usuario", nombre + calle),
                    ("Clave_Usuario", "x1"), ("Bit_Datos_add", nombre == "Oculto" ? "0" : "1"));

            // val Nombre sorts ascending and NombreDesc descending; valSearch restricts to this
            // street.
            string asc = c.Html("Colonia/Directorio?val=Nombre&valSearch=" + calle), desc = c.Html("Colonia/Directorio?val=NombreDesc&valSearch=" + calle);
            // Oculto is left out of both orders, so only two names appear.
            Assert.Equal(new[] { "Alma", "Beto" }, Regex.Matches(asc, @"<td>(\w+) " + calle).Select(m => m.Groups[1].Value));
            Assert.Equal(new[] { "Beto", "Alma" }, Regex.Matches(desc, @"<td>(\w+) " + calle).Select(m => m.Groups[1].Value));
            // A search matching no one shows none of these residents.
            Assert.DoesNotContain(calle, c.Html("Colonia/Directorio?valSearch=" + Cliente.Unico("nadie")));
            Assert.Contains("Buscar", c.Html("Colonia/Pantalla_Directorio"));
        }

        /// <summary>
        /// Posting id 0 to each action must be refused with its own message.
        /// </summary>
        [Theory]
        [InlineData("Colonia/Delete", "Id_Colonia", "No existe la información a eliminar")]
        [InlineData("Residencia/Delete", "ID", "No existe la información a eliminar")]
        [InlineData("Residente/Delete", "ID", "No existe la información a eliminar")]
        [InlineData("Residente/Autorizar", "ID", "No existe la información a autorizar")]
        [InlineData("Residente/Rechazar", "ID", "No existe la información a rechazar")]
        [InlineData("Mesa_Directiva/Delete", "ID", "No existe la información a eliminar")]
        public void Sin_id_no_se_elimina_ni_se_autoriza_nada(string ruta, string campo, string mensaje)
        {
            using var c = AdminCol();
            JsonElement r = c.Post(ruta, (campo, "0"));
            Assert.False(r.GetProperty("IsSuccess").GetBoolean());
            Assert.Equal(mensaje, Mensaje(r));
        }

        /// <summary>
        /// Cliente does not follow redirects, so a post without a session shows the 302 to /Acceso.
        /// </summary>
        [Theory]
        [InlineData("Residencia/Add")]
        [InlineData("Residencia/Modify")]
        [InlineData("Residencia/Delete")]
        public void Sin_sesion_las_residencias_llevan_al_acceso(string ruta)
        {
            HttpResponseMessage r = new Cliente().Enviar(ruta, ("ID", "1"), ("Calle", "Sin sesion"));
            Assert.Equal(HttpStatusCode.Redirect, r.StatusCode);
            Assert.Equal("/Acceso", r.Headers.Location.OriginalString);
        }

        [Fact]
        public void Un_residente_sin_clave_o_sin_residencia_no_se_registra()
        {
            using var c = AdminCol();
            string calle = Cliente.Unico("Sin"), login = Cliente.Unico("sin");
            Residencia(c, calle, "6666");
            // A resident without a password is refused.
            Assert.False(c.Post("Residente/Add", ("cbResidenciaadd", calle + " 7"), ("Nombre", login), ("Login_Usuario", login)).GetProperty("IsSuccess").GetBoolean());
            // A residence text matching none is refused with its own message, and the login
            // appears in no list.
            JsonElement r = c.Post("Residente/Add", ("cbResidenciaadd", "no existe"), ("Nombre", login), ("Login_Usuario", login), ("Clave_Usuario", "x"));
            Assert.False(r.GetProperty("IsSuccess").GetBoolean());
            Assert.Contains("No existe la residencia", Mensaje(r));
            Assert.DoesNotContain(login, c.Html("Residente/Lista_Residente"));
            // A non-numeric ID answers an object with IsSuccess false instead of an array.
            Assert.False(c.GetJson("Residente/Datos_Residente?ID=abc").GetProperty("IsSuccess").GetBoolean());
        }

        [Fact]
        public void El_administrador_de_colonia_solo_ve_su_colonia()
        {
            string nombre = Cliente.Unico("Otra");
            using (var g = Cliente.Entrar())
                g.Post("Colonia/Add", ("cbTipoColoniaadd", "Casas"), ("Nom_Colonia", nombre), ("CP_Colonia", "1"), ("Imp_Inicial", "0"));
            using var c = AdminCol();
            string lista = c.Html("Colonia/Lista");
            Assert.DoesNotContain(nombre, lista);
            // The seeded colony is the only one this administrator sees.
            Assert.Contains("Colonia ZallaZa", lista);
            // Without a session the residence screen redirects.
            Assert.Equal(HttpStatusCode.Redirect, new Cliente().Get("Residencia/Pantalla_Residencia").StatusCode);
        }
    }
}
