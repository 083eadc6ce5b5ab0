// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Globalization;
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>
    /// api/Cargos/Cargos_pUP: charges to a residence (LR, LRD, IR, UR, DR) and to the colony or its petty
    /// cash (LC, LCD, IC, UC, DC; Bit_CajaChica tells which). Table "Cargos", files in "Cargos_Archivo".
    /// D annuls the charge (Bit_Anulado). The combo lists Año and Mes.
    /// </summary>
    public static class Cargos
    {
        public static readonly DateTime SinPago = new DateTime(1900, 1, 1);

        public static void Registrar()
        {
            Api.Handlers["Cargos/Cargos_pUP"] = req =>
            {
                string cve = req.Cve();
                bool residencia = cve.Length > 1 && cve[1] == 'R';
                int colonia = req.Colonia();
                bool cajaChica = req.Bool("Bit_CajaChica");
                IEnumerable<Fila> propios = Db.Tabla("Cargos").Where(f => (colonia == 0 || f.Int("Id_Colonia") == colonia)
                    && (residencia ? f.Int("Id_Residencia") > 0 : f.Int("Id_Residencia") == 0 && f.Bool("Bit_CajaChica") == cajaChica));
                Fila Propio() => propios.FirstOrDefault(f => f.Int("Id_Cnsc_Cargo") == req.Int("Id_Cnsc_Cargo")) ?? throw new Exception("No existe el cargo " + req.Int("Id_Cnsc_Cargo"));
                switch (cve)
                {
                    case "LR": return Api.DataSet(propios.Select(Salida));
                    case "LRD": return Api.DataSet(new[] { Salida(Propio()) });
                    case "LC":
                        return Api.DataSet(propios.Select(Salida), Archivos(propios), new[] { new Fila { ["Saldo_CajaChica"] = Caja_Chica.Saldo(colonia) } });
                    case "LCD": Fila uno = Propio(); return Api.DataSet(new[] { Salida(uno) }, Archivos(new[] { uno }));
                    case "IR":
                    case "IC":
                        Fila nueva = Llenar(req, new Fila { ["Id_Colonia"] = colonia, ["Bit_Pagado"] = false, ["Fec_PagoFinal"] = SinPago, ["Bit_Anulado"] = false, ["Id_CargoAuto"] = 0 }, residencia);
                        if (!residencia) { nueva["Bit_Pagado"] = true; nueva["Fec_PagoFinal"] = nueva["Fec_Movimiento"]; }
                        Imagenes.Guardar("Cargos_Archivo", "Id_Cnsc_Cargo", Db.Insertar("Cargos", "Id_Cnsc_Cargo", nueva), req.Str("Archivos_IMG"));
                        return Api.Ok();
                    case "UR":
                    case "UC":
                        Fila fila = Llenar(req, Propio(), residencia);
                        if (!residencia) { fila["Fec_PagoFinal"] = fila["Fec_Movimiento"]; Imagenes.Guardar("Cargos_Archivo", "Id_Cnsc_Cargo", fila.Int("Id_Cnsc_Cargo"), req.Str("Archivos_IMG")); }
                        else Abonos.Recalcular(fila);
                        return Api.Ok();
                    case "DR":
                    case "DC":
                        Propio()["Bit_Anulado"] = true;
                        return Api.Ok();
                }
                return Api.Error("operacion desconocida " + cve);
            };

            Combo.Listas["Año"] = req => Db.Tabla("Cargos").Where(f => req.Colonia() == 0 || f.Int("Id_Colonia") == req.Colonia())
                .Select(f => ((DateTime)f["Fec_Movimiento"]).Year).Append(DateTime.Today.Year).Distinct().OrderByDescending(a => a)
                .Select(a => new Fila { ["IdCombo"] = a, ["DescCombo"] = a });
            Combo.Listas["Mes"] = req => Enumerable.Range(1, 12)
                .Select(m => new Fila { ["IdCombo"] = m, ["DescCombo"] = CultureInfo.GetCultureInfo("es-MX").TextInfo.ToTitleCase(CultureInfo.GetCultureInfo("es-MX").DateTimeFormat.GetMonthName(m)) });
        }

        /// <summary>The request's date field (the app sends DateTime as JSON text).</summary>
        public static DateTime Fecha(JsonObject req, string campo) =>
            DateTime.TryParse(req.Str(campo), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : DateTime.Today;

        public static Fila Residencia(int id) => Db.Buscar("Residencia", "Id_Residencia", id);

        public static string Desc(string tabla, string llave, int id, string columna) => Db.Buscar(tabla, llave, id)?.Str(columna) ?? "";

        private static Fila Llenar(JsonObject req, Fila f, bool residencia)
        {
            Fila r = Residencia(req.Int("Id_Residencia"));
            if (residencia && (r == null || f.Int("Id_Colonia") != 0 && r.Int("Id_Colonia") != f.Int("Id_Colonia")))
                throw new Exception("No existe la residencia");
            if (Db.Buscar("Tipo_Cargo", "Id_TipoCargo", req.Int("Id_TipoCargo")) == null) throw new Exception("No existe el tipo de cargo");
            if (req.Dec("Imp_Cargo") <= 0) throw new Exception("El importe del cargo debe ser mayor a cero");
            f["Id_Residencia"] = residencia ? req.Int("Id_Residencia") : 0;
            f["Fec_Movimiento"] = Fecha(req, "Fec_Movimiento");
            f["Id_TipoCargo"] = req.Int("Id_TipoCargo");
            f["Imp_Cargo"] = req.Dec("Imp_Cargo");
            f["Bit_CajaChica"] = !residencia && req.Bool("Bit_CajaChica");
            f["Referencia"] = req.Str("Referencia");
            f["Observaciones"] = req.Str("Observaciones");
            f["Id_Usuario"] = req.Int("Id_Usuario");
            return f;
        }

        /// <summary>A charge as the lists read it: its columns, the names of its residence and type, its final payment date.</summary>
        public static Fila Salida(Fila c)
        {
            Fila s = c.Con("Id_Cnsc_Cargo", "Id_Colonia", "Id_Residencia", "Fec_Movimiento", "Id_TipoCargo", "Imp_Cargo", "Bit_Pagado",
                "Fec_PagoFinal", "Bit_CajaChica", "Referencia", "Observaciones", "Bit_Anulado");
            s["Desc_Residencia"] = Desc("Residencia", "Id_Residencia", c.Int("Id_Residencia"), "Desc_Residencia");
            s["Desc_TipoCargo"] = Desc("Tipo_Cargo", "Id_TipoCargo", c.Int("Id_TipoCargo"), "Desc_TipoCargo");
            return s;
        }

        private static IEnumerable<Fila> Archivos(IEnumerable<Fila> cargos) =>
            Db.Tabla("Cargos_Archivo").Where(a => cargos.Any(c => c.Int("Id_Cnsc_Cargo") == a.Int("Id_Cnsc_Cargo"))).ToList();
    }
}
