/*
 * Drives the appointment flow of the running application over HTTP, from the resident's capture to
 * the guard booth's check-in and the colony's visit log. A class fixture creates the shared data
 * once: two appointment types, a residence with its resident, and a booth user. A resident asks
 * Datos_Encabezado with ID=0 for the appointment in capture, adds visitors, saves the header and
 * finalises it. The booth reads the code "CITA|id", takes each visitor's Id_Cnsc_Cita from hidden
 * inputs, and posts arrivals and exits. Checks run on JSON answers and on single table rows cut
 * out of the HTML lists.
 */
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace ZallaZa.Tests
{
    /// <summary>
    /// Made once for the class through the application: an appointment type valid for 3 days (by the general
    /// administrator), a residence with its resident who logs in, and a guard booth user (by the colony's administrator).
    /// </summary>
    public class CitasDatos
    {
        /// <summary>
        /// Names are unique per run, so filtering the visit log by Tipo or Otro only matches
        /// appointments from this run; Otro is used only to show that a filter by another type
        /// leaves the appointment out.
        /// </summary>
        public readonly string Tipo = Cliente.Unico("Visita"), Otro = Cliente.Unico("Obra");
        public readonly string Residente = Cliente.Unico("res"), Caseta = Cliente.Unico("cas");

        /// <summary>
        /// IClassFixture runs this once for the whole class; the residence must exist before the
        /// resident, because the resident names it by its Desc_Residencia.
        /// </summary>
        public CitasDatos()
        {
            // The default log-in is the general administrator, who owns the appointment types; the
            // client is disposed before the colony administrator logs in.
            using (var admin = Cliente.Entrar())
            {
                // Cant_Dias_Vig 3 gives a window of the appointment day plus two more; the list
                // later shows it as today to today+2.
                CitasTests.Exito(admin.Post("Tipo_Cita/Add", ("Desc_TipoCita", Tipo), ("Abrev_TipoCita", "VIS"), ("Cant_Dias_Vig", "3")));
                CitasTests.Exito(admin.Post("Tipo_Cita/Add", ("Desc_TipoCita", Otro), ("Abrev_TipoCita", "OBR"), ("Cant_Dias_Vig", "1")));
            }
            using var col = Cliente.Entrar("admincol", "admincol123");
            string casa = Cliente.Unico("Casa");
            // The residence gets an explicit description, which the resident form below refers to.
            CitasTests.Exito(col.Post("Residencia/Add", ("Desc_Residencia", casa), ("Codigo_Residencia", "7"), ("Calle", "Roble"), ("No_Externo", "7")));
            // The surname is the resident's login, so the visit log can show the owner as "Rosa "
            // + Residente.
            CitasTests.Exito(col.Post("Residente/Add", ("cbResidenciaadd", casa), ("Nombre", "Rosa"), ("Ap_Paterno", Residente),
                ("eMail", Residente + "@zallaza.local"), ("Login_Usuario", Residente), ("Clave_Usuario", "clave123")));
            // The booth user gets the same password the tests log in with; radios_g1 is sent with
            // the value the form takes.
            CitasTests.Exito(col.Post("Usuario_Sistema/Add", ("Login_Usuario", Caseta), ("Clave_Usuario", "clave123"), ("radios_g1", "4"),
                ("Nombre", "Pepe"), ("Ap_Paterno", "Caseta"), ("eMail", Caseta + "@zallaza.local")));
        }
    }

    public class CitasTests : IClassFixture<CitasDatos>
    {
        private readonly CitasDatos d;
        /// <summary>
        /// Formatted yyyy-MM-dd, the form the date fields and the log query parameters take.
        /// </summary>
        private static readonly string Hoy = DateTime.Today.ToString("yyyy-MM-dd");

        public CitasTests(CitasDatos datos) => d = datos;

        /// <summary>
        /// Public and static so the fixture constructor can use it; the whole JSON is the failure
        /// message.
        /// </summary>
        public static void Exito(JsonElement r) => Assert.True(r.GetProperty("IsSuccess").GetBoolean(), r.ToString());

        /// <summary>
        /// Requires a refusal whose Message contains the given fragment, not equal to it.
        /// </summary>
        private static void Falla(JsonElement r, string mensaje)
        {
            Assert.False(r.GetProperty("IsSuccess").GetBoolean(), r.ToString());
            Assert.Contains(mensaje, r.GetProperty("Message").GetString());
        }

        /// <summary>
        /// Cuts from the &lt;tr&gt; whose first cell is exactly the id to the nearest &lt;/tr&gt;;
        /// Singleline lets the lazy match span lines, and &lt;/td&gt; right after the id keeps 12
        /// from matching 123. An empty string means there is no such row.
        /// </summary>
        private static string Fila(string html, int id) => Regex.Match(html, @"<tr>\s*<td>" + id + @"</td>.*?</tr>", RegexOptions.Singleline).Value;

        private Cliente Residente() => Cliente.Entrar(d.Residente, "clave123");

        /// <summary>The resident's capture: a new appointment with the visitors given, saved and finalised; its Finalizar answer.</summary>
        private JsonElement Capturar(Cliente r, string fecha, params string[] visitantes)
        {
            // Asking for ID=0 answers the header of the appointment in capture; its Id_Cita is
            // used by every later post.
            int id = r.GetJson("Cita/Datos_Encabezado?ID=0")[0].GetProperty("Id_Cita").GetInt32();
            // With no visitors the loop is skipped and Finalizar refuses with "La cita no tiene
            // visitantes".
            foreach (string v in visitantes)
                Exito(r.Post("Cita/Agregar_Visitante", ("Id_Cita", id.ToString()), ("Nom_Persona", v), ("Celular", "5551234"), ("eMail", v + "@correo.mx")));
            // Always uses the 3-day type and 18:30, which the later row checks expect.
            Exito(r.Post("Cita/Guardar_Captura", ("Id_Cita", id.ToString()), ("Desc_TipoCita", d.Tipo), ("Fec_Cita", fecha), ("Hora_Cita", "18:30"), ("Desc_Motivo", "Comida")));
            // Finalizar's answer is returned unchecked so callers can assert either a success (its
            // Id and Result) or a refusal.
            return r.Post("Cita/Finalizar", ("Id_Cita", id.ToString()));
        }

        [Fact]
        public void El_residente_registra_una_cita_con_dos_visitantes_quita_uno_la_finaliza_y_obtiene_su_QR()
        {
            using var r = Residente();
            // The closing quote makes the link end at Pantalla_Cita rather than merely begin with
            // it.
            Assert.Contains("/Cita/Pantalla_Cita\"", r.Html("Home_Residente"));
            Assert.Contains("/Cita/Guardar_Captura", r.Html("Cita/Pantalla_Cita"));

            int id = r.GetJson("Cita/Datos_Encabezado?ID=0")[0].GetProperty("Id_Cita").GetInt32();
            string ana = Cliente.Unico("Ana"), beto = Cliente.Unico("Beto");
            Exito(r.Post("Cita/Agregar_Visitante", ("Id_Cita", id.ToString()), ("Nom_Persona", ana), ("Celular", "5551111"), ("eMail", "ana@correo.mx")));
            Exito(r.Post("Cita/Agregar_Visitante", ("Id_Cita", id.ToString()), ("Nom_Persona", beto), ("Celular", "5552222"), ("eMail", "beto@correo.mx")));
            // Beto is seen in the list before removal, so his absence afterwards proves
            // Quitar_Visitante worked.
            Assert.Contains("<td>" + beto + "</td><td>5552222</td>", r.Html("Cita/Lista_Visitante?ID=" + id));
            Exito(r.Post("Cita/Quitar_Visitante", ("Id_Cita", id.ToString()), ("Nom_Persona", beto)));
            string visitantes = r.Html("Cita/Lista_Visitante?ID=" + id);
            Assert.Contains("<td>" + ana + "</td><td>5551111</td><td>ana@correo.mx</td>", visitantes);
            Assert.DoesNotContain(beto, visitantes);
            Assert.Contains("<p>Cita en captura: " + id, r.Html("Cita/Lista_Cita"));

            Exito(r.Post("Cita/Guardar_Captura", ("Id_Cita", id.ToString()), ("Desc_TipoCita", d.Tipo), ("Fec_Cita", Hoy), ("Hora_Cita", "18:30"), ("Desc_Motivo", "Comida")));
            JsonElement fin = r.Post("Cita/Finalizar", ("Id_Cita", id.ToString()));
            Exito(fin);
            // Result is the root-relative path of the code image.
            string imagen = fin.GetProperty("Result").GetString();

            // The leading slash is trimmed because a relative URI starting with "/" resolves
            // against the host root and would drop any path in BaseAddress.
            HttpResponseMessage png = r.Get(imagen.TrimStart('/'));
            Assert.Equal(HttpStatusCode.OK, png.StatusCode);
            Assert.Equal("image/png", png.Content.Headers.ContentType.MediaType);
            // The first four bytes of the PNG signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Content.ReadAsByteArrayAsync().Result.Take(4).ToArray());

            string lista = r.Html("Cita/Lista_Cita");
            string fila = Fila(lista, id);
            // The row must show the type, time, reason, remaining visitor, the code text
            // "CITA|id", the image path and the validity: a 3-day type gives today to today+2.
            foreach (string celda in new[] { d.Tipo, "18:30", "Comida", ana, "Si", "CITA|" + id, imagen,
                "Vigente del " + DateTime.Today.ToString("dd/MM/yyyy") + " al " + DateTime.Today.AddDays(2).ToString("dd/MM/yyyy") })
                Assert.Contains(celda, fila);
            Assert.DoesNotContain("Cita en captura", lista);
        }

        [Fact]
        public void La_caseta_lee_el_codigo_registra_arribo_y_salida_y_la_cita_los_muestra()
        {
            using var r = Residente();
            string ana = Cliente.Unico("Ana"), beto = Cliente.Unico("Beto");
            JsonElement fin = Capturar(r, Hoy, ana, beto);
            Exito(fin);
            // The Finalizar answer carries the appointment id in Id.
            int id = fin.GetProperty("Id").GetInt32();

            using var g = Cliente.Entrar(d.Caseta, "clave123");
            Assert.Contains("/LeerQR/PantallaLeerQR\"", g.Html("Home_Caseta"));
            Assert.Contains("/Vigilante/Datos_Arribo", g.Html("LeerQR/PantallaLeerQR"));
            // The code is percent-encoded because "|" cannot go raw in the query.
            string leido = g.Html("Vigilante/Datos_Arribo?codigo=" + Uri.EscapeDataString("CITA|" + id));
            // For one visitor, the first Id_Cnsc_Cita hidden value after that visitor's name cell;
            // an empty string when not found, hence the checks below.
            string Cnsc(string nombre) => Regex.Match(leido, "<td>" + nombre + @"</td>.*?name=""Id_Cnsc_Cita"" value=""(\d+)""", RegexOptions.Singleline).Groups[1].Value;
            string cAna = Cnsc(ana), cBeto = Cnsc(beto);
            Assert.NotEqual("", cAna);
            Assert.NotEqual("", cBeto);

            byte[] foto = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
            // The upload answers the stored name in ArchivoGrabado, which is what Arribo takes and
            // what the page later links under /Archivos/Imagenes/.
            string archivo = g.Subir("Vigilante/FileUpload", "ine.png", foto).GetProperty("ArchivoGrabado").GetString();
            // Ana arrives with a file, Beto arrives without one, and only Ana leaves, giving 2
            // arrivals and 1 exit.
            Exito(g.Post("Vigilante/Arribo", ("Id_Cita", id.ToString()), ("Id_Cnsc_Cita", cAna), ("Archivos", archivo)));
            Exito(g.Post("Vigilante/Arribo", ("Id_Cita", id.ToString()), ("Id_Cnsc_Cita", cBeto), ("Archivos", "")));
            Exito(g.Post("Vigilante/Salida", ("Id_Cita", id.ToString()), ("Id_Cnsc_Cita", cAna)));
            Assert.Contains("/Archivos/Imagenes/" + archivo, g.Html("Vigilante/Datos_Arribo?codigo=" + Uri.EscapeDataString("CITA|" + id)));

            // Ana came and left, Beto is still inside: the same for the resident and the booth.
            foreach (string html in new[] { r.Html("Cita/ArriboSalida_Cita?ID=" + id), g.Html("Vigilante/ArriboSalida_Cita?ID=" + id) })
            {
                // Columns are name, arrived, left.
                Assert.Contains("<td>" + ana + "</td><td>Si</td><td>Si</td>", html);
                Assert.Contains("<td>" + beto + "</td><td>Si</td><td>No</td>", html);
            }
            // The resident's list row shows the arrival flag followed by the count of 2.
            Assert.Matches(@"<td>Si</td>\s*<td>2</td>", Fila(r.Html("Cita/Lista_Cita"), id));

            // The visit log of the colony lists it for its dates and its type, not for another type.
            using var col = Cliente.Entrar("admincol", "admincol123");
            Assert.Contains("/Consulta/Lista_Bitacora_Visitantes", col.Html("Consulta/Pantalla_Bitacora_Visitantes"));
            // Today to today, filtered by this run's 3-day type.
            string bitacora = col.Html("Consulta/Lista_Bitacora_Visitantes?pFecIni=" + Hoy + "&pFecFin=" + Hoy + "&TipoCita=" + d.Tipo);
            string fila = Fila(bitacora, id);
            // The log shows the time with seconds and the owner as name plus surname, with counts
            // of 2 visitors, 2 arrivals and 1 exit.
            foreach (string celda in new[] { "18:30:00", "Rosa " + d.Residente, d.Tipo, "Comida", "Visitantes : 2", "Llegaron : 2", "Salieron : 1" })
                Assert.Contains(celda, fila);
            Assert.Contains("<td>" + id + "</td>", col.Html("Consulta/Lista_Bitacora_Visitantes?pFecIni=" + Hoy + "&pFecFin=" + Hoy + "&TipoCita=Todos"));
            Assert.DoesNotContain("<td>" + id + "</td>", col.Html("Consulta/Lista_Bitacora_Visitantes?pFecIni=" + Hoy + "&pFecFin=" + Hoy + "&TipoCita=" + d.Otro));
            string ayer = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            Assert.DoesNotContain("<td>" + id + "</td>", col.Html("Consulta/Lista_Bitacora_Visitantes?pFecIni=" + ayer + "&pFecFin=" + ayer + "&TipoCita=Todos"));
        }

        [Fact]
        public void Una_cita_cancelada_ya_no_esta_en_la_lista_y_una_captura_cancelada_tampoco()
        {
            using var r = Residente();
            JsonElement fin = Capturar(r, Hoy, Cliente.Unico("Ana"));
            Exito(fin);
            int id = fin.GetProperty("Id").GetInt32();
            Assert.Contains("<td>" + id + "</td>", r.Html("Cita/Lista_Cita"));
            Exito(r.Post("Cita/Cancelar_Cita", ("ID", id.ToString())));
            // No row at all for the cancelled id.
            Assert.Equal("", Fila(r.Html("Cita/Lista_Cita"), id));
            // Cancelling the same appointment again is refused.
            Falla(r.Post("Cita/Cancelar_Cita", ("ID", id.ToString())), "no existe");

            // A new capture starts; it is cancelled with Cancelar and Id_Cita, not Cancelar_Cita
            // and ID.
            int captura = r.GetJson("Cita/Datos_Encabezado?ID=0")[0].GetProperty("Id_Cita").GetInt32();
            Assert.Contains("<p>Cita en captura: " + captura, r.Html("Cita/Lista_Cita"));
            Exito(r.Post("Cita/Cancelar", ("Id_Cita", captura.ToString())));
            string lista = r.Html("Cita/Lista_Cita");
            Assert.DoesNotContain("Cita en captura", lista);
            Assert.Equal("", Fila(lista, captura));
        }

        [Fact]
        public void La_caseta_rechaza_un_codigo_desconocido_una_salida_sin_arribo_y_un_arribo_repetido()
        {
            using var r = Residente();
            JsonElement fin = Capturar(r, Hoy, Cliente.Unico("Ana"));
            int id = fin.GetProperty("Id").GetInt32();
            using var g = Cliente.Entrar(d.Caseta, "clave123");

            // Malformed codes (empty, no prefix, another prefix, a non-numeric id) all get the
            // same message; GetJson is used because refusals answer JSON while a valid code
            // answers HTML.
            foreach (string codigo in new[] { "", "HOLA", "USUARIO|1|a@b|c", "CITA|x" })
                Falla(g.GetJson("Vigilante/Datos_Arribo?codigo=" + Uri.EscapeDataString(codigo)), "El código ingresado es incorrecto");
            // Well formed but unknown id.
            Falla(g.GetJson("Vigilante/Datos_Arribo?codigo=" + Uri.EscapeDataString("CITA|999999")), "no existe");

            // The appointment has one visitor, so the first hidden value is that visitor's.
            string cnsc = Regex.Match(g.Html("Vigilante/Datos_Arribo?codigo=" + Uri.EscapeDataString("CITA|" + id)), @"name=""Id_Cnsc_Cita"" value=""(\d+)""").Groups[1].Value;
            // An exit before any arrival is refused, a second arrival is refused, and so is a
            // visitor number not in the appointment.
            Falla(g.Post("Vigilante/Salida", ("Id_Cita", id.ToString()), ("Id_Cnsc_Cita", cnsc)), "no ha llegado");
            Exito(g.Post("Vigilante/Arribo", ("Id_Cita", id.ToString()), ("Id_Cnsc_Cita", cnsc), ("Archivos", "")));
            Falla(g.Post("Vigilante/Arribo", ("Id_Cita", id.ToString()), ("Id_Cnsc_Cita", cnsc), ("Archivos", "")), "ya esta dentro");
            Falla(g.Post("Vigilante/Arribo", ("Id_Cita", id.ToString()), ("Id_Cnsc_Cita", "999999"), ("Archivos", "")), "no esta en la cita");
        }

        [Fact]
        public void Una_cita_vale_los_dias_de_su_tipo_y_no_se_finaliza_sin_visitantes()
        {
            using var r = Residente();
            using var g = Cliente.Entrar(d.Caseta, "clave123");
            // Registrar_Cita creates and finalises an appointment with one visitor in one post;
            // dias offsets the date from today.
            JsonElement Registrar(int dias) => r.Post("Cita/Registrar_Cita", ("Nom_Persona", Cliente.Unico("Ana")), ("Desc_TipoCita", d.Tipo),
                ("Fec_Cita", DateTime.Today.AddDays(dias).ToString("yyyy-MM-dd")), ("Hora_Cita", "09:00"), ("Desc_Motivo", "Servicio"));
            string Codigo(JsonElement cita) => Uri.EscapeDataString("CITA|" + cita.GetProperty("Id").GetInt32());

            // Registered at once with its one visitor and its image; the type gives 3 days: two days ago still counts, three days ago no longer, tomorrow not yet.
            JsonElement vigente = Registrar(-2);
            Exito(vigente);
            Assert.Equal(HttpStatusCode.OK, r.Get(vigente.GetProperty("Result").GetString().TrimStart('/')).StatusCode);
            Assert.Contains("Registrar arribo", g.Html("Vigilante/Datos_Arribo?codigo=" + Codigo(vigente)));
            Falla(g.GetJson("Vigilante/Datos_Arribo?codigo=" + Codigo(Registrar(-3))), "no esta vigente");
            Falla(g.GetJson("Vigilante/Datos_Arribo?codigo=" + Codigo(Registrar(1))), "no esta vigente");
            string motivo = Cliente.Unico("SinVisitante");
            // An empty visitor name is refused; the unique reason shows that nothing was saved to
            // the list.
            Falla(r.Post("Cita/Registrar_Cita", ("Nom_Persona", ""), ("Desc_TipoCita", d.Tipo), ("Fec_Cita", Hoy), ("Hora_Cita", "09:00"), ("Desc_Motivo", motivo)), "Falta el nombre del visitante");
            Assert.DoesNotContain(motivo, r.Html("Cita/Lista_Cita"));

            // With no visitors only the Finalizar step fails, so the capture stays open.
            Falla(Capturar(r, Hoy), "La cita no tiene visitantes");
            int captura = r.GetJson("Cita/Datos_Encabezado?ID=0")[0].GetProperty("Id_Cita").GetInt32();
            // The booth refuses the id of a capture that was never finalised.
            Falla(g.GetJson("Vigilante/Datos_Arribo?codigo=" + Uri.EscapeDataString("CITA|" + captura)), "no esta terminada");
            // Cancelling leaves the resident with no capture in progress.
            Exito(r.Post("Cita/Cancelar", ("Id_Cita", captura.ToString())));
        }
    }
}
