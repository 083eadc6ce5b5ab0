/*
 * Tests the expense ledger and the quiniela spreadsheet load, each with a new `Cliente` and no
 * login call. `Gasto` builds the form for 15 March 2026, account Caja, concept Luz, with a given
 * note and amount. `IdDe` finds a row's id by searching the list for its note. The tests cover
 * add, lookup, modify and delete, searching and sorting, `Add` with an existing id, a GET to
 * `Delete`, and the messages for a missing id. They also cover the month, day and account combos.
 * `Quiniela` writes a workbook in memory with ClosedXML; one test loads, lists and processes it,
 * and the other is rejected for a score that is not a number.
 */
using System.Text.Json;
using System.Text.RegularExpressions;
using ClosedXML.Excel;

namespace ZallaZa.Tests
{
    public class GastosTests
    {
        /// <summary>
        /// Extra pairs go after the base fields. For example, `("IdGasto", "7")` turns the same
        /// form into a change of row 7.
        /// </summary>
        private static (string, string)[] Gasto(string nota, string importe, params (string, string)[] mas) =>
            new[] { ("Año", "2026"), ("Mes", "3"), ("Día", "15"), ("Nom_Cuenta", "Caja"), ("Concepto", "Luz"), ("Importe", importe), ("Nota", nota) }.Concat(mas).ToArray();

        /// <summary>
        /// The id cell must be followed directly by `&lt;td&gt;Caja&lt;/td&gt;` with no whitespace
        /// between them. With no match, the group is empty and `int.Parse` throws a
        /// `FormatException`.
        /// </summary>
        private static int IdDe(Cliente c, string nota) =>
            int.Parse(Regex.Match(c.Html("Gastos/ListaGastos?valSearch=" + nota), @"<td>(\d+)</td><td>Caja</td>").Groups[1].Value);

        [Fact]
        public void Agrega_busca_modifica_y_elimina_un_gasto()
        {
            using var c = new Cliente();
            string nota = Cliente.Unico("recibo");
            JsonElement r = c.Post("Gastos/Add", Gasto(nota, "1234.50"));
            Assert.Equal("Se agrego el gasto correctamente", r.GetProperty("Message").GetString());
            int id = IdDe(c, nota);

            JsonElement g = c.GetJson("Gastos/BuscarPorId?IdGasto=" + id)[0];
            // The amount posted as the string "1234.50" reads back as the decimal 1234.50.
            Assert.Equal(1234.50m, g.GetProperty("Importe").GetDecimal());
            Assert.Equal(15, g.GetProperty("Día").GetInt32());

            r = c.Post("Gastos/Modify", Gasto(nota + "b", "99.90", ("IdGasto", id.ToString())));
            Assert.Equal("Se actualizo el gasto", r.GetProperty("Message").GetString());
            g = c.GetJson("Gastos/BuscarPorId?IdGasto=" + id)[0];
            Assert.Equal(99.90m, g.GetProperty("Importe").GetDecimal());
            Assert.Equal(nota + "b", g.GetProperty("Nota").GetString());

            Assert.Equal("Se elimino el gasto", c.Post("Gastos/Delete", ("IdGasto", id.ToString())).GetProperty("Message").GetString());
            // A deleted id gives an empty array from `BuscarPorId`, not an error.
            Assert.Equal(0, c.GetJson("Gastos/BuscarPorId?IdGasto=" + id).GetArrayLength());
        }

        [Fact]
        public void La_lista_busca_y_ordena_por_la_columna_pedida()
        {
            using var c = new Cliente();
            string nota = Cliente.Unico("orden");
            c.Post("Gastos/Add", Gasto(nota + "x", "300"));
            c.Post("Gastos/Add", Gasto(nota + "y", "20"));
            // `val=Importe` sorts by amount. The row with 20 (suffix y) comes before the row with
            // 300 (suffix x), so y's index is the smaller.
            string html = c.Html("Gastos/ListaGastos?valSearch=" + nota + "&val=Importe");
            Assert.True(html.IndexOf(nota + "y") < html.IndexOf(nota + "x"), html);
            // The suffix z matches neither row, so no cell starts with the note.
            Assert.DoesNotContain("<td>" + nota, c.Html("Gastos/ListaGastos?valSearch=" + nota + "z"));
            // With no `valSearch`, the list still includes the new row.
            Assert.Contains(nota + "x", c.Html("Gastos/ListaGastos"));
        }

        [Fact]
        public void Add_con_su_id_actualiza_y_lo_dice()
        {
            using var c = new Cliente();
            string nota = Cliente.Unico("otra");
            c.Post("Gastos/Add", Gasto(nota, "10"));
            int id = IdDe(c, nota);
            // `Add` with the `IdGasto` of an existing row updates that row: its amount goes from
            // 10 to 20 and no new row is needed.
            JsonElement r = c.Post("Gastos/Add", Gasto(nota, "20", ("IdGasto", id.ToString())));
            Assert.True(r.GetProperty("IsSuccess").GetBoolean(), r.ToString());
            Assert.Equal(20m, c.GetJson("Gastos/BuscarPorId?IdGasto=" + id)[0].GetProperty("Importe").GetDecimal());
        }

