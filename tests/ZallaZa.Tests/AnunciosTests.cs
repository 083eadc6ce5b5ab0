using System.Text.Json;

namespace ZallaZa.Tests
{
    public class AnunciosTests
    {
        /// <summary>
        /// Returns the Titulo_Anuncio values in the order of the Json array. Order matters because
        /// later checks compare whole arrays; for example, after the move the expected array is
        /// bike, then sofa.
        /// </summary>
        private static string[] Titulos(Cliente c, string filtro) =>
            c.GetJson("Consulta/Marketplace?filtro=" + filtro).EnumerateArray().Select(a => a.GetProperty("Titulo_Anuncio").GetString()).ToArray();

        [Fact]
        public void Publica_anuncios_en_categorias_y_los_encuentra_en_el_marketplace_por_filtro()
        {
            using var admin = Cliente.Entrar();
            using var c = Cliente.Entrar("admincol", "admincol123");
            // The resident belongs to the first colony in the colony administrator's combo, so the
            // ads that c publishes are expected in that resident's marketplace.
            using var vecino = Publicacion.Residente(admin, c.GetJson("Aviso/Combo_Colonia")[0].GetProperty("IdCombo").GetString(), "Luis");
            string catA = Cliente.Unico("CatA"), catB = Cliente.Unico("CatB");
            string bici = Cliente.Unico("Bici"), sofa = Cliente.Unico("Sofa");
            // Categories are matched later by their description text, both as filters and inside
            // list HTML, so each run uses freshly named ones.
            Publicacion.Exito(admin.Post("Categoria/Add", ("Desc_Categoria", catA), ("Abrev_Categoria", "CA")), "Se ingreso la información");
            Publicacion.Exito(admin.Post("Categoria/Add", ("Desc_Categoria", catB), ("Abrev_Categoria", "CB")), "Se ingreso la información");
            string img = Publicacion.Subir(c, "Anuncio");
            (string, string)[] Anuncio(string titulo, string categoria, string imagenes) => new[] {
                ("Titulo_Anuncio", titulo), ("Desc_Anuncio", "Como nueva"), ("PiePagina_Anuncio", ""), ("FEV_Anuncio", "2024-01-01"), ("FSV_Anuncio", "2099-12-31"),
                ("Telefono_Contacto", "5551234"), ("eMail_Contacto", "vende@zallaza.local"), ("cbCategoriaadd", categoria), ("Archivos_IMG_add", imagenes) };
            // Images travel as a '|'-prefixed list of stored names. The bike carries the one
            // uploaded image, and the sofa is sent with an empty list.
            Publicacion.Exito(c.Post("Anuncio/Add", Anuncio(bici, catA, "|" + img)), "Se ingreso la información");
            Publicacion.Exito(c.Post("Anuncio/Add", Anuncio(sofa, catB, "")), "Se ingreso la información");

            string lista = c.Html("Anuncio/Lista_Anuncio");
            Assert.Contains(catA, lista);
            Assert.Contains("/Archivos/Imagenes/" + img, lista);
            // Filtering by a category must return exactly that category's single ad; the fresh
            // names keep other runs' ads out of the result.
            Assert.Equal(new[] { bici }, Titulos(vecino, catA));
            Assert.Equal(new[] { sofa }, Titulos(vecino, catB));
            Assert.Contains(bici, Titulos(vecino, "Todos"));
            Assert.Contains(sofa, Titulos(vecino, "Todos"));
            // The marketplace answer gives the image as its served path, '/Archivos/Imagenes/'
            // plus the stored name, not as the bare name that was posted.
            JsonElement enVenta = vecino.GetJson("Consulta/Marketplace?filtro=" + catA)[0];
            Assert.Equal("/Archivos/Imagenes/" + img, enVenta.GetProperty("Ruta_Imagen_Anuncio").GetString());
            Assert.Contains(sofa, vecino.Html("Consulta/Lista_Marketplace"));

            // the sofa moves to the first category, then the bike is withdrawn
            string id = Publicacion.Id(lista, sofa);
            // Datos_Anuncio returns the category under the Modify form's key, cbCategoriamod. That
            // is why the Modify post below uses the same key.
            JsonElement dato = c.GetJson("Anuncio/Datos_Anuncio?ID=" + id)[0];
            Assert.Equal(catB, dato.GetProperty("cbCategoriamod").GetString());
            Publicacion.Exito(c.Post("Anuncio/Modify", ("Id_Anuncio_mod", id), ("Titulo_Anuncio", sofa), ("Desc_Anuncio", "Rebajado"),
                ("FEV_Anunciomod", "2024-01-01"), ("FSV_Anunciomod", "2099-12-31"), ("Telefono_Contacto", "5550000"), ("eMail_Contacto", ""),
                ("cbCategoriamod", catA), ("Archivos_IMG_mod", "")), "Se actualizó la información");
            Assert.Equal("Rebajado", c.GetJson("Anuncio/Datos_Anuncio?ID=" + id)[0].GetProperty("Desc_Anuncio").GetString());
            // Assert.Equal on arrays also checks order. After the sofa moves, catA holds both ads
            // with the bike first, and catB is left empty.
            Assert.Equal(new[] { bici, sofa }, Titulos(vecino, catA));
            Assert.Empty(Titulos(vecino, catB));
            // The bike's row Id is read from the list HTML fetched before the edit. Delete answers
            // with the update message, not a delete message.
            Publicacion.Exito(c.Post("Anuncio/Delete", ("ID", Publicacion.Id(lista, bici))), "Se actualizó la información");
            Assert.Equal(new[] { sofa }, Titulos(vecino, catA));
            Assert.DoesNotContain(bici, c.Html("Anuncio/Lista_Anuncio"));
        }
    }
}
