using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace ZallaZa.Tests
{
    /// <summary>The account statements, the income and expense reports and the colony administrator's dashboard, on charges and payments made in the test.</summary>
    public class ReportesTests
    {
        private static readonly DateTime Hoy = DateTime.Today;
        /// <summary>
        /// The Spanish name of the current month, indexed by Month - 1: month 4 gives Abril. DelMes
        /// passes this year and that name.
        /// </summary>
        private static readonly string Mes = new[] { "Enero", "Febrero", "Marzo", "Abril", "Mayo", "Junio", "Julio", "Agosto", "Septiembre", "Octubre", "Noviembre", "Diciembre" }[Hoy.Month - 1];
        private static readonly string DelMes = "?pAño=" + Hoy.Year + "&pMes=" + Mes;

        private static void Bien(JsonElement r) => Assert.True(r.GetProperty("IsSuccess").GetBoolean(), r.ToString());

        /// <summary>The cells of each row of a list's table (the header left out).</summary>
        private static List<string[]> Filas(string html) =>
            Regex.Matches(html, @"<tr><td>(.*?)</td></tr>", RegexOptions.Singleline).Select(m => Regex.Split(m.Groups[1].Value, "</td><td>")).ToList();

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Any, so "-1000" and "1,000.50" both
        /// read.
        /// </summary>
        private static decimal N(string s) => decimal.Parse(s, NumberStyles.Any, CultureInfo.InvariantCulture);

        /// <summary>
        /// This month, in the colony of admincol: a new residence with its resident, a charge of 1000 to it and one of 300 to the
        /// colony with a file, each of a new charge type, and a payment of 400 of the resident, captured (not yet authorised).
        /// </summary>
        private sealed class Mes_de_prueba : IDisposable
        {
            public readonly Cliente Admin = Cliente.Entrar("admincol", "admincol123");
            public Cliente Vecino;
            /// <summary>
            /// Each instance makes its own charge types and payment type, and the report rows are
            /// picked out by these values.
            /// </summary>
            public string Tipo = CargosTests.TipoCargo(), TipoColonia = CargosTests.TipoCargo(), Pago = Cliente.Unico("Deposito"), Factura;
            private int abono, residencia;

            public Mes_de_prueba()
            {
                string login = Cliente.Unico("vecino");
                using (var admin = Cliente.Entrar())
                    Bien(admin.Post("Tipo_Pago/Add", ("Desc_TipoPago", Pago), ("Abrev_TipoPago", "D")));
                string desc = CargosTests.Residencia(Admin);
                Bien(Admin.Post("Residente/Add", ("cbResidenciaadd", desc), ("Nombre", "Vecino"), ("eMail", login + "@zallaza.local"), ("Login_Usuario", login), ("Clave_Usuario", "clave123")));
                string fecha = Hoy.ToString("yyyy-MM-dd");
                Bien(Admin.Post("Cargos/Add", ("cbResidenciaadd", desc), ("cbTipo_Cargoadd", Tipo), ("Fec_Movimiento", fecha), ("Imp_Cargo", "1000")));
                // This upload names the saved file in "archivo", not in ArchivoGrabado as the
                // employee and label uploads do.
                Factura = Admin.Subir("Cargos/FileUpload", "factura.pdf", new byte[] { 1, 2, 3 }).GetProperty("archivo").GetString();
                Bien(Admin.Post("Cargos/Add_Colonia", ("cbTipo_Cargoadd", TipoColonia), ("Fec_Movimiento", fecha), ("Imp_Cargo", "300"), ("Archivos_IMG_add", "|" + Factura)));
                // The new residence must have exactly one charge: the 1000.
                int cargo = Assert.Single(CargosTests.Ids(Admin.Html("Cargos/Lista_Cargos"), desc));

                Vecino = Cliente.Entrar(login, "clave123");
                // The residence id is read through the resident's own view of the charge.
                residencia = Vecino.GetJson("Abono/Datos_Abono?ID=" + cargo)[0].GetProperty("Id_Residencia").GetInt32();
                Bien(Vecino.Post("Abono/Add", ("Id_Cnsc_Cargo", cargo.ToString()), ("Id_Residencia", residencia.ToString()), ("Imp_Abono", "400"),
                    ("cbTipo_Pagoadd", Pago), ("Referencia", "transferencia"), ("Archivos_IMG_add", "")));
                // The captured payment's id is the first cell of the row whose second cell is the
                // charge.
                abono = int.Parse(Regex.Match(Admin.Html("Abono/Listar_Abonos_Capturados"), $@"<tr><td>(\d+)</td><td>{cargo}</td>").Groups[1].Value);
            }

            /// <summary>
            /// Authorising is separate from the constructor so tests can read the reports before
            /// and after it.
            /// </summary>
            public void Autorizar() =>
                Bien(Admin.Post("Abono/Autorizar_Captura_Abono", ("ID", abono.ToString()), ("Id_Residencia", residencia.ToString()), ("Imp_Abono", "400")));

            public void Dispose() { Admin.Dispose(); Vecino?.Dispose(); }
        }

        /// <summary>Each row's final balance is its initial one plus its payment less its charge, and the next row starts from it.</summary>
        private static void Cuadra(List<string[]> filas, int inicial, int abono, int gasto)
        {
            for (int i = 0; i < filas.Count; i++)
            {
                // Worked example, the payment row of the residence: -1000 + 400 - 0 = -600.
                Assert.Equal(N(filas[i][inicial]) + N(filas[i][abono]) - N(filas[i][gasto]), N(filas[i][gasto + 1]));
                // Each row's opening balance equals the previous row's closing balance.
                if (i > 0) Assert.Equal(N(filas[i - 1][gasto + 1]), N(filas[i][inicial]));
            }
        }

        [Fact]
        public void Los_estados_de_cuenta_del_mes_suman_los_cargos_y_los_pagos_autorizados()
        {
            using var m = new Mes_de_prueba();
            m.Autorizar();

            // colony: No., date, charge, payment, petty cash, reference, initial, payment, expense, final
            List<string[]> colonia = Filas(m.Admin.Html("Consulta/Lista_EdoCta_Complejo" + DelMes));
            Cuadra(colonia, 6, 7, 8);
            // Cells 7 and 8 are the payment and the expense.
            Assert.Equal(new[] { "400", "0" }, Assert.Single(colonia, f => f[3] == m.Pago)[7..9]);
            Assert.Equal(new[] { "0", "300" }, Assert.Single(colonia, f => f[2] == m.TipoColonia)[7..9]);
            // A residence charge appears in the colony statement only alongside a payment
            // reference.
            Assert.DoesNotContain(colonia, f => f[2] == m.Tipo && f[3] == ""); // the residence's charge is not the colony's expense

            // residence: No., date, charge, payment, reference, initial, payment, charge, final
            List<string[]> residencia = Filas(m.Vecino.Html("Consulta/Lista_EdoCta_Residencia" + DelMes));
            // Two rows: the charge first, then the authorised payment.
            Assert.Equal(2, residencia.Count);
            Cuadra(residencia, 5, 6, 7);
            // The charge row opens at 0, takes 1000 of charge and closes at -1000.
            Assert.Equal(new[] { m.Tipo, "", "0", "0", "1000", "-1000" }, new[] { residencia[0][2], residencia[0][3], residencia[0][5], residencia[0][6], residencia[0][7], residencia[0][8] });
            Assert.Equal(new[] { m.Tipo, m.Pago, "400", "0", "-600" }, new[] { residencia[1][2], residencia[1][3], residencia[1][6], residencia[1][7], residencia[1][8] });
        }

        [Fact]
        public void Los_reportes_de_ingresos_y_gastos_muestran_los_pagos_y_los_cargos_a_la_colonia_del_mes()
        {
            using var m = new Mes_de_prueba();

            string[] ingreso = Assert.Single(Filas(m.Admin.Html("Consulta/Lista_Ingresos_Colonia" + DelMes)), f => f[6] == m.Pago);
            // Before authorisation, the payment already shows in income with status Capturado.
            Assert.Equal(new[] { m.Tipo, "Capturado", m.Pago, "400", "transferencia" }, new[] { ingreso[3], ingreso[5], ingreso[6], ingreso[7], ingreso[8] });
            m.Autorizar();
            Assert.Contains(Filas(m.Admin.Html("Consulta/Lista_Ingresos_Colonia" + DelMes)), f => f[6] == m.Pago && f[5] == "Autorizado");

            string[] gasto = Assert.Single(Filas(m.Admin.Html("Consulta/Lista_Gastos_Colonia" + DelMes)), f => f[2] == m.TipoColonia);
            // The colony charge shows 300 in cells 6 and 9, its file, and "Si".
            Assert.Equal(new[] { "300", "300", m.Factura, "Si" }, new[] { gasto[6], gasto[9], gasto[10], gasto[11] });
            Assert.DoesNotContain(Filas(m.Admin.Html("Consulta/Lista_Gastos_Colonia" + DelMes)), f => f[2] == m.Tipo);
        }

        [Fact]
        public void El_tablero_del_administrador_se_mueve_al_autorizar_un_pago()
        {
            using var m = new Mes_de_prueba();
            // the two tables of the home: progress of the payments, then expenses against income; the row of this month
            string[] Renglones(string html) => Regex.Matches(html, $@"<tr><td>{Hoy.Year}</td><td>{Hoy.Month}</td>.*?</tr>", RegexOptions.Singleline)
                .Select(x => x.Value).ToArray();
            decimal Celda(string renglon, int i) => N(Filas(renglon)[0][i]);
            string[] antes = Renglones(m.Admin.Html("Home_AdminCol"));
            m.Autorizar();
            string[] despues = Renglones(m.Admin.Html("Home_AdminCol"));

            Assert.Equal(2, despues.Length);
            // Authorising changes no charge.
            Assert.Equal(Celda(antes[0], 2), Celda(despues[0], 2)); // the same charges of the residences
            Assert.Equal(Celda(antes[0], 5) + 400, Celda(despues[0], 5)); // their authorised payments
            // Cell 6 is cell 5 * 100 / cell 3, rounded to 2 places: 400 over 1600 gives 25.00.
            Assert.Equal(Math.Round(Celda(despues[0], 5) * 100 / Celda(despues[0], 3), 2), Celda(despues[0], 6));
            Assert.Equal(Celda(antes[1], 3), Celda(despues[1], 3)); // the same expenses
            // Authorising adds one income to the count and 400 to its total.
            Assert.Equal(Celda(antes[1], 4) + 1, Celda(despues[1], 4)); // one more income
            Assert.Equal(Celda(antes[1], 5) + 400, Celda(despues[1], 5));
        }

        [Fact]
        public void Un_mes_que_no_es_mes_da_la_respuesta_del_controlador()
        {
            using var c = Cliente.Entrar("admincol", "admincol123");
            // An unknown month name gives an empty table. A missing month, or a year that is not a
            // number, gives IsSuccess false.
            Assert.Empty(Filas(c.Html("Consulta/Lista_EdoCta_Complejo?pAño=" + Hoy.Year + "&pMes=Brumario")));
            JsonElement sinMes = c.GetJson("Consulta/Lista_Gastos_Colonia?pAño=" + Hoy.Year);
            Assert.False(sinMes.GetProperty("IsSuccess").GetBoolean());
            Assert.False(c.GetJson("Consulta/Lista_Ingresos_Colonia?pAño=dos mil&pMes=" + Mes).GetProperty("IsSuccess").GetBoolean());
        }
    }
}
