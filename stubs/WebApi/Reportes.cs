// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>
    /// The report codes of api/Reporte/Consultas_pUP that ConsultaDB sends for the month (Año, Mes) of the user's colony:
    /// LC the colony's statement (authorised payments in, charges to the colony and its petty cash out, from the colony's
    /// Imp_Inicial), LR the statement of the user's residence (its payments in, its charges out), R4 the payments (income),
    /// R3 the charges to the colony (expenses), APG the progress of the payments of the residences' charges and GI the
    /// expenses against the income, month by month from January to the month asked.
    /// </summary>
    public static class Reportes
    {
        public static void Registrar()
        {
            Reporte.Codigos["LC"] = req => Estado_Cuenta(req, Db.Buscar("Colonia", "Id_Colonia", req.Colonia())?.Dec("Imp_Inicial") ?? 0, Movimientos(req, 0));
            Reporte.Codigos["LR"] = req => Estado_Cuenta(req, 0, Movimientos(req, (req.Usuario() ?? new Fila()).Int("Id_Residencia")));
            Reporte.Codigos["R4"] = req => Api.DataSet(Pagos(req.Colonia()).Where(a => DelMes(req, a["Fec_Abono"])).Select(Ingreso).ToList());
            Reporte.Codigos["R3"] = req => Api.DataSet(Gastos(req.Colonia()).Where(c => DelMes(req, c["Fec_Movimiento"])).Select(Gasto).ToList());
            Reporte.Codigos["APG"] = req => Meses(req, (año, mes) =>
            {
                List<Fila> cargos = Db.Tabla("Cargos").Where(c => c.Int("Id_Colonia") == req.Colonia() && c.Int("Id_Residencia") > 0 && !c.Bool("Bit_Anulado")
                    && Es(c["Fec_Movimiento"], año, mes)).ToList();
                List<Fila> pagados = Autorizados(req.Colonia()).Where(a => cargos.Any(c => c.Int("Id_Cnsc_Cargo") == a.Int("Id_Cnsc_Cargo"))).ToList();
                return (cargos, pagados);
            });
            Reporte.Codigos["GI"] = req => Meses(req, (año, mes) =>
                (Gastos(req.Colonia()).Where(c => Es(c["Fec_Movimiento"], año, mes)).ToList(), Autorizados(req.Colonia()).Where(a => Es(a["Fec_Abono"], año, mes)).ToList()));
        }

        /// <summary>An amount with two decimals, written so (1000.00) that the app's DataSet reads the column as a fraction even when its first row is whole.</summary>
        public static decimal Importe(decimal d) => Math.Round(d, 2) + 0.00m;

        private static bool Es(object fecha, int año, int mes) => fecha is DateTime d && d.Year == año && d.Month == mes;

        private static bool DelMes(JsonObject req, object fecha) => Es(fecha, req.Int("Año"), req.Int("Mes"));

        private static IEnumerable<Fila> Pagos(int colonia) => Db.Tabla("Abono").Where(a => a.Int("Id_Colonia") == colonia);

        private static IEnumerable<Fila> Autorizados(int colonia) => Pagos(colonia).Where(a => a.Int("Id_Abono_Stat") == 2);

        /// <summary>The live charges to the colony itself (petty cash included).</summary>
        private static IEnumerable<Fila> Gastos(int colonia) =>
            Db.Tabla("Cargos").Where(c => c.Int("Id_Colonia") == colonia && c.Int("Id_Residencia") == 0 && !c.Bool("Bit_Anulado"));

        private static Fila Cargo(Fila a) => Db.Buscar("Cargos", "Id_Cnsc_Cargo", a.Int("Id_Cnsc_Cargo")) ?? new Fila();

        /// <summary>The movements of the colony (residencia 0) or of one residence, by date: (date, row, payment in, charge out).</summary>
        private static List<(DateTime fecha, Fila fila, decimal abono, decimal gasto)> Movimientos(JsonObject req, int residencia)
        {
            int colonia = req.Colonia();
            var entradas = Autorizados(colonia).Where(a => residencia == 0 || a.Int("Id_Residencia") == residencia).Select(a =>
            {
                Fila c = Cargo(a);
                return ((DateTime)a["Fec_Abono"], new Fila
                {
                    ["Id_Residencia"] = a.Int("Id_Residencia"), ["Id_TipoCargo"] = c.Int("Id_TipoCargo"),
                    ["Desc_TipoCargo"] = Cargos.Desc("Tipo_Cargo", "Id_TipoCargo", c.Int("Id_TipoCargo"), "Desc_TipoCargo"),
                    ["Id_TipoAbono"] = a.Int("Id_TipoPago"), ["Desc_TipoAbono"] = Cargos.Desc("Tipo_Pago", "Id_TipoPago", a.Int("Id_TipoPago"), "Desc_TipoPago"),
                    ["Bit_CargoCajaChica"] = false, ["Referencia"] = a.Str("Referencia")
                }, a.Dec("Imp_Abono"), 0m);
            });
            var salidas = (residencia == 0 ? Gastos(colonia)
                : Db.Tabla("Cargos").Where(c => c.Int("Id_Colonia") == colonia && c.Int("Id_Residencia") == residencia && !c.Bool("Bit_Anulado")))
                .Select(c => ((DateTime)c["Fec_Movimiento"], new Fila
                {
                    ["Id_Residencia"] = c.Int("Id_Residencia"), ["Id_TipoCargo"] = c.Int("Id_TipoCargo"),
                    ["Desc_TipoCargo"] = Cargos.Desc("Tipo_Cargo", "Id_TipoCargo", c.Int("Id_TipoCargo"), "Desc_TipoCargo"),
                    ["Id_TipoAbono"] = 0, ["Desc_TipoAbono"] = "", ["Bit_CargoCajaChica"] = c.Bool("Bit_CajaChica"), ["Referencia"] = c.Str("Referencia")
                }, 0m, c.Dec("Imp_Cargo")));
            return entradas.Concat(salidas).OrderBy(m => m.Item1).ToList();
        }

        /// <summary>The movements of the month asked, each with the balance before and after it (from the opening balance and every movement before).</summary>
        private static string Estado_Cuenta(JsonObject req, decimal saldo, List<(DateTime fecha, Fila fila, decimal abono, decimal gasto)> movimientos)
        {
            var filas = new List<Fila>();
            if (req.Int("Mes") < 1 || req.Int("Mes") > 12 || req.Int("Año") < 1) return Api.DataSet(filas);
            DateTime inicio = new DateTime(req.Int("Año"), req.Int("Mes"), 1);
            foreach (var m in movimientos.Where(m => m.fecha < inicio.AddMonths(1)))
            {
                if (m.fecha >= inicio)
                {
                    Fila f = m.fila;
                    f["Id_Cnsc_EdoCta"] = filas.Count + 1;
                    f["Fec_Movimiento"] = m.fecha;
                    f["Id_Colonia"] = req.Colonia();
                    f["Saldo_Inicial"] = Importe(saldo);
                    f["Abono"] = Importe(m.abono);
                    f["Gasto"] = Importe(m.gasto);
                    f["Saldo_Final"] = Importe(saldo + m.abono - m.gasto);
                    filas.Add(f);
                }
                saldo += m.abono - m.gasto;
            }
            return Api.DataSet(filas);
        }

        private static (bool pdf, bool xml, bool img, string ruta) Archivo(string ruta)
        {
            string ext = Path.GetExtension(ruta).ToLowerInvariant();
            return (ext == ".pdf", ext == ".xml", ext is ".jpg" or ".jpeg" or ".png" or ".gif" or ".bmp", ruta);
        }

        /// <summary>A payment as the income report reads it, with its first receipt.</summary>
        private static Fila Ingreso(Fila a)
        {
            Fila c = Cargo(a);
            List<Fila> recibos = Db.Tabla("Abono_Archivo");
            int i = recibos.FindIndex(f => f.Int("Id_Cnsc_Abono") == a.Int("Id_Cnsc_Abono"));
            var (pdf, xml, img, ruta) = Archivo(i < 0 ? "" : recibos[i].Str("Ruta_Archivo"));
            DateTime fecha = (DateTime)a["Fec_Abono"];
            string pago = Cargos.Desc("Tipo_Pago", "Id_TipoPago", a.Int("Id_TipoPago"), "Desc_TipoPago");
            return new Fila
            {
                ["Id_Cnsc_Abono"] = a.Int("Id_Cnsc_Abono"), ["Id_Cnsc_Cargo"] = a.Int("Id_Cnsc_Cargo"), ["Id_Residencia"] = a.Int("Id_Residencia"),
                ["Id_TipoCargo"] = c.Int("Id_TipoCargo"), ["Desc_Residencia"] = Cargos.Desc("Residencia", "Id_Residencia", a.Int("Id_Residencia"), "Desc_Residencia"),
                ["Desc_TipoCargo"] = Cargos.Desc("Tipo_Cargo", "Id_TipoCargo", c.Int("Id_TipoCargo"), "Desc_TipoCargo"),
                ["Año"] = fecha.Year, ["Mes"] = fecha.Month, ["Dia"] = fecha.Day,
                ["Id_AbonoStat"] = a.Int("Id_Abono_Stat"), ["Desc_AbonoStat"] = new[] { "", "Capturado", "Autorizado", "Rechazado" }[a.Int("Id_Abono_Stat")],
                ["Id_TipoPago"] = a.Int("Id_TipoPago"), ["Desc_TipoPago"] = pago, ["Id_TipoAbono"] = a.Int("Id_TipoPago"), ["Desc_TipoAbono"] = pago,
                ["Imp_Abono"] = Importe(a.Dec("Imp_Abono")), ["Fec_Abono"] = fecha, ["Referencia"] = a.Str("Referencia"), ["observaciones"] = a.Str("Observaciones"),
                ["Id_Archivo"] = i + 1, ["Nom_Archivo"] = Path.GetFileName(ruta), ["Ruta_Archivo"] = ruta, ["Id_Archivo_GD"] = 0,
                ["Bit_PDF"] = pdf, ["Bit_XML"] = xml, ["Bit_Imagen"] = img, ["Referencia_Archivo"] = a.Str("Referencia")
            };
        }

        /// <summary>A charge to the colony as the expense report reads it, with its first file; it carries no invoice.</summary>
        private static Fila Gasto(Fila c)
        {
            List<Fila> archivos = Db.Tabla("Cargos_Archivo");
            int i = archivos.FindIndex(f => f.Int("Id_Cnsc_Cargo") == c.Int("Id_Cnsc_Cargo"));
            var (pdf, xml, img, ruta) = Archivo(i < 0 ? "" : archivos[i].Str("Ruta_Archivo"));
            DateTime fecha = (DateTime)c["Fec_Movimiento"];
            return new Fila
            {
                ["Id_Cnsc_Cargo"] = c.Int("Id_Cnsc_Cargo"), ["Año"] = fecha.Year, ["Mes"] = fecha.Month, ["Dia"] = fecha.Day,
                ["Id_TipoCargo"] = c.Int("Id_TipoCargo"), ["Imp_Cargo"] = Importe(c.Dec("Imp_Cargo")), ["Id_Factura"] = 0, ["Id_Usuario"] = c.Int("Id_Usuario"),
                ["RFC_Proveedor"] = "", ["Desc_Proveedor"] = "", ["No_Factura"] = "", ["Clave_factura"] = "",
                ["Desc_Concepto"] = (Cargos.Desc("Tipo_Cargo", "Id_TipoCargo", c.Int("Id_TipoCargo"), "Desc_TipoCargo") + " " + c.Str("Referencia")).Trim(),
                ["SubTotal"] = Importe(c.Dec("Imp_Cargo")), ["IEPS"] = Importe(0), ["IVA"] = Importe(0), ["Total"] = Importe(c.Dec("Imp_Cargo")),
                ["Id_Archivo"] = i + 1, ["Nom_Archivo"] = Path.GetFileName(ruta), ["Ruta_Archivo"] = ruta, ["Id_Archivo_GD"] = 0,
                ["Bit_PDF"] = pdf, ["Bit_XML"] = xml, ["Bit_Imagen"] = img, ["Referencia_Archivo"] = c.Str("Referencia")
            };
        }

        /// <summary>
        /// One Dashboard row for each month from January to the month asked: the count and sum of the charges (or expenses)
        /// and of the payments (or income), and how much of the first the second reaches, in percent.
        /// </summary>
        private static string Meses(JsonObject req, Func<int, int, (List<Fila> cargos, List<Fila> abonos)> del_mes)
        {
            var filas = new List<Fila>();
            for (int mes = 1; mes <= Math.Min(req.Int("Mes"), 12); mes++)
            {
                var (cargos, abonos) = del_mes(req.Int("Año"), mes);
                decimal importeCargos = cargos.Sum(c => c.Dec("Imp_Cargo")), importeAbonos = abonos.Sum(a => a.Dec("Imp_Abono"));
                filas.Add(new Fila
                {
                    ["Año"] = req.Int("Año"), ["Mes"] = mes, ["Total_Cargos"] = cargos.Count, ["Importe_Cargos"] = Importe(importeCargos),
                    ["Total_Abonos"] = abonos.Count, ["Importe_Abonos"] = Importe(importeAbonos),
                    ["Porc_Avance"] = Importe(importeCargos == 0 ? 0 : importeAbonos * 100 / importeCargos)
                });
            }
            return Api.DataSet(filas);
        }
    }
}
