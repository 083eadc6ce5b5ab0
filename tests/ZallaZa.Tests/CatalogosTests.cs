/*
 * Runs the same create, list, read, modify and delete cycle over several simple catalogues, driven
 * by the theory's columns. x is the controller, s the stem of field names, mod a suffix that some
 * Modify forms need, extra an optional day-count field, and combo the route of the combo the entry
 * must appear in. Other tests cover the charge type's automatic flag and how it splits the charge
 * combos, and a category with uploaded images. The rest send bad Ids to Delete and check that each
 * catalogue screen is linked from the general administrator's home and posts to its actions.
 */
using System.Text.Json;
using System.Text.RegularExpressions;

namespace ZallaZa.Tests
{
    public class CatalogosTests
    {
        /// <summary>The Id in the list row whose description cell is <paramref name="desc"/>.</summary>
        private static string IdEnLista(string html, string desc) =>
            Regex.Match(html, @"<td>(\d+)</td><td>" + desc + "</td>").Groups[1].Value;

        /// <summary>
        /// True when any entry of the combo's Json array has DescCombo equal to desc.
        /// </summary>
        private static bool EnCombo(Cliente c, string ruta, string desc) =>
            c.GetJson(ruta).EnumerateArray().Any(e => e.GetProperty("DescCombo").GetString() == desc);

        /// <summary>
        /// For Puesto_Directivo, Modify sends Desc_PuestoDirectivo_mod and
        /// Abrev_PuestoDirectivo_mod, while Add sends the names without the suffix. Only Tipo_Cita
        /// also sends Cant_Dias_Vig, and Tipo_Abono has no combo to check.
        /// </summary>
        [Theory]
        [InlineData("Tipo_Pago", "TipoPago", "", "", "Abono/Combo_Tipo_Pago")]
        [InlineData("Tipo_Colonia", "TipoColonia", "", "", "Colonia/Combo_Tipo_Colonia")]
        [InlineData("Tipo_Cita", "TipoCita", "", "Cant_Dias_Vig", "Consulta/Combo_Tipo_Cita")]
        [InlineData("Tipo_Abono", "TipoAbono", "", "", "")]
        [InlineData("Puesto_Directivo", "PuestoDirectivo", "_mod", "", "Mesa_Directiva/Combo_Puesto_Directivo")]
        public void Agrega_dos_lista_lee_modifica_y_elimina(string x, string s, string mod, string extra, string combo)
        {
            using var c = Cliente.Entrar();
            // Campos uses the first three characters of a description as the abbreviation, so
            // every description must be at least three characters long.
            string a = Cliente.Unico("A"), b = Cliente.Unico("B"), a2 = Cliente.Unico("M");
            (string, string)[] Campos(string d, string dias, string sufijo) =>
                new[] { ("Desc_" + s + sufijo, d), ("Abrev_" + s + sufijo, d.Substring(0, 3)) }
                    .Concat(extra == "" ? new (string, string)[0] : new[] { (extra, dias) }).ToArray();

            // For Tipo_Cita, Campos(a, "15", "") gives Desc_TipoCita, Abrev_TipoCita and
            // Cant_Dias_Vig=15. For catalogues without extra, the day count is dropped.
            Publicacion.Exito(c.Post(x + "/Add", Campos(a, "15", "")), "Se ingreso la información");
            Publicacion.Exito(c.Post(x + "/Add", Campos(b, "30", "")), "Se ingreso la información");
            string lista = c.Html(x + "/Lista_" + x);
            Assert.Contains(b, lista);
            // IdEnLista puts desc into the pattern unescaped, so the name must hold no regex
            // characters. It returns "" when no row matches, which the next line turns into a
            // failure here rather than later.
            string id = IdEnLista(lista, a);
            Assert.NotEqual("", id);
            if (combo != "") Assert.True(EnCombo(c, combo, a));

            JsonElement dato = c.GetJson(x + "/Datos_" + x + "?ID=" + id)[0];
            Assert.Equal(a, dato.GetProperty("Desc_" + s).GetString());
            // Datos returns the Id as a number under the Modify field name, and it is compared as
            // text with the scraped Id.
            Assert.Equal(id, dato.GetProperty("Id_" + s + "_mod").GetInt32().ToString());
            if (extra != "") Assert.Equal(15, dato.GetProperty(extra).GetInt32());

            // The Id is appended after the suffixed fields. The extra field keeps its name without
            // the suffix.
            Publicacion.Exito(c.Post(x + "/Modify", Campos(a2, "20", mod).Append(("Id_" + s + "_mod", id)).ToArray()), "Se actualizó la información");
            dato = c.GetJson(x + "/Datos_" + x + "?ID=" + id)[0];
            Assert.Equal(a2, dato.GetProperty("Desc_" + s).GetString());
            if (extra != "") Assert.Equal(20, dato.GetProperty(extra).GetInt32());

            // Delete answers with the update message.
            Publicacion.Exito(c.Post(x + "/Delete", ("ID", id)), "Se actualizó la información");
            lista = c.Html(x + "/Lista_" + x);
            Assert.DoesNotContain(a2, lista);
            // b is still listed, which shows that Delete removed only the chosen row.
            Assert.Contains(b, lista);
            if (combo != "") Assert.False(EnCombo(c, combo, a2));
        }

