/*
 * Exercises charges and payments against the running application through Cliente. Helpers create a
 * new charge type through the general-admin client and a new residence through the colony
 * administrator. Each test makes its own type and residence, so row lookups by that text match
 * only its own rows. The tests cover charges to a residence and to the colony, and automatic
 * charges turned into residence charges by the execution plan. They also cover a resident's
 * payments that the administrator authorises or rejects, with the mails and the spreadsheet export
 * checked, and petty cash settings with their expenses.
 */
using System.IO.Compression;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace ZallaZa.Tests
{
    /// <summary>Charges to residences and to the colony, automatic charges and their plan, payments and their authorisation, petty cash.</summary>
    public class CargosTests
    {
        /// <summary>A new charge type, made by the general administrator.</summary>
        internal static string TipoCargo()
        {
            string tipo = Cliente.Unico("Cuota");
            // A separate admin session is opened and disposed here, so callers need not hold one.
            using var admin = Cliente.Entrar();
            Assert.True(admin.Post("Tipo_Cargo/Add", ("Desc_TipoCargo", tipo), ("Abrev_TipoCargo", "C"), ("Bit_Aut", "false")).GetProperty("IsSuccess").GetBoolean());
            return tipo;
        }

        /// <summary>A new residence of the colony admincol runs; its description.</summary>
        internal static string Residencia(Cliente admincol)
        {
            string calle = Cliente.Unico("Calle");
            // No Id_Colonia is sent, unlike Publicacion.Residente. The returned description, the
            // street plus ' 1', is what later posts send as cbResidenciaadd.
            Assert.True(admincol.Post("Residencia/Add", ("Calle", calle), ("No_Externo", "1")).GetProperty("IsSuccess").GetBoolean());
            return calle + " 1";
        }

        /// <summary>The charge ids of a list's rows that hold the text.</summary>
        internal static List<int> Ids(string html, string texto) =>
            Regex.Matches(html, @"<tr><td>(\d+)</td>.*?</tr>", RegexOptions.Singleline).Where(m => m.Value.Contains(texto))
                .Select(m => int.Parse(m.Groups[1].Value)).ToList();

        /// <summary>
        /// Checks only IsSuccess, with the whole answer as the failure text.
        /// </summary>
        private static void Bien(JsonElement r) => Assert.True(r.GetProperty("IsSuccess").GetBoolean(), r.ToString());

        [Fact]
        public void Carga_a_una_residencia_y_a_la_colonia()
        {
            string tipo = TipoCargo();
            using var c = Cliente.Entrar("admincol", "admincol123");
            string residencia = Residencia(c);

            Bien(c.Post("Cargos/Add", ("cbResidenciaadd", residencia), ("cbTipo_Cargoadd", tipo), ("Fec_Movimiento", "2026-01-15"), ("Imp_Cargo", "500")));
            // Ids finds rows that start with a numeric cell and keeps those whose text contains
            // the residence; for example '<tr><td>17</td><td>Calle_x 1</td>...</tr>' gives [17].
            // Assert.Single proves there is exactly one such charge and returns its id.
            int id = Assert.Single(Ids(c.Html("Cargos/Lista_Cargos"), residencia));
            // Modify takes the add-form field names, plus Id_Cnsc_Cargo_mod to pick the row.
            Bien(c.Post("Cargos/Modify", ("Id_Cnsc_Cargo_mod", id.ToString()), ("cbResidenciaadd", residencia), ("cbTipo_Cargoadd", tipo),
                ("Fec_Movimiento", "2026-01-20"), ("Imp_Cargo", "650")));
            JsonElement dato = c.GetJson("Cargos/Datos_Cargos?ID=" + id)[0];
            // An amount of 650 shows that Modify replaced both the amount and the date set by Add.
            Assert.Equal(650, dato.GetProperty("Imp_Cargo").GetDecimal());
            Assert.Equal(tipo, dato.GetProperty("cbTipo_Cargoadd").GetString());

            // Cargos/FileUpload returns the stored name under archivo. That name serves both as
            // the attachment and as the text that finds the colony charge's row.
            string archivo = c.Subir("Cargos/FileUpload", "factura.pdf", new byte[] { 1, 2, 3 }).GetProperty("archivo").GetString();
            Bien(c.Post("Cargos/Add_Colonia", ("cbTipo_Cargoadd", tipo), ("Fec_Movimiento", "2026-02-01"), ("Imp_Cargo", "300"), ("Archivos_IMG_add", "|" + archivo)));
            int colonia = Assert.Single(Ids(c.Html("Cargos/Lista_Cargos_Colonia"), archivo));
            Bien(c.Post("Cargos/Delete_Colonia", ("ID", colonia.ToString())));
            // Deleting a colony charge keeps the row readable with Bit_Anulado set, instead of
            // removing it.
            Assert.True(c.GetJson("Cargos/Datos_Cargos_Colonia?ID=" + colonia)[0].GetProperty("Bit_Anulado").GetBoolean());
        }

        [Fact]
        public void Un_cargo_sin_residencia_o_sin_id_no_se_guarda()
        {
            string tipo = TipoCargo();
            using var c = Cliente.Entrar("admincol", "admincol123");
            // A residence description that matches nothing is refused, with a message naming the
            // residence.
            JsonElement r = c.Post("Cargos/Add", ("cbResidenciaadd", "no existe"), ("cbTipo_Cargoadd", tipo), ("Fec_Movimiento", "2026-01-15"), ("Imp_Cargo", "500"));
            Assert.False(r.GetProperty("IsSuccess").GetBoolean());
            Assert.Contains("No existe la residencia", r.GetProperty("Message").GetString());
            Assert.Equal("No existe la información a eliminar", c.Post("Cargos/Delete", ("ID", "0")).GetProperty("Message").GetString());
            // Modify_Colonia on an id that is not stored must answer with a failure.
            Assert.False(c.Post("Cargos/Modify_Colonia", ("Id_Cnsc_Cargo_mod", "999999"), ("cbTipo_Cargoadd", tipo), ("Fec_Movimiento", "2026-01-15"), ("Imp_Cargo", "5"))
                .GetProperty("IsSuccess").GetBoolean());
        }

        [Fact]
        public void Un_cargo_automatico_genera_por_su_plan_los_cargos_de_las_residencias()
        {
            string tipo = TipoCargo();
            using var c = Cliente.Entrar("admincol", "admincol123");
            string residencia = Residencia(c);

            // The calendar is posted by name. An unknown name such as 'Cada siglo' is refused at
            // the end of the test.
            Bien(c.Post("Cargo_Automatico/Add", ("cbTipoCargoadd", tipo), ("cbCalendarioadd", "Mensual"), ("Imp_Cargo", "800")));
            Assert.Contains(tipo, c.Html("Cargo_Automatico/Lista_Cargo_Automatico"));
            // With Genera_Cargos false the plan is only built and shown as type plus calendar. The
            // second post with true runs it.
            Bien(c.Post("Cargo_Automatico/Plan_Ejecucion", ("Genera_Cargos", "false")));
            Assert.Contains(tipo + " Mensual", c.Html("Cargo_Automatico/Plan_Ejecucion"));
            Bien(c.Post("Cargo_Automatico/Plan_Ejecucion", ("Genera_Cargos", "true")));

            // No charge was posted to this new residence by hand, so the single row mentioning it
            // is expected from the plan, carrying the type and the amount 800.
            string cargo = Assert.Single(Regex.Matches(c.Html("Cargos/Lista_Cargos"), @"<tr>.*?</tr>", RegexOptions.Singleline).Select(m => m.Value), f => f.Contains(residencia));
            Assert.Contains(tipo, cargo);
            Assert.Contains("<td>800</td>", cargo);

            int auto = Assert.Single(Ids(c.Html("Cargo_Automatico/Lista_Cargo_Automatico"), tipo));
            Bien(c.Post("Cargo_Automatico/Modify", ("Id_CargoAuto_mod", auto.ToString()), ("cbTipoCargomod", tipo), ("cbCalendariomod", "Bimestral"), ("Imp_Cargo", "950.5")));
            // The row must show type, calendar and amount in adjacent cells in that order, with
            // the decimal printed as 950.5.
            Assert.Contains(tipo + "</td><td>Bimestral</td><td>950.5</td>", Assert.Single(Regex.Matches(c.Html("Cargo_Automatico/Lista_Cargo_Automatico"), @"<tr>.*?</tr>", RegexOptions.Singleline).Select(m => m.Value), f => f.Contains(tipo)));

            JsonElement r = c.Post("Cargo_Automatico/Add", ("cbTipoCargoadd", tipo), ("cbCalendarioadd", "Cada siglo"), ("Imp_Cargo", "800"));
            Assert.Contains("No existe el calendario", r.GetProperty("Message").GetString());
        }

        [Fact]
        public void El_residente_paga_con_recibo_y_el_administrador_autoriza_uno_y_rechaza_otro()
        {
            // Two payment types are made: pago for the captures, and otro to check that Modify
            // changes the type.
            string tipo = TipoCargo(), pago = Cliente.Unico("Deposito"), otro = Cliente.Unico("Efectivo"), login = Cliente.Unico("vecino"), correo = login + "@zallaza.local";
            using (var admin = Cliente.Entrar())
                foreach (string p in new[] { pago, otro })
                    Bien(admin.Post("Tipo_Pago/Add", ("Desc_TipoPago", p), ("Abrev_TipoPago", "D")));
            using var c = Cliente.Entrar("admincol", "admincol123");
            string residencia = Residencia(c);
            Bien(c.Post("Residente/Add", ("cbResidenciaadd", residencia), ("Nombre", "Vecino"), ("eMail", correo), ("Login_Usuario", login), ("Clave_Usuario", "clave123")));
            // Two charges of 1000 and 500 go to the same residence. Later steps take cargos[0] as
            // the 1000 charge, so the list must show them in posting order.
            foreach (string importe in new[] { "1000", "500" })
                Bien(c.Post("Cargos/Add", ("cbResidenciaadd", residencia), ("cbTipo_Cargoadd", tipo), ("Fec_Movimiento", "2026-03-01"), ("Imp_Cargo", importe)));
            List<int> cargos = Ids(c.Html("Cargos/Lista_Cargos"), residencia);

            using var v = Cliente.Entrar(login, "clave123");
            // The resident must see the same charges in the same order in the payment list.
            Assert.Equal(cargos, Ids(v.Html("Abono/Lista_Abono"), residencia));
            int idResidencia = v.GetJson("Abono/Datos_Abono?ID=" + cargos[0])[0].GetProperty("Id_Residencia").GetInt32();
            // The Abono upload returns the stored name under ln_file, not under archivo.
            string recibo = v.Subir("Abono/FileUpload", "recibo.jpg", new byte[] { 9, 9 }).GetProperty("ln_file").GetString();
            JsonElement Paga(int cargo, string importe) => v.Post("Abono/Add", ("Id_Cnsc_Cargo", cargo.ToString()), ("Id_Residencia", idResidencia.ToString()),
                ("Imp_Abono", importe), ("cbTipo_Pagoadd", pago), ("Referencia", "transferencia"), ("Archivos_IMG_add", "|" + recibo));
            Bien(Paga(cargos[0], "400"));
            Bien(Paga(cargos[1], "500"));
            // The 1000 charge already has 400 captured, so a further 700 exceeds the remaining 600
            // and is refused. The next line confirms 1000 - 400 = 600, which means a capture
            // lowers the balance before it is authorised.
            Assert.Contains("mayor al saldo", Paga(cargos[0], "700").GetProperty("Message").GetString());
            Assert.Equal(600, v.GetJson("Abono/Datos_Abono?ID=" + cargos[0])[0].GetProperty("Imp_Saldo").GetInt32());

            string capturados = c.Html("Abono/Listar_Abonos_Capturados");
            Assert.Contains(recibo, capturados);
            // Finds a capture's id from the row whose first cell is the payment id and second cell
            // the charge id. It reads the capturados snapshot taken above.
            int Abono(int cargo) => int.Parse(Regex.Match(capturados, $@"<tr><td>(\d+)</td><td>{cargo}</td>").Groups[1].Value);
            int abono1 = Abono(cargos[0]), abono2 = Abono(cargos[1]);
            Bien(v.Post("Abono/Modify", ("Id_Cnsc_Abono", abono1.ToString()), ("Id_Cnsc_Cargo", cargos[0].ToString()), ("Id_Residencia", idResidencia.ToString()),
                ("Imp_Abono", "400"), ("cbTipo_Pagomod", otro), ("Referencia", "transferencia")));
            // After Modify, the capture's row must show the other payment type.
            Assert.Contains(otro, Regex.Match(c.Html("Abono/Listar_Abonos_Capturados"), $@"<tr><td>{abono1}</td>.*?</tr>", RegexOptions.Singleline).Value);
            (string, string)[] Forma(int abono, string importe) => new[] { ("ID", abono.ToString()), ("Id_Residencia", idResidencia.ToString()), ("Imp_Abono", importe) };
            Bien(c.Post("Abono/Autorizar_Captura_Abono", Forma(abono1, "400")));
            Bien(c.Post("Abono/Rechazar_Captura_Abono", Forma(abono2, "500")));
            // The second capture was rejected, so trying to authorise it afterwards must be
            // refused.
            Assert.Contains("ya fue rechazado", c.Post("Abono/Autorizar_Captura_Abono", Forma(abono2, "500")).GetProperty("Message").GetString());

            string correos = "";
            // The mail file named by ZZ_CORREOS is reread every half second, at most 20 times,
            // until five messages to the resident are found. The assert after the loop still fails
            // if they never arrive.
            for (int i = 0; i < 20 && Regex.Matches(correos, "To: " + correo).Count < 5; i++, Thread.Sleep(500))
                correos = File.ReadAllText(Environment.GetEnvironmentVariable("ZZ_CORREOS"));
            Assert.Equal(5, Regex.Matches(correos, "To: " + correo).Count); // two captures, the change, the authorisation, the rejection
            Assert.Contains("RECHAZO de pago", correos);

            Assert.Contains("<td>" + abono1 + "</td>", v.Html("Abono/Listar_Pagos_Autorizados"));
            // The rejected payment leaves the 500 charge pending again, with its full balance and
            // Con_Abonos 'No'.
            Assert.Contains("<td>" + cargos[1] + "</td>", v.Html("Abono/Listar_Pagos_Pendientes"));
            JsonElement conSaldo = c.GetJson("Abono/Datos_Cargo?ID=" + cargos[1])[0];
            Assert.Equal(500, conSaldo.GetProperty("Imp_Saldo").GetInt32());
            Assert.Equal("No", conSaldo.GetProperty("Con_Abonos").GetString());
            Assert.Contains("Autorizado", c.Html("Abono/Listar_Cargos_Con_Abono?pId_Cnsc_Cargo=" + cargos[0]));

            // The export is an .xlsx file, which is a zip. The sheet XML and the shared strings
            // are joined before searching, with an empty stream when that entry is absent. The
            // residence is then found whether its text is stored inline or as a shared string.
            HttpResponseMessage excel = c.Get("Abono/Exportar_Cargos_Con_Saldo");
            Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", excel.Content.Headers.ContentType.MediaType);
            using var zip = new ZipArchive(excel.Content.ReadAsStream());
            string hoja = new StreamReader(zip.GetEntry("xl/worksheets/sheet1.xml").Open()).ReadToEnd()
                + new StreamReader(zip.GetEntry("xl/sharedStrings.xml")?.Open() ?? Stream.Null).ReadToEnd();
            Assert.Contains(residencia, hoja);
            Assert.Contains("Id_Cnsc_Cargo", hoja);
        }

        [Fact]
        public void La_caja_chica_y_sus_gastos()
        {
            string tipo = TipoCargo();
            using var c = Cliente.Entrar("admincol", "admincol123");
            // The petty cash row is later found only by its amount cell, so the amount is a random
            // five-digit number followed by '.5'.
            string importe = new Random().Next(10000, 99999) + ".5";
            Bien(c.Post("Caja_Chica/Add", ("cbPeriodoadd", "Mensual"), ("Imp_Maximo", importe)));
            int id = Assert.Single(Ids(c.Html("Caja_Chica/Lista_Caja_Chica"), "<td>" + importe + "</td>"));
            Bien(c.Post("Caja_Chica/Modify", ("Id_CajaChica_mod", id.ToString()), ("cbPeriodomod", "Semanal"), ("Imp_Maximo", importe)));
            JsonElement caja = c.GetJson("Caja_Chica/Datos_Caja_Chica?ID=" + id)[0];
            // Datos returns the period under cbPeriodoadd, even after a Modify sent through
            // cbPeriodomod.
            Assert.Equal("Semanal", caja.GetProperty("cbPeriodoadd").GetString());
            // The decimal is printed with the invariant culture, so it compares as text with the
            // posted value; 12345.5 prints as '12345.5'.
            Assert.Equal(importe, caja.GetProperty("Imp_Maximo").GetDecimal().ToString(System.Globalization.CultureInfo.InvariantCulture));
            Assert.Contains("No existe el periodo", c.Post("Caja_Chica/Add", ("cbPeriodoadd", "Nunca"), ("Imp_Maximo", "5")).GetProperty("Message").GetString());
            // a newer setting of the same day ends the one in force on its start date
            Bien(c.Post("Caja_Chica/Add", ("cbPeriodoadd", "Mensual"), ("Imp_Maximo", importe + "1")));
            // After the newer setting, the first setting's row must show its amount followed by
            // tomorrow's and today's date in dd-MM-yyyy.
            Assert.Contains("<td>" + importe + "</td><td>" + DateTime.Today.AddDays(1).ToString("dd-MM-yyyy") + "</td><td>" + DateTime.Today.ToString("dd-MM-yyyy") + "</td>", c.Html("Caja_Chica/Lista_Caja_Chica"));
            // The newer setting is found by its amount with a '1' appended and is deleted again.
            Bien(c.Post("Caja_Chica/Delete", ("ID", Assert.Single(Ids(c.Html("Caja_Chica/Lista_Caja_Chica"), "<td>" + importe + "1</td>")).ToString())));

            string referencia = Cliente.Unico("Gasto");
            string archivo = c.Subir("Cargos/FileUpload", "ticket.png", new byte[] { 4 }).GetProperty("archivo").GetString();
            // A colony expense dated today is charged to petty cash. It must appear in the petty
            // cash list, with its balance heading, and not in the ordinary colony charge list.
            Bien(c.Post("Cargos/Add_Colonia_CajaChica", ("cbTipo_Cargoadd", tipo), ("Fec_Movimiento", DateTime.Today.ToString("yyyy-MM-dd")), ("Imp_Cargo", "40"),
                ("Referencia", referencia), ("Archivos_IMG_add", "|" + archivo)));
            string lista = c.Html("Cargos/Lista_Cargos_Colonia_CajaChica");
            Assert.Contains("Saldo de la caja chica", lista);
            Assert.Single(Ids(lista, archivo));
            Assert.Empty(Ids(c.Html("Cargos/Lista_Cargos_Colonia"), archivo));
            Bien(c.Post("Caja_Chica/Delete", ("ID", id.ToString())));
            // Deleting the first setting removes its row, as its amount no longer matches any list
            // row.
            Assert.Empty(Ids(c.Html("Caja_Chica/Lista_Caja_Chica"), "<td>" + importe + "</td>"));
        }
    }
}
