// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>api/Activo: the assets of a colony with their images (L, LP, I, U, D).</summary>
    public static class Activos
    {
        public static void Registrar()
        {
            Api.Handlers["Activo/Activo_pUP"] = req =>
            {
                switch (req.Cve())
                {
                    case "L":
                        Fila u = req.Usuario();
                        return Lista(Db.Tabla("Activo").Where(f => u != null && (u.Bool("Bit_Admin_Gral") || f.Int("Id_Colonia") == u.Int("Id_Colonia"))));
                    case "LP": return Lista(Db.Tabla("Activo").Where(f => f.Int("Id_Activo") == req.Int("Id_Activo")));
                    case "I":
                        int id = Db.Insertar("Activo", "Id_Activo", Copiar(req, new Fila()));
                        Imagenes.Guardar("Activo_Archivo", "Id_Activo", id, req.Str("Archivos_IMG"));
                        return Api.Ok();
                    case "U":
                        Fila activo = Db.Buscar("Activo", "Id_Activo", req.Int("Id_Activo")) ?? throw new Exception("No existe el activo " + req.Int("Id_Activo"));
                        Copiar(req, activo);
                        Imagenes.Guardar("Activo_Archivo", "Id_Activo", activo.Int("Id_Activo"), req.Str("Archivos_IMG"));
                        return Api.Ok();
                    case "D":
                        if (Db.Tabla("Activo").RemoveAll(f => f.Int("Id_Activo") == req.Int("Id_Activo")) == 0) throw new Exception("No existe el activo " + req.Int("Id_Activo"));
                        Db.Tabla("Activo_Archivo").RemoveAll(f => f.Int("Id_Activo") == req.Int("Id_Activo"));
                        return Api.Ok();
                }
                return Api.Error("operacion desconocida " + req.Cve());
            };
        }

        /// <summary>The request's fields into the row; the colony is the row's, or else the sender's, when the request names none.</summary>
        private static Fila Copiar(JsonObject req, Fila f)
        {
            f["Desc_Activo"] = req.Str("Desc_Activo");
            f["Id_Colonia"] = req.Int("Id_Colonia") != 0 ? req.Int("Id_Colonia") : f.ContainsKey("Id_Colonia") ? f.Int("Id_Colonia") : req.Colonia();
            return f;
        }

        private static string Lista(IEnumerable<Fila> activos)
        {
            var filas = activos.Select(f => f.Con("Id_Activo", "Id_Colonia", "Desc_Activo")).ToList();
            return Api.DataSet(filas, Imagenes.De("Activo_Archivo", "Id_Activo", filas));
        }
    }
}
