// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
namespace WebApiStub
{
    /// <summary>
    /// api/Ejecuta/EjecutarProcesos_pUP: the execution plan of the automatic charges (table "Plan_Ejecucion").
    /// EPE plans the next date of each automatic charge of the colony that has none pending (from Id_FEV_Cargo, then one
    /// Calendario step after the last planned, while within FSV_Cargo); GCC carries out the pending entries, one charge
    /// ("Cargos") to each residence of the colony; RPE lists the plan.
    /// </summary>
    public static class Ejecuta
    {
        public static void Registrar()
        {
            Api.Handlers["Ejecuta/EjecutarProcesos_pUP"] = req =>
            {
                int colonia = req.Colonia();
                List<Fila> plan = Db.Tabla("Plan_Ejecucion").Where(p => colonia == 0 || p.Int("Id_Colonia") == colonia).ToList();
                switch (req.Cve())
                {
                    case "EPE":
                        foreach (Fila auto in Db.Tabla("Cargo_Automatico").Where(a => (colonia == 0 || a.Int("Id_Colonia") == colonia) && (DateTime)a["FSV_Cargo"] >= DateTime.Today))
                        {
                            List<Fila> suyas = plan.Where(p => p.Int("Id_CargoAuto") == auto.Int("Id_CargoAuto")).ToList();
                            if (suyas.Any(p => !p.Bool("Bit_Ejecutado"))) continue;
                            int meses = Db.Buscar("Calendario", "Id_Calendario", auto.Int("Id_Calendario"))?.Int("Num_Meses") ?? 1;
                            DateTime fecha = suyas.Count == 0 ? (DateTime)auto["Id_FEV_Cargo"] : suyas.Max(p => (DateTime)p["Fecha_Hora_Ejecucion"]).AddMonths(meses);
                            if (fecha > (DateTime)auto["FSV_Cargo"]) continue;
                            string tipo = Cargos.Desc("Tipo_Cargo", "Id_TipoCargo", auto.Int("Id_TipoCargo"), "Desc_TipoCargo");
                            Db.Insertar("Plan_Ejecucion", "Id_Plan", new Fila
                            {
                                ["Id_CargoAuto"] = auto.Int("Id_CargoAuto"), ["Id_Colonia"] = auto.Int("Id_Colonia"), ["Id_TipoCargo"] = auto.Int("Id_TipoCargo"),
                                ["Id_FEV_Cargo"] = auto["Id_FEV_Cargo"], ["Fecha_Hora_Ejecucion"] = fecha, ["Imp_Cargo"] = auto.Dec("Imp_Cargo"),
                                ["Leyenda"] = tipo + " " + Cargos.Desc("Calendario", "Id_Calendario", auto.Int("Id_Calendario"), "Nom_Calendario") + " " + fecha.ToString("yyyy-MM"),
                                ["Bit_Ejecutado"] = false
                            });
                        }
                        return Api.Ok();
                    case "GCC":
                        foreach (Fila p in plan.Where(p => !p.Bool("Bit_Ejecutado")))
                        {
                            foreach (Fila r in Db.Tabla("Residencia").Where(r => r.Int("Id_Colonia") == p.Int("Id_Colonia")).ToList())
                                Db.Insertar("Cargos", "Id_Cnsc_Cargo", new Fila
                                {
                                    ["Id_Colonia"] = p.Int("Id_Colonia"), ["Id_Residencia"] = r.Int("Id_Residencia"), ["Fec_Movimiento"] = p["Fecha_Hora_Ejecucion"],
                                    ["Id_TipoCargo"] = p.Int("Id_TipoCargo"), ["Imp_Cargo"] = p.Dec("Imp_Cargo"), ["Bit_Pagado"] = false, ["Fec_PagoFinal"] = Cargos.SinPago,
                                    ["Bit_CajaChica"] = false, ["Referencia"] = p.Str("Leyenda"), ["Observaciones"] = "", ["Bit_Anulado"] = false,
                                    ["Id_CargoAuto"] = p.Int("Id_CargoAuto"), ["Id_Usuario"] = req.Int("Id_Usuario")
                                });
                            p["Bit_Ejecutado"] = true;
                        }
                        return Api.Ok();
                    case "RPE":
                        return Api.DataSet(plan.Select(p =>
                        {
                            Fila s = p.Con("Id_Plan", "Id_CargoAuto", "Id_TipoCargo", "Fecha_Hora_Ejecucion", "Id_FEV_Cargo", "Imp_Cargo", "Leyenda", "Bit_Ejecutado");
                            s["Nom_Colonia"] = Cargos.Desc("Colonia", "Id_Colonia", p.Int("Id_Colonia"), "Nom_Colonia");
                            s["Desc_TipoCargo"] = Cargos.Desc("Tipo_Cargo", "Id_TipoCargo", p.Int("Id_TipoCargo"), "Desc_TipoCargo");
                            return s;
                        }).ToList());
                }
                return Api.Error("operacion desconocida " + req.Cve());
            };
        }
    }
}