        [Fact]
        public void Tipo_de_cargo_guarda_la_marca_de_automatico_y_el_combo_de_no_automaticos_la_respeta()
        {
            using var c = Cliente.Entrar();
            string aut = Cliente.Unico("Aut"), man = Cliente.Unico("Man");
            // chkBit_Aut_add set to '1' marks the type automatic. Leaving it out gives a manual
            // type, shown as No in the list.
            Publicacion.Exito(c.Post("Tipo_Cargo/Add", ("Desc_TipoCargo", aut), ("Abrev_TipoCargo", "AUT"), ("chkBit_Aut_add", "1")), "Se ingreso la información");
            Publicacion.Exito(c.Post("Tipo_Cargo/Add", ("Desc_TipoCargo", man), ("Abrev_TipoCargo", "MAN")), "Se ingreso la información");
            string lista = c.Html("Tipo_Cargo/Lista_Tipo_Cargo");
            // Assert.Matches treats the names as patterns, so the list cells must follow in this
            // exact order.
            Assert.Matches(aut + "</td><td>AUT</td><td>Si</td>", lista);
            Assert.Matches(man + "</td><td>MAN</td><td>No</td>", lista);
            string id = IdEnLista(lista, aut);
            Assert.True(c.GetJson("Tipo_Cargo/Datos_Tipo_Cargo?ID=" + id)[0].GetProperty("Bit_Aut_mod").GetBoolean());
            // An automatic type is offered in the automatic-charge combo and left out of the
            // ordinary charges combo; a manual type is offered there.
            Assert.True(EnCombo(c, "Cargo_Automatico/Combo_Tipo_Cargo", aut));
            Assert.False(EnCombo(c, "Cargos/Combo_Tipo_Cargo", aut));
            Assert.True(EnCombo(c, "Cargos/Combo_Tipo_Cargo", man));

            // Modify without the checkbox: no longer automatic.
            Publicacion.Exito(c.Post("Tipo_Cargo/Modify", ("Id_TipoCargo_mod", id), ("Desc_TipoCargo", aut), ("Abrev_TipoCargo", "AU2")), "Se actualizó la información");
            // The checkbox was absent from the Modify post, so the flag is now cleared and the
            // type joins the ordinary charges combo.
            JsonElement dato = c.GetJson("Tipo_Cargo/Datos_Tipo_Cargo?ID=" + id)[0];
            Assert.False(dato.GetProperty("Bit_Aut_mod").GetBoolean());
            Assert.Equal("AU2", dato.GetProperty("Abrev_TipoCargo").GetString());
            Assert.True(EnCombo(c, "Cargos/Combo_Tipo_Cargo", aut));

            Publicacion.Exito(c.Post("Tipo_Cargo/Delete", ("ID", id)), "Se actualizó la información");
            lista = c.Html("Tipo_Cargo/Lista_Tipo_Cargo");
            Assert.DoesNotContain(aut, lista);
            Assert.Contains(man, lista);
        }

