// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>
    /// api/Abono/Abono_pUP: the payments (table "Abono", receipts in "Abono_Archivo") of the residences' charges.
    /// I captures one (Id_Abono_Stat 1), U changes it, D deletes it, AUT authorises it (2), RZO rejects it (3).
    /// A payment not rejected lowers the charge's balance (Imp_Saldo); the authorised ones, once they reach the
    /// charge, make it paid (Bit_Pagado, Fec_PagoFinal). Lists: LAPA captured to authorise, LCCS/LCCSD charges
    /// with balance, LCAR/LCARD payments of the charges, LCP/LCPD the charges of the resident's residence.
    /// Also the report codes PagPend, PagPendAut and PagAut of api/Reporte/Consultas_pUP.
    /// </summary>
    public static class Abonos
    {
        private static readonly string[] Estados = { "", "Capturado", "Autorizado", "Rechazado" };

        public static void Registrar()
        {
            Api.Handlers["Abono/Abono_pUP"] = req =>
            {
                List<Fila> cargos = Cargos_De(req);
                List<Fila> abonos = Db.Tabla("Abono").Where(a => cargos.Any(c => c.Int("Id_Cnsc_Cargo") == a.Int("Id_Cnsc_Cargo"))).ToList();
                Fila Cargo() => cargos.FirstOrDefault(c => c.Int("Id_Cnsc_Cargo") == req.Int("Id_Cnsc_Cargo")) ?? throw new Exception("No existe el cargo " + req.Int("Id_Cnsc_Cargo"));
                Fila Abono() => abonos.FirstOrDefault(a => a.Int("Id_Cnsc_Abono") == req.Int("Id_Cnsc_Abono")) ?? throw new Exception("No existe el abono " + req.Int("Id_Cnsc_Abono"));
                Fila CargoDe(Fila a) => cargos.First(c => c.Int("Id_Cnsc_Cargo") == a.Int("Id_Cnsc_Cargo"));
                switch (req.Cve())
                {
                    case "I":
                        Fila cargo = Cargo();
                        Fila nuevo = new Fila { ["Id_Cnsc_Cargo"] = cargo.Int("Id_Cnsc_Cargo"), ["Id_Colonia"] = cargo.Int("Id_Colonia"), ["Id_Residencia"] = cargo.Int("Id_Residencia"),
                            ["Fec_Abono"] = DateTime.Now, ["Id_Abono_Stat"] = 1, ["Id_Usuario"] = req.Int("Id_Usuario") };
                        Llenar(req, nuevo, cargo);
                        Archivos(Db.Insertar("Abono", "Id_Cnsc_Abono", nuevo), cargo.Int("Id_Cnsc_Cargo"), req.Str("Archivos_IMG"));
                        return Api.Ok();
                    case "U":
                        Fila abono = Abono();
                        Llenar(req, abono, CargoDe(abono));
                        Archivos(abono.Int("Id_Cnsc_Abono"), abono.Int("Id_Cnsc_Cargo"), req.Str("Archivos_IMG"));
                        Recalcular(CargoDe(abono));
                        return Api.Ok();
                    case "D":
                        Fila borrar = Abono();
                        Db.Tabla("Abono").Remove(borrar);
                        Recalcular(CargoDe(borrar));
                        return Api.Ok();
                    case "AUT":
                    case "RZO":
                        Fila capturado = Abono();
                        if (capturado.Int("Id_Abono_Stat") != 1) throw new Exception("El abono ya fue " + Estados[capturado.Int("Id_Abono_Stat")].ToLower());
                        capturado["Id_Abono_Stat"] = req.Cve() == "AUT" ? 2 : 3;
                        capturado["Fec_Autorizacion"] = DateTime.Now;
                        Recalcular(CargoDe(capturado));
                        return Api.Ok();
                    case "LAPA":
                        List<Fila> porAutorizar = abonos.Where(a => a.Int("Id_Abono_Stat") == 1).ToList();
                        return Api.DataSet(porAutorizar.Select(a => DeAbono(a, CargoDe(a))), ArchivosDe(porAutorizar));
                    case "LCCS": return Api.DataSet(cargos.Where(c => !c.Bool("Bit_Pagado")).Select(DeCargo).ToList());
                    case "LCCSD": return Api.DataSet(new[] { DeCargo(Cargo()) });
                    case "LCAR":
                        return Api.DataSet(abonos.Where(a => req.Int("Id_Cnsc_Cargo") == 0 || a.Int("Id_Cnsc_Cargo") == req.Int("Id_Cnsc_Cargo")).Select(a => DeAbono(a, CargoDe(a))).ToList());
                    case "LCARD": Fila uno = Abono(); return Api.DataSet(new[] { DeAbono(uno, CargoDe(uno)) }, ArchivosDe(new[] { uno }));
                    case "LCP": return Api.DataSet(cargos.Select(DeCargo).ToList(), ArchivosDe(abonos));
                    case "LCPD": Fila este = Cargo(); return Api.DataSet(new[] { DeCargo(este) }, ArchivosDe(abonos.Where(a => a.Int("Id_Cnsc_Cargo") == este.Int("Id_Cnsc_Cargo"))));
                }
                return Api.Error("operacion desconocida " + req.Cve());
            };

            // The report codes of the payments, beside the others of Reporte.Codigos.
            IEnumerable<Fila> Pagos(JsonObject req, int estado)
            {
                List<Fila> cargos = Cargos_De(req);
                return Db.Tabla("Abono").Where(a => a.Int("Id_Abono_Stat") == estado)
                    .Select(a => (a, c: cargos.FirstOrDefault(c => c.Int("Id_Cnsc_Cargo") == a.Int("Id_Cnsc_Cargo")))).Where(x => x.c != null)
                    .Select(x => DeAbono(x.a, x.c)).ToList();
            }
            Reporte.Codigos["PagPend"] = req => Api.DataSet(Cargos_De(req).Where(c => !c.Bool("Bit_Pagado")).Select(DeCargo).ToList());
            Reporte.Codigos["PagPendAut"] = req => Api.DataSet(Pagos(req, 1));
            Reporte.Codigos["PagAut"] = req => Api.DataSet(Pagos(req, 2));
        }

        /// <summary>The live charges to residences the user sees: those of the resident's residence, or of the administrator's colony.</summary>
        private static List<Fila> Cargos_De(JsonObject req)
        {
            Fila u = req.Usuario() ?? new Fila();
            bool residente = !u.Bool("Bit_Admin_Col") && !u.Bool("Bit_Admin_Gral");
            return Db.Tabla("Cargos").Where(c => c.Int("Id_Residencia") > 0 && !c.Bool("Bit_Anulado")
                && (residente ? c.Int("Id_Residencia") == u.Int("Id_Residencia") : u.Int("Id_Colonia") == 0 || c.Int("Id_Colonia") == u.Int("Id_Colonia"))).ToList();
        }

        private static void Llenar(JsonObject req, Fila a, Fila cargo)
        {
            if (Db.Buscar("Tipo_Pago", "Id_TipoPago", req.Int("Id_TipoPago")) == null) throw new Exception("No existe el tipo de pago");
            if (req.Int("Imp_Abono") <= 0) throw new Exception("El importe del abono debe ser mayor a cero");
            if (req.Int("Imp_Abono") > Saldo(cargo) + (a.Int("Id_Abono_Stat") == 3 ? 0 : a.Dec("Imp_Abono"))) throw new Exception("El abono es mayor al saldo del cargo");
            a["Id_TipoPago"] = req.Int("Id_TipoPago");
            a["Imp_Abono"] = (decimal)req.Int("Imp_Abono");
            a["Referencia"] = req.Str("Referencia");
            a["Observaciones"] = req.Str("Observaciones");
        }

        private static IEnumerable<Fila> De(Fila cargo) => Db.Tabla("Abono").Where(a => a.Int("Id_Cnsc_Cargo") == cargo.Int("Id_Cnsc_Cargo"));

        /// <summary>The charge less its payments not rejected.</summary>
        public static decimal Saldo(Fila cargo) => cargo.Dec("Imp_Cargo") - De(cargo).Where(a => a.Int("Id_Abono_Stat") != 3).Sum(a => a.Dec("Imp_Abono"));

        /// <summary>Paid once its authorised payments reach the charge.</summary>
        public static void Recalcular(Fila cargo)
        {
            bool pagado = De(cargo).Where(a => a.Int("Id_Abono_Stat") == 2).Sum(a => a.Dec("Imp_Abono")) >= cargo.Dec("Imp_Cargo");
            if (pagado && !cargo.Bool("Bit_Pagado")) cargo["Fec_PagoFinal"] = DateTime.Now;
            if (!pagado) cargo["Fec_PagoFinal"] = Cargos.SinPago;
            cargo["Bit_Pagado"] = pagado;
        }

        /// <summary>A charge with its balance and its last payment, as the lists of charges read it.</summary>
        private static Fila DeCargo(Fila c)
        {
            Fila s = Cargos.Salida(c);
            List<Fila> vivos = De(c).Where(a => a.Int("Id_Abono_Stat") != 3).ToList();
            Fila ultimo = De(c).LastOrDefault() ?? new Fila { ["Fec_Abono"] = c["Fec_Movimiento"] };
            s["Fecha"] = ((DateTime)c["Fec_Movimiento"]).ToString("yyyy-MM-dd");
            s["Fec_pago"] = c["Fec_PagoFinal"];
            s["Id_Cnsc_Abono"] = ultimo.Int("Id_Cnsc_Abono");
            s["Id_Abono_Stat"] = ultimo.Int("Id_Abono_Stat");
            s["Id_TipoPago"] = ultimo.Int("Id_TipoPago");
            s["Desc_TipoPago"] = Cargos.Desc("Tipo_Pago", "Id_TipoPago", ultimo.Int("Id_TipoPago"), "Desc_TipoPago");
            s["Fec_Abono"] = ultimo["Fec_Abono"];
            s["Imp_Abono"] = vivos.Sum(a => a.Dec("Imp_Abono"));
            s["Imp_Pago"] = vivos.Where(a => a.Int("Id_Abono_Stat") == 2).Sum(a => a.Dec("Imp_Abono"));
            s["Imp_Saldo"] = Saldo(c);
            s["Con_Abonos"] = vivos.Count > 0 ? "Si" : "No";
            s["Estatus"] = c.Bool("Bit_Pagado") ? "Pagado" : vivos.Any(a => a.Int("Id_Abono_Stat") == 1) ? "Por autorizar" : "Pendiente";
            return s;
        }

        /// <summary>A payment with its charge, as the lists of payments read it.</summary>
        private static Fila DeAbono(Fila a, Fila c)
        {
            Fila s = DeCargo(c);
            foreach (string col in new[] { "Id_Cnsc_Abono", "Id_Abono_Stat", "Id_TipoPago", "Imp_Abono", "Referencia", "Observaciones", "Fec_Abono" }) s[col] = a[col];
            s["Desc_TipoPago"] = s["Desc_TipoAbono"] = Cargos.Desc("Tipo_Pago", "Id_TipoPago", a.Int("Id_TipoPago"), "Desc_TipoPago");
            s["Desc_AbonoStat"] = s["Estatus"] = Estados[a.Int("Id_Abono_Stat")];
            return s;
        }

        private static IEnumerable<Fila> ArchivosDe(IEnumerable<Fila> abonos) =>
            Db.Tabla("Abono_Archivo").Where(f => abonos.Any(a => a.Int("Id_Cnsc_Abono") == f.Int("Id_Cnsc_Abono"))).ToList();

        private static void Archivos(int abono, int cargo, string lista)
        {
            Db.Tabla("Abono_Archivo").RemoveAll(f => f.Int("Id_Cnsc_Abono") == abono);
            foreach (string archivo in lista.Split('|', StringSplitOptions.RemoveEmptyEntries))
                Db.Tabla("Abono_Archivo").Add(new Fila { ["Id_Cnsc_Abono"] = abono, ["Id_Cnsc_Cargo"] = cargo, ["Ruta_Archivo"] = archivo });
        }
    }
}
