// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>
    /// api/Colonia/Colonia_pUP (colonies, their files and photos, the directory) and
    /// api/Mesa_Directiva/Mesa_Directiva_pUP (the colony's board); the combo list Colonia.
    /// The seed: the colony types 1 (houses) and 2 (flats), one colony and its administrator admincol / admincol123.
    /// </summary>
    public static class Colonias
    {
        public static void Registrar()
        {
            Db.Insertar("Tipo_Colonia", "Id_TipoColonia", new Fila { ["Desc_TipoColonia"] = "Casas", ["Abrev_TipoColonia"] = "CAS" });
            Db.Insertar("Tipo_Colonia", "Id_TipoColonia", new Fila { ["Desc_TipoColonia"] = "Departamentos", ["Abrev_TipoColonia"] = "DEP" });
            int colonia = Db.Insertar("Colonia", "Id_Colonia", new Fila
            {
                ["Id_TipoColonia"] = 1, ["Nom_Colonia"] = "Colonia ZallaZa", ["Desc_Colonia"] = "Colonia de casas",
                ["Ciudad_Colonia"] = "Monterrey", ["Estado_Colonia"] = "Nuevo Leon", ["Imp_Inicial"] = Reportes.Importe(0), ["CP_Colonia"] = 64000
            });
            Db.Insertar("Usuario", "Id_Usuario", new Fila
            {
                ["Login_Usuario"] = "admincol", ["Clave_Usuario"] = Acceso.Encriptar("admincol123"), ["eMail"] = "admincol@zallaza.local",
                ["Nombre"] = "Administrador", ["Ap_Paterno"] = "Colonia", ["Ap_Materno"] = "", ["Telefono_Fijo"] = "", ["Telefono_Celular"] = "",
                ["Id_Colonia"] = colonia, ["Id_Residente"] = 0, ["Id_Residencia"] = 0,
                ["Bit_Admin_Gral"] = false, ["Bit_Admin_Col"] = true, ["Bit_Residente"] = false, ["Bit_Caseta"] = false,
                ["Bit_Usuario_Maestro"] = false, ["Bit_Autorizado"] = true, ["Bit_Rechazado"] = false, ["Bit_Activo"] = true, ["Bit_CambioClave"] = true
            });

            Api.Handlers["Colonia/Colonia_pUP"] = Colonia;
            Api.Handlers["Mesa_Directiva/Mesa_Directiva_pUP"] = Mesa_Directiva;
            Combo.Listas["Colonia"] = req => Combo.De(DeUsuario(req, Db.Tabla("Colonia")), "Id_Colonia", "Nom_Colonia");
        }

        /// <summary>The rows of the colony of the user who asks; all of them for the general administrator.</summary>
        public static IEnumerable<Fila> DeUsuario(JsonObject req, IEnumerable<Fila> filas)
        {
            int colonia = req.Colonia();
            return colonia == 0 ? filas : filas.Where(f => f.Int("Id_Colonia") == colonia);
        }

        /// <summary>The names of "|a|b" as rows of the table, each with the key of its owner.</summary>
        public static void Archivos(string tabla, Fila dueno, string llaves, string archivos)
        {
            string[] cols = llaves.Split(',');
            Db.Tabla(tabla).RemoveAll(f => cols.All(c => f.Int(c) == dueno.Int(c)));
            foreach (string a in (archivos ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries))
            {
                Fila f = dueno.Con(cols);
                f["Ruta_Archivo"] = a;
                Db.Tabla(tabla).Add(f);
            }
        }

        private static string Colonia(JsonObject req)
        {
            int id = req.Int("Id_Colonia");
            switch (req.Cve())
            {
                case "L": return ConArchivos(DeUsuario(req, Db.Tabla("Colonia")));
                case "LP": return ConArchivos(Db.Tabla("Colonia").Where(f => f.Int("Id_Colonia") == id));
                case "I":
                    Fila nueva = Copiar(req, new Fila());
                    Db.Insertar("Colonia", "Id_Colonia", nueva);
                    Archivos("Colonia_Archivo", nueva, "Id_Colonia", req.Str("Archivos_IMG"));
                    return Api.DataSet(new[] { nueva.Con("Id_Colonia") });
                case "U":
                    Fila c = Db.Buscar("Colonia", "Id_Colonia", id) ?? throw new Exception("No existe la colonia " + id);
                    Copiar(req, c);
                    Archivos("Colonia_Archivo", c, "Id_Colonia", req.Str("Archivos_IMG"));
                    return Api.Ok();
                case "D":
                    if (Db.Tabla("Colonia").RemoveAll(f => f.Int("Id_Colonia") == id) == 0) throw new Exception("No existe la colonia " + id);
                    return Api.Ok();
                case "FF":
                    Archivos("Colonia_Foto", Db.Buscar("Colonia", "Id_Colonia", id) ?? throw new Exception("No existe la colonia " + id), "Id_Colonia", req.Str("Archivos_IMG"));
                    return Api.Ok();
                case "DIR": return Api.DataSet(Directorio(req.Colonia()));
            }
            return Api.Error("operacion desconocida " + req.Cve());
        }

        private static Fila Copiar(JsonObject req, Fila f)
        {
            f["Id_TipoColonia"] = req.Int("Id_TipoColonia");
            foreach (string c in new[] { "Nom_Colonia", "Desc_Colonia", "Ciudad_Colonia", "Estado_Colonia" }) f[c] = req.Str(c);
            f["Imp_Inicial"] = Reportes.Importe(req.Dec("Imp_Inicial"));
            f["CP_Colonia"] = req.Int("CP_Colonia");
            return f;
        }

        private static string ConArchivos(IEnumerable<Fila> colonias)
        {
            var filas = colonias.Select(c =>
            {
                Fila f = c.Con("Id_Colonia", "Id_TipoColonia", "Nom_Colonia", "Desc_Colonia", "Ciudad_Colonia", "Estado_Colonia", "Imp_Inicial", "CP_Colonia");
                f["Desc_TipoColonia"] = Db.Buscar("Tipo_Colonia", "Id_TipoColonia", c.Int("Id_TipoColonia"))?.Str("Desc_TipoColonia") ?? "";
                return f;
            }).ToList();
            var ids = filas.Select(f => f.Int("Id_Colonia")).ToHashSet();
            return Api.DataSet(filas, Db.Tabla("Colonia_Archivo").Where(a => ids.Contains(a.Int("Id_Colonia"))),
                Db.Tabla("Colonia_Foto").Where(a => ids.Contains(a.Int("Id_Colonia"))));
        }

        /// <summary>The authorised residents of the colony who publish their data (Bit_Datos), with their residence.</summary>
        private static IEnumerable<Fila> Directorio(int colonia)
        {
            int tipo = Db.Buscar("Colonia", "Id_Colonia", colonia)?.Int("Id_TipoColonia") ?? 0;
            return from p in Db.Tabla("Residente")
                   where p.Int("Id_Colonia") == colonia && p.Bool("Bit_Autorizado") && p.Int("Bit_Datos") == 1
                   let r = Db.Buscar("Residencia", "Id_Residencia", p.Int("Id_Residencia")) ?? new Fila()
                   select new Fila
                   {
                       ["Id_TipoColonia"] = tipo, ["Calle"] = r.Str("Calle"), ["No_Interno"] = r.Str("No_Interno"), ["No_Externo"] = r.Str("No_Externo"),
                       ["No_Piso"] = r.Str("No_Piso"), ["No_Dpto"] = r.Str("No_Dpto"),
                       ["Nombre"] = string.Join(" ", p.Str("Nombre"), p.Str("Ap_Paterno"), p.Str("Ap_Materno")).Trim(),
                       ["eMail"] = p.Str("eMail"), ["Telefono_Fijo"] = p.Str("Telefono_Fijo"), ["Telefono_Celular"] = p.Str("Telefono_Celular")
                   };
        }

        // The board: one member per position (Id_PuestoDirectivo) in the colony of the user.
        private static string Mesa_Directiva(JsonObject req)
        {
            int colonia = req.Colonia(), puesto = req.Int("Id_PuestoDirectivo");
            Fila Buscar() => Db.Tabla("Mesa_Directiva").FirstOrDefault(f => f.Int("Id_Colonia") == colonia && f.Int("Id_PuestoDirectivo") == puesto);
            Fila Copiar(Fila f)
            {
                foreach (string c in new[] { "Nombre_Completo", "Telefono_Fijo", "Telefono_Celular", "eMail" }) f[c] = req.Str(c);
                Archivos("Mesa_Directiva_Archivo", f, "Id_Colonia,Id_PuestoDirectivo", req.Str("Archivos_IMG"));
                return f;
            }
            string Lista(IEnumerable<Fila> filas)
            {
                var l = filas.Select(f =>
                {
                    Fila m = f.Con("Id_PuestoDirectivo", "Nombre_Completo", "Telefono_Fijo", "Telefono_Celular", "eMail");
                    m["Desc_PuestoDirectivo"] = Db.Buscar("Puesto_Directivo", "Id_PuestoDirectivo", f.Int("Id_PuestoDirectivo"))?.Str("Desc_PuestoDirectivo") ?? "";
                    return m;
                }).ToList();
                return Api.DataSet(l, Db.Tabla("Mesa_Directiva_Archivo").Where(a => a.Int("Id_Colonia") == colonia));
            }
            switch (req.Cve())
            {
                case "L": return Lista(Db.Tabla("Mesa_Directiva").Where(f => f.Int("Id_Colonia") == colonia));
                case "LP": return Lista(Db.Tabla("Mesa_Directiva").Where(f => f.Int("Id_Colonia") == colonia && f.Int("Id_PuestoDirectivo") == puesto));
                case "I":
                    if (puesto == 0 || Db.Buscar("Puesto_Directivo", "Id_PuestoDirectivo", puesto) == null) throw new Exception("No existe el puesto directivo");
                    if (Buscar() != null) throw new Exception("El puesto ya esta ocupado en la mesa directiva");
                    Db.Tabla("Mesa_Directiva").Add(Copiar(new Fila { ["Id_Colonia"] = colonia, ["Id_PuestoDirectivo"] = puesto }));
                    return Api.Ok();
                case "U":
                    Copiar(Buscar() ?? throw new Exception("No existe el puesto en la mesa directiva"));
                    return Api.Ok();
                case "D":
                    if (Db.Tabla("Mesa_Directiva").RemoveAll(f => f.Int("Id_Colonia") == colonia && f.Int("Id_PuestoDirectivo") == puesto) == 0)
                        throw new Exception("No existe el puesto en la mesa directiva");
                    return Api.Ok();
            }
            return Api.Error("operacion desconocida " + req.Cve());
        }
    }
}
