// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>
    /// api/Aviso: the notices of a colony with their images (L, LP, I, U, D), the marks of the users who
    /// saw them (AvisoVisto_pUP), and the residents' reports AVC (notices of the administration) and AVR
    /// (notices published by residents).
    /// </summary>
    public static class Avisos
    {
        private static readonly string[] columnas = { "Id_Aviso", "Titulo_Aviso", "Desc_Aviso", "PiePagina_Aviso", "FEV_Aviso", "FSV_Aviso", "Id_Colonia", "Nom_Colonia", "Id_Usuario" };

        public static void Registrar()
        {
            Api.Handlers["Aviso/Aviso_pUP"] = Aviso;
            Api.Handlers["Aviso/AvisoVisto_pUP"] = req =>
            {
                if (Db.Buscar("Aviso", "Id_Aviso", req.Int("Id_Aviso")) == null) throw new Exception("No existe el aviso " + req.Int("Id_Aviso"));
                if (!Db.Tabla("Aviso_Visto").Any(f => f.Int("Id_Aviso") == req.Int("Id_Aviso") && f.Int("Id_Usuario") == req.Int("Id_Usuario")))
                    Db.Insertar("Aviso_Visto", "Id_Visto", new Fila { ["Id_Aviso"] = req.Int("Id_Aviso"), ["Id_Usuario"] = req.Int("Id_Usuario"), ["Fec_Visto"] = DateTime.Now });
                return Api.Ok();
            };
            Reporte.Codigos["AVC"] = req => Consulta(req, true);
            Reporte.Codigos["AVR"] = req => Consulta(req, false);
        }

        private static string Aviso(JsonObject req)
        {
            switch (req.Cve())
            {
                case "L": return Lista(Imagenes.DelUsuario(Db.Tabla("Aviso"), req.Usuario()));
                case "LP": return Lista(Db.Tabla("Aviso").Where(f => f.Int("Id_Aviso") == req.Int("Id_Aviso")));
                case "I":
                    int id = Db.Insertar("Aviso", "Id_Aviso", Copiar(req, new Fila { ["Id_Usuario"] = req.Int("Id_Usuario") }));
                    Imagenes.Guardar("Aviso_Archivo", "Id_Aviso", id, req.Str("Archivos_IMG"));
                    return Api.Ok();
                case "U":
                    Fila aviso = Db.Buscar("Aviso", "Id_Aviso", req.Int("Id_Aviso")) ?? throw new Exception("No existe el aviso " + req.Int("Id_Aviso"));
                    Copiar(req, aviso);
                    Imagenes.Guardar("Aviso_Archivo", "Id_Aviso", aviso.Int("Id_Aviso"), req.Str("Archivos_IMG"));
                    return Api.Ok();
                case "D":
                    if (Db.Tabla("Aviso").RemoveAll(f => f.Int("Id_Aviso") == req.Int("Id_Aviso")) == 0) throw new Exception("No existe el aviso " + req.Int("Id_Aviso"));
                    Db.Tabla("Aviso_Archivo").RemoveAll(f => f.Int("Id_Aviso") == req.Int("Id_Aviso"));
                    Db.Tabla("Aviso_Visto").RemoveAll(f => f.Int("Id_Aviso") == req.Int("Id_Aviso"));
                    return Api.Ok();
            }
            return Api.Error("operacion desconocida " + req.Cve());
        }

        /// <summary>The request's fields into the row; the colony is the row's, or else the sender's, when the request names none.</summary>
        private static Fila Copiar(JsonObject req, Fila f)
        {
            foreach (string c in new[] { "Titulo_Aviso", "Desc_Aviso", "PiePagina_Aviso", "FEV_Aviso", "FSV_Aviso" })
                f[c] = req.Str(c);
            f["Id_Colonia"] = req.Int("Id_Colonia") != 0 ? req.Int("Id_Colonia") : f.ContainsKey("Id_Colonia") ? f.Int("Id_Colonia") : req.Colonia();
            return f;
        }

        private static string Lista(IEnumerable<Fila> avisos)
        {
            var filas = avisos.Select(f =>
            {
                Fila r = f.Con(columnas);
                r["Nom_Colonia"] = Db.Buscar("Colonia", "Id_Colonia", f.Int("Id_Colonia"))?.Str("Nom_Colonia") ?? "";
                return r;
            }).ToList();
            return Api.DataSet(filas, Imagenes.De("Aviso_Archivo", "Id_Aviso", filas));
        }

        /// <summary>The notices in force of the sender's colony published by its administration (or by residents), with their images.</summary>
        public static IEnumerable<Fila> Vigentes(Fila usuario, bool administracion) =>
            Db.Tabla("Aviso").Where(f => f.Int("Id_Colonia") == (usuario?.Int("Id_Colonia") ?? -1) && Imagenes.Vigente(f, "FEV_Aviso", "FSV_Aviso"))
                .Where(f =>
                {
                    Fila autor = Db.Buscar("Usuario", "Id_Usuario", f.Int("Id_Usuario"));
                    return (autor != null && (autor.Bool("Bit_Admin_Col") || autor.Bool("Bit_Admin_Gral"))) == administracion;
                });

        private static string Consulta(JsonObject req, bool administracion)
        {
            var filas = Vigentes(req.Usuario(), administracion).Select(f =>
            {
                Fila r = f.Con("Id_Aviso", "Titulo_Aviso", "Desc_Aviso", "PiePagina_Aviso", "FEV_Aviso");
                r["Nombre"] = Imagenes.Nombre(f.Int("Id_Usuario"));
                return r;
            }).ToList();
            return Api.DataSet(filas, Imagenes.De("Aviso_Archivo", "Id_Aviso", filas));
        }
    }
}
