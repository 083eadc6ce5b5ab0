/*
 * Logs in as the colony administrator and creates an asset with an uploaded image. It finds the
 * asset's id in the list page and reads the asset back. It then renames the asset with a second
 * image, deletes it and checks that it is gone from the list.
 */
using System.Text.Json;

namespace ZallaZa.Tests
{
    public class ActivosTests
    {
        [Fact]
        public void Administra_activos_con_imagenes()
        {
            using var c = Cliente.Entrar("admincol", "admincol123");
            string desc = Cliente.Unico("Bomba"), nuevo = Cliente.Unico("Porton");
            string img = Publicacion.Subir(c, "Activo");
            Publicacion.Exito(c.Post("Activo/Add", ("Desc_Activo", desc), ("Archivos_IMG_add", "|" + img)), "Se ingreso la información");
            string lista = c.Html("Activo/Lista_Activo");
            Assert.Contains("/Archivos/Imagenes/" + img, lista);
            string id = Publicacion.Id(lista, desc);

            JsonElement dato = c.GetJson("Activo/Datos_Activo?ID=" + id)[0];
            Assert.Equal(desc, dato.GetProperty("Desc_Activo").GetString());
            string img2 = Publicacion.Subir(c, "Activo");
            Publicacion.Exito(c.Post("Activo/Modify", ("Id_Activo_mod", id), ("Desc_Activo", nuevo), ("Archivos_IMG_mod", "|" + img2)), "Se actualizó la información");
            dato = c.GetJson("Activo/Datos_Activo?ID=" + id)[0];
            Assert.Equal(nuevo, dato.GetProperty("Desc_Activo").GetString());
            // Images go as a "|"-joined list. After the change only the second image remains, now
            // with its /Archivos/Imagenes/ path.
            Assert.Equal("|/Archivos/Imagenes/" + img2, dato.GetProperty("Archivos_IMG_mod").GetString());

            // Deleting answers the same "Se actualizó" text as a change does.
            Publicacion.Exito(c.Post("Activo/Delete", ("ID", id)), "Se actualizó la información");
            Assert.DoesNotContain(nuevo, c.Html("Activo/Lista_Activo"));
        }
    }
}