        [Fact]
        public void Categoria_guarda_sus_imagenes_subidas()
        {
            using var c = Cliente.Entrar();
            string a = Cliente.Unico("Cat"), b = Cliente.Unico("Cat");
            byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
            // Category uploads return the stored name under RutaArchivo, prefixed with
            // 'Categoria_', and the file is served back with the same bytes.
            string img1 = c.Subir("Categoria/FileUpload", "uno.png", png).GetProperty("RutaArchivo").GetString();
            Assert.StartsWith("Categoria_", img1);
            Assert.Equal(png, c.Get("Archivos/Imagenes/" + img1).Content.ReadAsByteArrayAsync().Result);

            Publicacion.Exito(c.Post("Categoria/Add", ("Desc_Categoria", a), ("Abrev_Categoria", "CA"), ("Archivos_IMG_add", "|" + img1)), "Se ingreso la información");
            Publicacion.Exito(c.Post("Categoria/Add", ("Desc_Categoria", b), ("Abrev_Categoria", "CB")), "Se ingreso la información");
            string lista = c.Html("Categoria/Lista_Categoria");
            Assert.Contains("/Archivos/Imagenes/" + img1, lista);
            Assert.Contains(b, lista);
            string id = IdEnLista(lista, a);
            // A new category is offered both in the ad combo and in the query combo.
            Assert.True(EnCombo(c, "Anuncio/Combo_Categoria", a));
            Assert.True(EnCombo(c, "Consulta/Combo_Categoria", a));

            // Modify keeps the image it was read with (as a path) and adds another one.
            string imagenes = c.GetJson("Categoria/Datos_Categoria?ID=" + id)[0].GetProperty("Archivos_IMG_mod").GetString();
            // The stored image comes back as '|' plus its served path. Posting that list back
            // unchanged, with '|' and the new bare name appended, gives two path entries.
            Assert.Equal("|/Archivos/Imagenes/" + img1, imagenes);
            string img2 = c.Subir("Categoria/FileUpload", "dos.png", png).GetProperty("RutaArchivo").GetString();
            Publicacion.Exito(c.Post("Categoria/Modify", ("Id_Categoria_mod", id), ("Desc_Categoria", a), ("Abrev_Categoria", "CM"),
                ("Archivos_IMG_mod", imagenes + "|" + img2)), "Se actualizó la información");
            JsonElement dato = c.GetJson("Categoria/Datos_Categoria?ID=" + id)[0];
            Assert.Equal("CM", dato.GetProperty("Abrev_Categoria").GetString());
            Assert.Equal("|/Archivos/Imagenes/" + img1 + "|/Archivos/Imagenes/" + img2, dato.GetProperty("Archivos_IMG_mod").GetString());

            Publicacion.Exito(c.Post("Categoria/Delete", ("ID", id)), "Se actualizó la información");
            lista = c.Html("Categoria/Lista_Categoria");
            Assert.DoesNotContain(a, lista);
            Assert.Contains(b, lista);
            // A deleted category leaves the query combo, while b stays in the list.
            Assert.False(EnCombo(c, "Consulta/Combo_Categoria", a));
        }

        /// <summary>
        /// Id zero must give the exact 'No existe' message. A non-numeric Id only needs a failure
        /// with some non-empty message.
        /// </summary>
        [Theory]
        [InlineData("Tipo_Pago")]
        [InlineData("Tipo_Colonia")]
        [InlineData("Tipo_Cita")]
        [InlineData("Tipo_Cargo")]
        [InlineData("Tipo_Abono")]
        [InlineData("Categoria")]
        [InlineData("Puesto_Directivo")]
        public void Eliminar_un_id_cero_o_que_no_es_numero_responde_sin_caerse(string x)
        {
            using var c = Cliente.Entrar();
            JsonElement cero = c.Post(x + "/Delete", ("ID", "0"));
            Assert.False(cero.GetProperty("IsSuccess").GetBoolean());
            Assert.Equal("No existe la información a eliminar", cero.GetProperty("Message").GetString());
            JsonElement letras = c.Post(x + "/Delete", ("ID", "abc"));
            Assert.False(letras.GetProperty("IsSuccess").GetBoolean());
            Assert.NotEqual("", letras.GetProperty("Message").GetString());
        }

        [Theory]
        [InlineData("Tipo_Pago")]
        [InlineData("Tipo_Colonia")]
        [InlineData("Tipo_Cita")]
        [InlineData("Tipo_Cargo")]
        [InlineData("Tipo_Abono")]
        [InlineData("Categoria")]
        [InlineData("Puesto_Directivo")]
        public void La_pantalla_abre_desde_el_menu_con_sus_formas(string x)
        {
            using var c = Cliente.Entrar();
            // The closing quote in the expected link stops a longer route from matching. The
            // screen must then reference the list, Add, Modify and Delete routes, and each of Add,
            // Modify and Delete must render a form.
            Assert.Contains("/" + x + "/Pantalla_" + x + "\"", c.Html("Home_AdminGral"));
            string pagina = c.Html(x + "/Pantalla_" + x);
            foreach (string accion in new[] { "Lista_" + x, "Add", "Modify", "Delete" })
                Assert.Contains("/" + x + "/" + accion, pagina);
            foreach (string forma in new[] { "Add", "Modify", "Delete" })
                Assert.Contains("<form", c.Html(x + "/" + forma));
        }
    }
}
