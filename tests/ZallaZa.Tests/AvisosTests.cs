/*
 * Holds the helpers that the notice, ad and asset tests share, and the notice tests themselves.
 * Publicacion uploads a fixed image and checks that it comes back byte for byte. It also pulls row
 * Ids out of list HTML, checks the IsSuccess and Message pair of Json answers, and creates
 * colonies and logged-in residents through the admin client. AvisosTests publishes, edits and
 * withdraws a notice with images. It then sends bad Ids, bad dates and empty uploads to several
 * controllers and expects a Json failure answer each time.
 */
using System.Text.Json;
using System.Text.RegularExpressions;

namespace ZallaZa.Tests
{
    /// <summary>What the notice, ad and asset tests share: an image, the Id of a list row, a Json answer's outcome.</summary>
    internal static class Publicacion
    {
        /// <summary>
        /// Image bytes used by every upload test. Subir compares the served file against this exact
        /// array.
        /// </summary>
        public static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

        /// <summary>Uploads the image through the screen's FileUpload and checks that it is served again with the same bytes.</summary>
        public static string Subir(Cliente c, string pantalla)
        {
            // The stored name comes back under anNombreArchivo and must begin with the screen name
            // and an underscore, for example 'Aviso_...'. It is then fetched from the images path
            // and compared with the bytes sent.
            string nombre = c.Subir(pantalla + "/FileUpload", "foto.png", Png).GetProperty("anNombreArchivo").GetString();
            Assert.StartsWith(pantalla + "_", nombre);
            Assert.Equal(Png, c.Get("Archivos/Imagenes/" + nombre).Content.ReadAsByteArrayAsync().Result);
            return nombre;
        }

        /// <summary>The Id of the list row that shows <paramref name="texto"/> (its Modify button).</summary>
        public static string Id(string html, string texto) =>
            Regex.Match(html, Regex.Escape(texto) + @"</td>.*?editar\((\d+)\)", RegexOptions.Singleline).Groups[1].Value;

        /// <summary>
        /// The whole answer is the failure text, so a failing call shows what the server said. The
        /// message must match exactly here, whereas Falla only needs it contained.
        /// </summary>
        public static void Exito(JsonElement r, string mensaje)
        {
            Assert.True(r.GetProperty("IsSuccess").GetBoolean(), r.ToString());
            Assert.Equal(mensaje, r.GetProperty("Message").GetString());
        }

        /// <summary>A new colony (by the general administrator) and its Id, from the combo of the notices' screen.</summary>
        public static string Colonia(Cliente admin)
        {
            string nombre = Cliente.Unico("Colonia");
            Exito(admin.Post("Colonia/Add", ("Nom_Colonia", nombre), ("Desc_Colonia", "Casas"), ("Ciudad_Colonia", "Monterrey"), ("Estado_Colonia", "NL"),
                ("Imp_Inicial", "0"), ("CP_Colonia", "64000"), ("Id_TipoColonia", "1")), "Se ingreso la información");
            // The new colony is found by its description in the combo. Single throws unless
            // exactly one entry has that name, so the name must be unique.
            return admin.GetJson("Aviso/Combo_Colonia").EnumerateArray().Single(c => c.GetProperty("DescCombo").GetString() == nombre).GetProperty("IdCombo").GetString();
        }

        /// <summary>A resident of a new residence of the colony, logged in.</summary>
        public static Cliente Residente(Cliente admin, string colonia, string nombre)
        {
            string calle = Cliente.Unico("Calle"), login = Cliente.Unico("res");
            // The residence is posted with an explicit Id_Colonia. The resident below refers to it
            // by description: the street plus ' 7', matching the No_Externo sent here.
            Exito(admin.Post("Residencia/Add", ("Id_Colonia", colonia), ("Calle", calle), ("No_Externo", "7")), "Se ingreso la información");
            Exito(admin.Post("Residente/Add", ("Nombre", nombre), ("Ap_Paterno", "Vecino"), ("eMail", login + "@zallaza.local"),
                ("cbResidenciaadd", calle + " 7"), ("Login_Usuario", login), ("Clave_Usuario", "clave123")), "Se ingreso la información");
            // The resident logs in with the login and key just posted, so the returned client acts
            // as that resident. The caller disposes it.
            return Cliente.Entrar(login, "clave123");
        }

        /// <summary>
        /// With an empty mensaje, Contains passes for any message. Callers use "" when only the
        /// failure itself matters.
        /// </summary>
        public static void Falla(JsonElement r, string mensaje)
        {
            Assert.False(r.GetProperty("IsSuccess").GetBoolean(), r.ToString());
            Assert.Contains(mensaje, r.GetProperty("Message").GetString());
        }
    }

