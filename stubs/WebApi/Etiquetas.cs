// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>
    /// api/Etiqueta/Etiqueta_pUP: the colony's labels by category. L / LP (the labels with Desc_Categoria, then
    /// their images by Id_Etiqueta), I / U / D.
    /// </summary>
    public static class Etiquetas
    {
        public static void Registrar()
        {
            Api.Handlers["Etiqueta/Etiqueta_pUP"] = req =>
            {
                int id = req.Int("Id_Etiqueta");
                switch (req.Cve())
                {
                    case "L": return Lista(Db.Tabla("Etiqueta").Where(e => e.Int("Id_Colonia") == req.Colonia()));
                    case "LP": return Lista(Db.Tabla("Etiqueta").Where(e => e.Int("Id_Etiqueta") == id));
                    case "I":
                        id = Db.Insertar("Etiqueta", "Id_Etiqueta", Copiar(req, new Fila { ["Id_Colonia"] = req.Colonia() }));
                        Imagenes.Guardar("Etiqueta_Archivo", "Id_Etiqueta", id, req.Str("Archivos_IMG"));
                        return Api.Ok();
                    case "U":
                        Copiar(req, Db.Buscar("Etiqueta", "Id_Etiqueta", id) ?? throw new Exception("No existe la etiqueta " + id));
                        Imagenes.Guardar("Etiqueta_Archivo", "Id_Etiqueta", id, req.Str("Archivos_IMG"));
                        return Api.Ok();
                    case "D":
                        if (Db.Tabla("Etiqueta").RemoveAll(f => f.Int("Id_Etiqueta") == id) == 0) throw new Exception("No existe la etiqueta " + id);
                        Imagenes.Guardar("Etiqueta_Archivo", "Id_Etiqueta", id, "");
                        return Api.Ok();
                }
                return Api.Error("operacion desconocida " + req.Cve());
            };
        }

        private static Fila Copiar(JsonObject req, Fila e)
        {
            foreach (string c in new[] { "Desc_Etiqueta", "Abrev_Etiqueta", "Color_Etiqueta" }) e[c] = req.Str(c);
            e["Id_Categoria"] = req.Int("Id_Categoria");
            return e;
        }

        private static string Lista(IEnumerable<Fila> etiquetas)
        {
            var filas = etiquetas.Select(e =>
            {
                Fila f = e.Con("Id_Etiqueta", "Desc_Etiqueta", "Abrev_Etiqueta", "Color_Etiqueta");
                f["Desc_Categoria"] = Db.Buscar("Categoria", "Id_Categoria", e.Int("Id_Categoria"))?.Str("Desc_Categoria") ?? "";
                return f;
            }).ToList();
            var ids = filas.Select(f => f.Int("Id_Etiqueta")).ToHashSet();
            return Api.DataSet(filas, Db.Tabla("Etiqueta_Archivo").Where(f => ids.Contains(f.Int("Id_Etiqueta"))));
        }
    }
}
