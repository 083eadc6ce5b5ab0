/*
 * Tests drive the web application through `Cliente` sessions. An administrator creates residents
 * with the `Publicacion` helpers, and residents or the colony administrator post notices and ads.
 * Other residents then read them back through the `Consulta` JSON lists, detail queries and
 * `Contadores` counts. When the reader posts the seen marks, the reader's counts fall to zero
 * while the author's stay at one, so the seen state is kept per resident. The colony
 * administrator's notice shows only in the complex list of residents of that colony. The last test
 * only checks that each role's menu and pages link to the expected actions.
 */
using System.Text.Json;

namespace ZallaZa.Tests
{
    /// <summary>What residents see of the notices and ads: the lists of ConsultaController, the details, and the marks of what they saw.</summary>
    public class ComunicacionTests
    {
        private static int Contador(Cliente c, string nombre) => c.GetJson("Consulta/Contadores")[0].GetProperty(nombre).GetInt32();

        private static string[] Titulos(Cliente c, string ruta) =>
            c.GetJson(ruta).EnumerateArray().Select(a => a.GetProperty("Titulo_Aviso").GetString()).ToArray();

        [Fact]
        public void Un_residente_lee_un_aviso_y_un_anuncio_y_quedan_vistos_para_el()
        {
            using var admin = Cliente.Entrar();
            string colonia = Publicacion.Colonia(admin);
            // The author and the reader are in the same colony, so what the author posts reaches
            // the reader's lists.
            using var autora = Publicacion.Residente(admin, colonia, "Rosa");
            using var lector = Publicacion.Residente(admin, colonia, "Juan");
            string aviso = Cliente.Unico("Perro"), anuncio = Cliente.Unico("Bici");
            string img = Publicacion.Subir(autora, "Aviso");
            // The dates run from 2024-01-01 to 2099-12-31, so the day the test runs falls inside
            // that range.
            Publicacion.Exito(autora.Post("Aviso/Add", ("Titulo_Aviso", aviso), ("Desc_Aviso", "Se perdió un perro café"), ("PiePagina_Aviso", "Rosa"),
                ("FEV_Aviso", "2024-01-01"), ("FSV_Aviso", "2099-12-31"), ("Archivos_IMG_add", "|" + img)), "Se ingreso la información");
            Publicacion.Exito(autora.Post("Anuncio/Add", ("Titulo_Anuncio", anuncio), ("Desc_Anuncio", "Rodada 26"), ("FEV_Anuncio", "2024-01-01"),
                ("FSV_Anuncio", "2099-12-31"), ("Telefono_Contacto", "5551234"), ("eMail_Contacto", "")), "Se ingreso la información");

            // Item 0 is taken to be this test's notice, and the title assertion on the next line
            // confirms it.
            JsonElement visto = lector.GetJson("Consulta/Comunica_Residentes")[0];
            Assert.Equal(aviso, visto.GetProperty("Titulo_Aviso").GetString());
            Assert.Equal("Rosa Vecino", visto.GetProperty("Nombre").GetString());
            Assert.Equal("/Archivos/Imagenes/" + img, visto.GetProperty("Ruta_Imagen_01").GetString());
            Assert.Empty(Titulos(lector, "Consulta/Comunica_Complejo"));
            JsonElement enVenta = lector.GetJson("Consulta/Marketplace?filtro=Todos")[0];
            Assert.Equal(anuncio, enVenta.GetProperty("Titulo_Anuncio").GetString());
            // Before any mark, the reader has one unseen notice and one unseen ad.
            Assert.Equal(1, Contador(lector, "Cant_Aviso_Residente"));
            Assert.Equal(1, Contador(lector, "Cant_Anuncio"));

            // what the detail pages call: the data, then the mark
            string idAviso = visto.GetProperty("Id_Aviso").GetInt32().ToString(), idAnuncio = enVenta.GetProperty("Id_Anuncio").GetInt32().ToString();
            Assert.Equal("Se perdió un perro café", lector.GetJson("Consulta/Datos_Aviso?pId_Aviso=" + idAviso)[0].GetProperty("Desc_Aviso").GetString());
            Publicacion.Exito(lector.Post("Consulta/MarcaAvisoVisto", ("Id_Aviso", idAviso)), "Se ingreso la información");
            Assert.Equal("5551234", lector.GetJson("Consulta/Datos_Anuncio?pId_Anuncio=" + idAnuncio)[0].GetProperty("Telefono_Contacto").GetString());
            Publicacion.Exito(lector.Post("Consulta/MarcaAnuncioVisto", ("Id_Anuncio", idAnuncio)), "Se ingreso la información");
            Publicacion.Exito(lector.Post("Consulta/MarcaAvisoVisto", ("Id_Aviso", idAviso)), "Se ingreso la información");

            Assert.Equal(0, Contador(lector, "Cant_Aviso_Residente"));
            Assert.Equal(0, Contador(lector, "Cant_Anuncio"));
            // The author's own counts are unchanged, so the reader's marks do not touch them.
            Assert.Equal(1, Contador(autora, "Cant_Aviso_Residente"));
            Assert.Equal(1, Contador(autora, "Cant_Anuncio"));
        }