    public class AvisosTests
    {
        [Fact]
        public void Publica_cambia_y_retira_un_aviso_con_imagen()
        {
            using var c = Cliente.Entrar("admincol", "admincol123");
            // Both titles are matched later as text in the list HTML, so each must be unique.
            string titulo = Cliente.Unico("Aviso"), nuevo = Cliente.Unico("ERROR corregido ");
            string img = Publicacion.Subir(c, "Aviso");
            // The single image is sent as '|' plus its stored name. Datos_Aviso later returns each
            // image as '|' plus its served path.
            Publicacion.Exito(c.Post("Aviso/Add", ("Titulo_Aviso", titulo), ("Desc_Aviso", "Corte de agua el miércoles, señores"), ("PiePagina_Aviso", "La administración"),
                ("FEV_Aviso", "2024-01-01"), ("FSV_Aviso", "2099-12-31"), ("Archivos_IMG_add", "|" + img)), "Se ingreso la información");
            string lista = c.Html("Aviso/Lista_Aviso");
            Assert.Contains("/Archivos/Imagenes/" + img, lista);
            // The Id comes from the editar(n) call that follows the title's cell in the list. If
            // the title is missing, the match gives an empty string.
            string id = Publicacion.Id(lista, titulo);

            JsonElement dato = c.GetJson("Aviso/Datos_Aviso?ID=" + id)[0];
            Assert.Equal("Corte de agua el miércoles, señores", dato.GetProperty("Desc_Aviso").GetString());
            // Dates come back as yyyy-MM-dd text under the Modify form's key, FSV_Avisomod.
            Assert.Equal("2099-12-31", dato.GetProperty("FSV_Avisomod").GetString());
            string img2 = Publicacion.Subir(c, "Aviso");
            // Modify posts back the image list exactly as Datos_Aviso returned it, plus '|' and
            // the second upload's bare name. The stored list should then hold two path entries,
            // checked below.
            Publicacion.Exito(c.Post("Aviso/Modify", ("Id_Aviso_mod", id), ("Titulo_Aviso", nuevo), ("Desc_Aviso", "Sin agua"), ("PiePagina_Aviso", ""),
                ("FEV_Avisomod", "2024-02-01"), ("FSV_Avisomod", "2099-01-31"),
                ("Archivos_IMG_mod", dato.GetProperty("Archivos_IMG_mod").GetString() + "|" + img2)), "Se actualizó la información");
            dato = c.GetJson("Aviso/Datos_Aviso?ID=" + id)[0];
            Assert.Equal(nuevo, dato.GetProperty("Titulo_Aviso").GetString());
            // The same notice is also read through the Consulta screen by pId_Aviso, so the edit
            // must show there too.
            Assert.Equal(nuevo, c.GetJson("Consulta/Datos_Aviso?pId_Aviso=" + id)[0].GetProperty("Titulo_Aviso").GetString());
            Assert.Equal("2024-02-01", dato.GetProperty("FEV_Avisomod").GetString());
            Assert.Contains(nuevo, c.Html("Aviso/Lista_Aviso"));
            // Both images appear as served paths in upload order, each preceded by '|'.
            Assert.Equal("|/Archivos/Imagenes/" + img + "|/Archivos/Imagenes/" + img2, dato.GetProperty("Archivos_IMG_mod").GetString());

            Publicacion.Exito(c.Post("Aviso/Delete", ("ID", id)), "Se actualizó la información");
            Assert.DoesNotContain(nuevo, c.Html("Aviso/Lista_Aviso"));
            // After Delete the notice is gone from the list, and Datos_Aviso answers with an empty
            // array instead of an error.
            Assert.Equal(0, c.GetJson("Aviso/Datos_Aviso?ID=" + id).GetArrayLength());
        }

        /// <summary>
        /// Each controller named by x gets the same bad requests: Id zero, a non-numeric Id, an Id
        /// that is not stored, a Modify of that Id, and an upload with no file. Field names are
        /// built from x; for Aviso they are Id_Aviso_mod, FEV_Avisomod and FSV_Avisomod.
        /// </summary>
        [Theory]
        [InlineData("Aviso")]
        [InlineData("Anuncio")]
        [InlineData("Activo")]
        public void Los_errores_que_revisa_el_controlador_responden_sin_caerse(string x)
        {
            using var c = Cliente.Entrar();
            // Id zero must give this exact message family, while the non-numeric Id only needs any
            // failure.
            Publicacion.Falla(c.Post(x + "/Delete", ("ID", "0")), "No existe la información a eliminar");
            Publicacion.Falla(c.Post(x + "/Delete", ("ID", "abc")), "");
            Publicacion.Falla(c.Post(x + "/Delete", ("ID", "999999")), "No existe");
            Publicacion.Falla(c.Post(x + "/Modify", ("Id_" + x + "_mod", "999999"), ("FEV_" + x + "mod", "2024-01-01"), ("FSV_" + x + "mod", "2024-01-01")), "No existe");
            // A post with no fields means no file, which must come back as a Json failure rather
            // than an error page.
            Publicacion.Falla(c.Post(x + "/FileUpload"), "");
        }

        [Fact]
        public void Un_aviso_con_fecha_que_no_es_fecha_no_se_publica()
        {
            using var c = Cliente.Entrar();
            string titulo = Cliente.Unico("Aviso");
            // A date field that cannot be parsed must be refused, and no row with that title may
            // appear in the list.
            Publicacion.Falla(c.Post("Aviso/Add", ("Titulo_Aviso", titulo), ("FEV_Aviso", "pronto"), ("FSV_Aviso", "2099-01-01")), "");
            Assert.DoesNotContain(titulo, c.Html("Aviso/Lista_Aviso"));
        }
    }
}
