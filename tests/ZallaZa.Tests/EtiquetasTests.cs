/*
 * A category is created first because the tag's `cbCategoriaadd` field takes the category's
 * description, not an id. The tag is then added with an uploaded image, found in the list, read,
 * modified and deleted. Its id is taken from the list HTML. The second test shows that deleting id
 * 0 and deleting an unknown id give different messages.
 */
using System.Text.Json;

namespace ZallaZa.Tests
{
    public class EtiquetasTests
    {
        [Fact]
        public void Se_administran_etiquetas_por_categoria()
        {
            using var c = Cliente.Entrar();
            string categoria = Cliente.Unico("Cat"), etiqueta = Cliente.Unico("Eti");
            Assert.True(c.Post("Categoria/Add", ("Desc_Categoria", categoria), ("Abrev_Categoria", "C")).GetProperty("IsSuccess").GetBoolean());
            string imagen = c.Subir("Etiqueta/FileUpload", "etiqueta.png", UsuariosSistemaTests.Foto).GetProperty("ArchivoGrabado").GetString();
            JsonElement r = c.Post("Etiqueta/Add", ("Desc_Etiqueta", etiqueta), ("Abrev_Etiqueta", "E"), ("Color_Etiqueta", "#ff0000"),
                ("cbCategoriaadd", categoria), ("Archivos_IMG_add", imagen));
            Assert.True(r.GetProperty("IsSuccess").GetBoolean(), r.ToString());
            string lista = c.Html("Etiqueta/Lista_Etiqueta");
            Assert.Contains(etiqueta, lista);
            Assert.Contains(imagen, lista);
            // Takes the number in the cell just before the cell that starts with the tag's name.
            // For example, "<td>42</td> <td>Eti..." gives "42".
            string id = System.Text.RegularExpressions.Regex.Match(lista, "<td>(\\d+)</td>\\s*<td>" + etiqueta).Groups[1].Value;
            JsonElement d = c.GetJson("Etiqueta/Datos_Etiqueta?ID=" + id)[0];
            Assert.Equal(categoria, d.GetProperty("cbCategoriamod").GetString());

            r = c.Post("Etiqueta/Modify", ("Id_Etiqueta_mod", id), ("Desc_Etiqueta", etiqueta + "b"), ("Abrev_Etiqueta", "E"), ("Color_Etiqueta", "#00ff00"), ("cbCategoriamod", categoria));
            Assert.True(r.GetProperty("IsSuccess").GetBoolean(), r.ToString());
            d = c.GetJson("Etiqueta/Datos_Etiqueta?ID=" + id)[0];
            Assert.Equal(etiqueta + "b", d.GetProperty("Desc_Etiqueta").GetString());
            Assert.Equal("#00ff00", d.GetProperty("Color_Etiqueta").GetString());

            Assert.True(c.Post("Etiqueta/Delete", ("ID", id)).GetProperty("IsSuccess").GetBoolean());
            Assert.DoesNotContain(etiqueta, c.Html("Etiqueta/Lista_Etiqueta"));
        }

        [Fact]
        public void No_se_borra_una_etiqueta_que_no_existe()
        {
            using var c = Cliente.Entrar();
            // Id 0 gets "No existe la información a eliminar", while id 999999 gets a failure that
            // mentions "No existe la etiqueta".
            Assert.Equal("No existe la información a eliminar", c.Post("Etiqueta/Delete", ("ID", "0")).GetProperty("Message").GetString());
            JsonElement r = c.Post("Etiqueta/Delete", ("ID", "999999"));
            Assert.False(r.GetProperty("IsSuccess").GetBoolean());
            Assert.Contains("No existe la etiqueta", r.GetProperty("Message").GetString());
        }
    }
}
