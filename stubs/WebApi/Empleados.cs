// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>
    /// api/Empleado/Empleado_pUP: the colony's employees. L / LP (the employees, then their files, photos and
    /// badges by Id_Empleado), I / U / D, FF the photos, GF the badge, ES records the way in or out of the
    /// complex (one row per pass in "Empleado_ES") on the days the employee has.
    /// </summary>
    public static class Empleados
    {
        private static readonly string[] dias = { "Bit_Domingo", "Bit_Lunes", "Bit_Martes", "Bit_Miercoles", "Bit_Jueves", "Bit_Viernes", "Bit_Sabado" };

        public static void Registrar()
        {
            Api.Handlers["Empleado/Empleado_pUP"] = req =>
            {
                int id = req.Int("Id_Empleado");
                switch (req.Cve())
                {
                    case "L": return Lista(Db.Tabla("Empleado").Where(e => e.Int("Id_Colonia") == req.Colonia()));
                    case "LP": return Lista(Db.Tabla("Empleado").Where(e => e.Int("Id_Empleado") == id));
                    case "I":
                        id = Db.Insertar("Empleado", "Id_Empleado", Copiar(req, new Fila { ["Id_Colonia"] = req.Colonia(), ["Bit_Dentro"] = false }));
                        Imagenes.Guardar("Empleado_Archivo", "Id_Empleado", id, req.Str("Archivos_IMG"));
                        return Api.DataSet(new[] { new Fila { ["Id_Empleado"] = id } });
                    case "U":
                        Copiar(req, Buscar(id));
                        Imagenes.Guardar("Empleado_Archivo", "Id_Empleado", id, req.Str("Archivos_IMG"));
                        return Api.Ok();
                    case "D":
                        if (Db.Tabla("Empleado").RemoveAll(f => f.Int("Id_Empleado") == id) == 0) throw new Exception("No existe el empleado " + id);
                        foreach (string t in new[] { "Empleado_Archivo", "Empleado_Foto", "Empleado_Gafete" }) Imagenes.Guardar(t, "Id_Empleado", id, "");
                        return Api.Ok();
                    case "FF": Imagenes.Guardar("Empleado_Foto", "Id_Empleado", id, req.Str("Archivos_IMG")); return Api.Ok();
                    case "GF": Imagenes.Guardar("Empleado_Gafete", "Id_Empleado", id, req.Str("Archivos_IMG")); return Api.Ok();
                    case "ES":
                        Fila e = Buscar(id);
                        if (!e.Bool(dias[(int)DateTime.Now.DayOfWeek])) throw new Exception("El empleado no tiene acceso el día de hoy");
                        e["Bit_Dentro"] = !e.Bool("Bit_Dentro");
                        string paso = e.Bool("Bit_Dentro") ? "Entrada" : "Salida";
                        Db.Insertar("Empleado_ES", "Id_ES", new Fila { ["Id_Empleado"] = id, ["Tipo"] = paso, ["Fecha"] = DateTime.Now });
                        return Api.DataSet(new[] { new Fila { ["Mensaje"] = paso + " de " + e.Str("Nombre") + " " + e.Str("Ap_Paterno") + " registrada" } });
                }
                return Api.Error("operacion desconocida " + req.Cve());
            };
        }

        private static Fila Buscar(int id) => Db.Buscar("Empleado", "Id_Empleado", id) ?? throw new Exception("No existe el empleado " + id);

        private static Fila Copiar(JsonObject req, Fila e)
        {
            foreach (string c in new[] { "Nombre", "Ap_Paterno", "Ap_Materno", "eMail", "Telefono_Fijo", "Telefono_Celular", "Desc_INE" })
                e[c] = req.Str(c);
            foreach (string c in dias) e[c] = req.Bool(c);
            e["Id_Residencia"] = req.Int("Id_Residencia");
            return e;
        }

        private static string Lista(IEnumerable<Fila> empleados)
        {
            string[] nombres = { "Do", "Lu", "Ma", "Mi", "Ju", "Vi", "Sa" };
            var filas = empleados.Select(e =>
            {
                Fila f = e.Con("Id_Empleado", "Nombre", "Ap_Paterno", "Ap_Materno", "eMail", "Telefono_Fijo", "Telefono_Celular", "Desc_INE",
                    "Bit_Lunes", "Bit_Martes", "Bit_Miercoles", "Bit_Jueves", "Bit_Viernes", "Bit_Sabado", "Bit_Domingo");
                f["Desc_Residencia"] = Db.Buscar("Residencia", "Id_Residencia", e.Int("Id_Residencia"))?.Str("Desc_Residencia") ?? "";
                f["Dias"] = string.Join(",", Enumerable.Range(0, 7).Where(d => e.Bool(dias[d])).Select(d => nombres[d]));
                f["Texto_Empleado"] = "EMPLEADO|" + e.Int("Id_Empleado") + "|" + e.Str("Nombre") + " " + e.Str("Ap_Paterno");
                return f;
            }).ToList();
            var ids = filas.Select(f => f.Int("Id_Empleado")).ToHashSet();
            IEnumerable<Fila> De(string tabla) => Db.Tabla(tabla).Where(f => ids.Contains(f.Int("Id_Empleado")));
            return Api.DataSet(filas, De("Empleado_Archivo"), De("Empleado_Foto"), De("Empleado_Gafete"));
        }
    }
}
