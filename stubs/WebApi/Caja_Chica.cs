// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>
    /// api/Caja_Chica/Caja_Chica_pUP: the colony's petty cash (Imp_Maximo per Periodo) in force from Id_FEV to FSV;
    /// table "Caja_Chica", the combo list Periodo. Vigencias serves it and the automatic charges alike.
    /// </summary>
    public static class Caja_Chica
    {
        public static void Registrar()
        {
            foreach (var (desc, dias) in new[] { ("Semanal", 7), ("Quincenal", 15), ("Mensual", 30) })
                Db.Insertar("Periodo", "Id_Periodo", new Fila { ["Desc_Periodo"] = desc, ["Dias"] = dias });
            Combo.Listas["Periodo"] = req => Combo.De(Db.Tabla("Periodo"), "Id_Periodo", "Desc_Periodo");

            Vigencias("Caja_Chica/Caja_Chica_pUP", "Caja_Chica", "Id_CajaChica", "Id_FEV", "FSV", new[] { "Id_Periodo", "Imp_Maximo" }, null,
                req =>
                {
                    if (Db.Buscar("Periodo", "Id_Periodo", req.Int("Id_Periodo")) == null) throw new Exception("No existe el periodo");
                    if (req.Dec("Imp_Maximo") <= 0) throw new Exception("El importe maximo debe ser mayor a cero");
                },
                f => { Fila s = f.Con("Id_CajaChica", "Id_FEV", "FSV", "Id_Periodo"); s["Imp_Maximo"] = Reportes.Importe(f.Dec("Imp_Maximo")); s["Desc_Periodo"] = Cargos.Desc("Periodo", "Id_Periodo", f.Int("Id_Periodo"), "Desc_Periodo"); return s; });
        }

        /// <summary>What is left of the petty cash in force: its maximum less the petty-cash charges of the current period.</summary>
        public static decimal Saldo(int colonia)
        {
            DateTime hoy = DateTime.Today;
            Fila caja = Db.Tabla("Caja_Chica").FirstOrDefault(f => f.Int("Id_Colonia") == colonia && (DateTime)f["Id_FEV"] <= hoy && (DateTime)f["FSV"] >= hoy);
            if (caja == null) return 0;
            int dias = Db.Buscar("Periodo", "Id_Periodo", caja.Int("Id_Periodo"))?.Int("Dias") ?? 30;
            DateTime inicio = dias >= 30 ? new DateTime(hoy.Year, hoy.Month, 1) : dias == 15 ? new DateTime(hoy.Year, hoy.Month, hoy.Day <= 15 ? 1 : 16) : hoy.AddDays(-(((int)hoy.DayOfWeek + 6) % 7));
            return caja.Dec("Imp_Maximo") - Db.Tabla("Cargos").Where(c => c.Int("Id_Colonia") == colonia && c.Bool("Bit_CajaChica") && !c.Bool("Bit_Anulado")
                && (DateTime)c["Fec_Movimiento"] >= inicio && (DateTime)c["Fec_Movimiento"] < hoy.AddDays(1)).Sum(c => c.Dec("Imp_Cargo"));
        }

        /// <summary>
        /// The settings of a colony that hold from a date (desde) to a date (hasta): L lists, LP reads one, I adds one
        /// from the request's dates and ends the day before it those of its group in force on its start date, U changes
        /// its fields, D deletes it. Each row carries Bit_Actual and Bit_Futura (the colony has one in force / to come)
        /// and Bit_Editable (this one is still to come).
        /// </summary>
        public static void Vigencias(string ruta, string tabla, string llave, string desde, string hasta, string[] campos, string grupo,
            Action<JsonObject> validar, Func<Fila, Fila> salida)
        {
            Api.Handlers[ruta] = req =>
            {
                int colonia = req.Colonia();
                DateTime hoy = DateTime.Today;
                List<Fila> propias = Db.Tabla(tabla).Where(f => f.Int("Id_Colonia") == colonia).ToList();
                Fila Propia() => propias.FirstOrDefault(f => f.Int(llave) == req.Int(llave)) ?? throw new Exception("No existe el registro " + req.Int(llave));
                IEnumerable<Fila> Lista(IEnumerable<Fila> filas) => filas.Select(f =>
                {
                    Fila s = salida(f);
                    s["Bit_Actual"] = propias.Any(p => (DateTime)p[desde] <= hoy && (DateTime)p[hasta] >= hoy) ? 1 : 0;
                    s["Bit_Futura"] = propias.Any(p => (DateTime)p[desde] > hoy) ? 1 : 0;
                    s["Bit_Editable"] = (DateTime)f[desde] > hoy ? 1 : 0;
                    return s;
                }).ToList();
                switch (req.Cve())
                {
                    case "L": return Api.DataSet(Lista(propias.OrderBy(f => (DateTime)f[desde])));
                    case "LP": return Api.DataSet(Lista(new[] { Propia() }));
                    case "U":
                        validar(req);
                        Fila cambio = Propia();
                        foreach (string c in campos) cambio[c] = req.Dec(c);
                        return Api.Ok();
                    case "I":
                        validar(req);
                        DateTime inicio = Cargos.Fecha(req, desde).Date;
                        foreach (Fila anterior in propias.Where(p => (grupo == null || p.Int(grupo) == req.Int(grupo)) && (DateTime)p[desde] <= inicio && (DateTime)p[hasta] >= inicio))
                            anterior[hasta] = inicio.AddDays(-1);
                        Fila nueva = new Fila { ["Id_Colonia"] = colonia, [desde] = inicio, [hasta] = Cargos.Fecha(req, hasta).Date, ["Id_Usuario"] = req.Int("Id_Usuario") };
                        foreach (string c in campos) nueva[c] = req.Dec(c);
                        Db.Insertar(tabla, llave, nueva);
                        return Api.Ok();
                    case "D":
                        Db.Tabla(tabla).Remove(Propia());
                        return Api.Ok();
                }
                return Api.Error("operacion desconocida " + req.Cve());
            };
        }
    }
}
