// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
namespace WebApiStub
{
    /// <summary>
    /// api/Categoria/Categoria_pUP: the categories (Table) and their images (Table1: Id_Categoria, Ruta_Archivo),
    /// the images sent in Archivos_IMG as "|name|name"; and the combo lists Categoria and mp_Categoria.
    /// </summary>
    public static class Categorias
    {
        public static void Registrar()
        {
            Api.Handlers["Categoria/Categoria_pUP"] = req =>
            {
                int id = req.Int("Id_Categoria");
                switch (req.Cve())
                {
                    case "L": return Api.DataSet(Db.Tabla("Categoria"), Db.Tabla("Categoria_Imagen"));
                    case "LP":
                        return Api.DataSet(Db.Tabla("Categoria").Where(f => f.Int("Id_Categoria") == id),
                                           Db.Tabla("Categoria_Imagen").Where(f => f.Int("Id_Categoria") == id));
                    case "I":
                        id = Db.Insertar("Categoria", "Id_Categoria", new Fila());
                        Guardar(Db.Buscar("Categoria", "Id_Categoria", id), req);
                        return Api.Ok();
                    case "U":
                        Guardar(Db.Buscar("Categoria", "Id_Categoria", id) ?? throw new Exception("No existe la categoria " + id), req);
                        return Api.Ok();
                    case "D":
                        if (Db.Tabla("Categoria").RemoveAll(f => f.Int("Id_Categoria") == id) == 0) throw new Exception("No existe la categoria " + id);
                        Db.Tabla("Categoria_Imagen").RemoveAll(f => f.Int("Id_Categoria") == id);
                        return Api.Ok();
                }
                return Api.Error("operacion desconocida " + req.Cve());
            };

            Combo.Listas["Categoria"] = req => Combo.De(Db.Tabla("Categoria"), "Id_Categoria", "Desc_Categoria");
            Combo.Listas["mp_Categoria"] = Combo.Listas["Categoria"];
        }

        /// <summary>Stores the description, abbreviation and the images the request names (they replace the former ones).</summary>
        private static void Guardar(Fila categoria, System.Text.Json.Nodes.JsonObject req)
        {
            int id = categoria.Int("Id_Categoria");
            categoria["Desc_Categoria"] = req.Str("Desc_Categoria");
            categoria["Abrev_Categoria"] = req.Str("Abrev_Categoria");
            Imagenes.Guardar("Categoria_Imagen", "Id_Categoria", id, req.Str("Archivos_IMG"));
        }
    }
}