        [Fact]
        public void El_aviso_de_la_administracion_sale_en_los_avisos_del_complejo_de_su_colonia()
        {
            using var admin = Cliente.Entrar();
            // The colony administrator's first colony in `Combo_Colonia` decides where `vecino`
            // lives.
            using var adminCol = Cliente.Entrar("admincol", "admincol123");
            using var vecino = Publicacion.Residente(admin, adminCol.GetJson("Aviso/Combo_Colonia")[0].GetProperty("IdCombo").GetString(), "Ana");
            using var otro = Publicacion.Residente(admin, Publicacion.Colonia(admin), "Eva");
            string aviso = Cliente.Unico("Asamblea");
            Publicacion.Exito(adminCol.Post("Aviso/Add", ("Titulo_Aviso", aviso), ("Desc_Aviso", "El sábado"), ("FEV_Aviso", "2024-01-01"), ("FSV_Aviso", "2099-12-31")),
                "Se ingreso la información");

            Assert.Contains(aviso, Titulos(vecino, "Consulta/Comunica_Complejo"));
            Assert.DoesNotContain(aviso, Titulos(vecino, "Consulta/Comunica_Residentes"));
            Assert.DoesNotContain(aviso, Titulos(otro, "Consulta/Comunica_Complejo"));
        }

        [Fact]
        public void Las_pantallas_abren_desde_el_menu_de_cada_rol()
        {
            using var adminCol = Cliente.Entrar("admincol", "admincol123");
            string menu = adminCol.Html("Home_AdminCol");
            // For each module, the menu must link to its `Pantalla` page. The trailing quote keeps
            // a longer path from matching. The page must then name its list, `Add`, `Modify`,
            // `Delete` and `FileUpload` actions.
            foreach (string x in new[] { "Aviso", "Anuncio", "Activo" })
            {
                Assert.Contains("/" + x + "/Pantalla_" + x + "\"", menu);
                string pagina = adminCol.Html(x + "/Pantalla_" + x);
                foreach (string accion in new[] { "Lista_" + x, "Add", "Modify", "Delete", "FileUpload" })
                    Assert.Contains("/" + x + "/" + accion, pagina);
            }
            Assert.Contains("/Marketplace/Pantalla_Marketplace", adminCol.Html("Anuncio/Pantalla_Anuncio"));
            Assert.Contains("/Consulta/Lista_Marketplace", adminCol.Html("Marketplace/Pantalla_Marketplace"));

            using var admin = Cliente.Entrar();
            using var vecino = Publicacion.Residente(admin, adminCol.GetJson("Aviso/Combo_Colonia")[0].GetProperty("IdCombo").GetString(), "Leo");
            menu = vecino.Html("Home_Residente");
            Assert.Contains("/Consulta/Pantalla_Comunicacion\"", menu);
            Assert.Contains("/Consulta/Pantalla_Marketplace\"", menu);
            string comunicacion = vecino.Html("Consulta/Pantalla_Comunicacion");
            Assert.Contains("/Consulta/Pantalla_Comunica_Complejo", comunicacion);
            Assert.Contains("/Consulta/Comunica_Complejo", vecino.Html("Consulta/Pantalla_Comunica_Complejo"));
            Assert.Contains("/Consulta/Comunica_Residentes", vecino.Html("Consulta/Pantalla_Comunica_Residentes"));
            Assert.Contains("/Consulta/Marketplace", vecino.Html("Consulta/Pantalla_Marketplace"));
            // The detail pages are opened with id 1, and only the presence of the mark endpoints
            // in their HTML is checked.
            Assert.Contains("/Consulta/MarcaAvisoVisto", vecino.Html("Consulta/Pantalla_Detalle_Aviso?pId_Aviso=1"));
            Assert.Contains("/Consulta/MarcaAnuncioVisto", vecino.Html("Consulta/Pantalla_Detalle_Marketplace?pId_Anuncio=1"));
        }
    }
}