        [Fact]
        public void Un_enlace_GET_no_elimina_el_gasto()
        {
            using var c = new Cliente();
            string nota = Cliente.Unico("enlace");
            c.Post("Gastos/Add", Gasto(nota, "10"));
            int id = IdDe(c, nota);
            c.Get("Gastos/Delete?IdGasto=" + id);
            Assert.Equal(1, c.GetJson("Gastos/BuscarPorId?IdGasto=" + id).GetArrayLength());
        }

        [Fact]
        public void Sin_gasto_no_modifica_ni_elimina()
        {
            using var c = new Cliente();
            // `Modify` without `IdGasto` fails with "No existe el gasto a modificar".
            JsonElement r = c.Post("Gastos/Modify", Gasto("x", "1"));
            Assert.False(r.GetProperty("IsSuccess").GetBoolean());
            Assert.Equal("No existe el gasto a modificar", r.GetProperty("Message").GetString());
            Assert.Equal("No existe el gasto a eliminar", c.Post("Gastos/Delete", ("IdGasto", "0")).GetProperty("Message").GetString());
        }

        [Fact]
        public void Los_combos_dan_los_dias_del_mes_elegido()
        {
            using var c = new Cliente();
            Assert.Equal(12, c.GetJson("Gastos/Listar_Mes").GetArrayLength());
            // The day combo takes the month by its Spanish name: Abril gives 30 days.
            Assert.Equal(30, c.GetJson("Gastos/Listar_Dia?IdMes=Abril").GetArrayLength());
            Assert.Contains("Caja", c.GetJson("Gastos/Listar_Cuenta").EnumerateArray().Select(x => x.GetProperty("DescCombo").GetString()));
        }

        /// <summary>
        /// Builds an 11-column header row and two match rows for one participant. The home score of
        /// the second match is the `marcador` argument, and every data cell is written as text.
        /// </summary>
        private static byte[] Quiniela(string participante, string marcador)
        {
            using var libro = new XLWorkbook();
            IXLWorksheet hoja = libro.AddWorksheet("Quiniela");
            string[] columnas = { "NumeroJornada", "NombreParticipante", "Cnsc", "Dia", "Horario", "Local", "Marcador_Local", "Marcador_Visitante", "Visitante", "Estadio", "Cadena" };
            for (int i = 0; i < columnas.Length; i++) hoja.Cell(1, i + 1).Value = columnas[i];
            string[][] filas =
            {
                new[] { "J1", participante, "1", "Sábado", "19:00", "Pumas", "2", "1", "América", "CU", "TV Azteca" },
                new[] { "J1", participante, "2", "Domingo", "12:00", "Toluca", marcador, "3", "Chivas", "Nemesio Diez", "Televisa" },
            };
            for (int f = 0; f < filas.Length; f++)
                for (int i = 0; i < columnas.Length; i++) hoja.Cell(f + 2, i + 1).SetValue(filas[f][i]).DataType = XLDataType.Text;
            // The workbook is saved to a memory stream, and its bytes are returned for the upload.
            using var s = new MemoryStream();
            libro.SaveAs(s);
            return s.ToArray();
        }

        [Fact]
        public void Carga_una_quiniela_lista_sus_renglones_y_la_procesa()
        {
            using var c = new Cliente();
            string quien = Cliente.Unico("Paco");
            JsonElement r = c.Subir("Gastos/FileUpload", quien + ".xlsx", Quiniela(quien, "0"));
            Assert.True(r.GetProperty("success").GetBoolean(), r.ToString());
            // `message` holds the saved file name, which identifies this load in the list.
            string archivo = r.GetProperty("message").GetString();

            // Matches the folio cell, then a cell ending in the file name, then J1, then the
            // participant.
            Match m = Regex.Match(c.Html("Gastos/ListaCargaQuinela"), @"<td>(\d+)</td><td>[^<]*" + Regex.Escape(archivo) + "</td><td>J1</td><td>" + quien);
            Assert.True(m.Success);
            string folio = m.Groups[1].Value;
            Assert.Contains(folio, c.GetJson("Gastos/Listar_FolioCarga").EnumerateArray().Select(x => x.GetProperty("IdCombo").GetString()));
            string renglones = c.Html("Gastos/ListaQuinela?Folio=" + folio);
            Assert.Contains("<td>Pumas</td>", renglones);
            // "0 - 3" is the second match's home and away score, with the home score from
            // `marcador`.
            Assert.Contains("0 - 3", renglones);

            Assert.Equal("Se proceso el folio", c.GetJson("Gastos/ProcesarCarga?FolioCarga=" + folio).GetProperty("Message").GetString());
            // After processing, the file no longer appears among the loads.
            Assert.DoesNotContain(archivo, c.Html("Gastos/ListaCargaQuinela"));
        }

        [Fact]
        public void Un_marcador_que_no_es_numero_o_un_folio_vacio_no_pasan()
        {
            using var c = new Cliente();
            // The score "dos" is rejected, and the message quotes the bad value.
            JsonElement r = c.Subir("Gastos/FileUpload", "mala.xlsx", Quiniela(Cliente.Unico("Mal"), "dos"));
            Assert.False(r.GetProperty("success").GetBoolean());
            Assert.Contains("dos", r.GetProperty("message").GetString());
            // `ProcesarCarga` is a GET, and folio 0 gets "No existe el folio de carga a procesar".
            r = c.GetJson("Gastos/ProcesarCarga?FolioCarga=0");
            Assert.Equal("No existe el folio de carga a procesar", r.GetProperty("Message").GetString());
        }
    }
}
