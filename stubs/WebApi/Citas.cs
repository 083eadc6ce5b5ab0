// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Globalization;
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>
    /// Visitor appointments: api/CitaCaptura/CitaCaptura_pUP (the resident's capture), api/Cita/Cita_pUP (the list, and the
    /// guard booth's arrivals and exits) and the visit log of api/Reporte/Consultas_pUP. Tables: "Cita", "CitaVisitante"
    /// (one row per visitor, key Id_Cnsc_Cita), "CitaArchivo" (the QR image), "CitaBitacora" (each entry and exit of a
    /// visitor) and "CitaBitacoraArchivo" (the photos taken at an arrival).
    /// </summary>
    public static class Citas
    {
        public static void Registrar()
        {
            Api.Handlers["CitaCaptura/CitaCaptura_pUP"] = Captura;
            Api.Handlers["Cita/Cita_pUP"] = Cita;
            Reporte.Codigos["CBV"] = Bitacora;
        }

        private static DateTime Fecha(JsonObject req, string campo) =>
            DateTime.TryParse(req.Str(campo), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : DateTime.Now;

        private static Fila Buscar(int id) => Db.Buscar("Cita", "Id_Cita", id) ?? throw new Exception("La cita " + id + " no existe");

        private static IEnumerable<Fila> Visitantes(int id) => Db.Tabla("CitaVisitante").Where(v => v.Int("Id_Cita") == id);

        private static Fila Tipo(Fila c) => Db.Buscar("Tipo_Cita", "Id_TipoCita", c.Int("Id_TipoCita"));

        /// <summary>The appointment is valid from its date for its type's Cant_Dias_Vig days.</summary>
        private static DateTime Hasta(Fila c) => ((DateTime)c["Fec_Cita"]).Date.AddDays(Math.Max(Tipo(c)?.Int("Cant_Dias_Vig") ?? 1, 1) - 1);

        private static Fila Encabezado(Fila c)
        {
            Fila f = c.Con("Id_Residente", "Id_Cita", "Id_TipoCita", "Fec_Cita", "Hora_Cita", "Desc_Motivo");
            f["Desc_TipoCita"] = Tipo(c)?.Str("Desc_TipoCita") ?? "";
            return f;
        }

        private static Fila Nueva(JsonObject req, bool terminada)
        {
            Fila u = req.Usuario();
            var c = new Fila
            {
                ["Id_Colonia"] = u?.Int("Id_Colonia") ?? 0, ["Id_Residencia"] = u?.Int("Id_Residencia") ?? 0,
                ["Id_Residente"] = req.Int("Id_Residente"), ["Id_TipoCita"] = req.Int("Id_TipoCita"),
                ["Fec_Cita"] = Fecha(req, "Fec_Cita").Date, ["Hora_Cita"] = Fecha(req, "Hora_Cita"),
                ["Desc_Motivo"] = req.Str("Desc_Motivo"), ["Bit_Terminada"] = terminada
            };
            Db.Insertar("Cita", "Id_Cita", c);
            return c;
        }

        private static void AgregarVisitante(int id, JsonObject req)
        {
            if (req.Str("Nom_Persona").Trim() == "") throw new Exception("Falta el nombre del visitante");
            Db.Insertar("CitaVisitante", "Id_Cnsc_Cita", new Fila
            {
                ["Id_Cita"] = id, ["Nom_Persona"] = req.Str("Nom_Persona"), ["Celular"] = req.Str("Celular"), ["eMail"] = req.Str("eMail")
            });
        }

        private static string Captura(JsonObject req)
        {
            int id = req.Int("Id_Cita");
            Fila c;
            switch (req.Cve())
            {
                case "I": // the resident's appointment in capture, or a new one
                    c = Db.Tabla("Cita").FirstOrDefault(x => x.Int("Id_Residente") == req.Int("Id_Residente") && !x.Bool("Bit_Terminada"))
                        ?? Nueva(req, false);
                    return Api.DataSet(new[] { Encabezado(c) });
                case "IM":
                    return Api.DataSet(new[] { Encabezado(Buscar(id)) });
                case "L":
                    return Api.DataSet(Visitantes(id).Select(v => v.Con("Id_Cita", "Nom_Persona", "Celular", "eMail")));
                case "A":
                    Buscar(id);
                    AgregarVisitante(id, req);
                    return Api.Ok();
                case "Q":
                    if (Db.Tabla("CitaVisitante").RemoveAll(v => v.Int("Id_Cita") == id && v.Str("Nom_Persona") == req.Str("Nom_Persona")) == 0)
                        throw new Exception("El visitante " + req.Str("Nom_Persona") + " no esta en la cita");
                    return Api.Ok();
                case "G":
                    c = Buscar(id);
                    c["Id_TipoCita"] = req.Int("Id_TipoCita");
                    c["Fec_Cita"] = Fecha(req, "Fec_Cita").Date;
                    c["Hora_Cita"] = Fecha(req, "Hora_Cita");
                    c["Desc_Motivo"] = req.Str("Desc_Motivo");
                    return Api.Ok();
                case "F":
                    c = Buscar(id);
                    if (!Visitantes(id).Any()) throw new Exception("La cita no tiene visitantes");
                    if (Tipo(c) == null) throw new Exception("La cita no tiene tipo de cita");
                    c["Bit_Terminada"] = true;
                    return Api.DataSet(new[] { new Fila { ["Id_Cita"] = id } });
                case "NVOCIT": // the whole appointment at once, with its one visitor
                    if (req.Int("Id_TipoCita") == 0) throw new Exception("La cita no tiene tipo de cita");
                    c = Nueva(req, true);
                    try { AgregarVisitante(c.Int("Id_Cita"), req); } catch { Borrar(c.Int("Id_Cita")); throw; } // a refused visitor leaves no appointment
                    return Api.DataSet(new[] { new Fila { ["Id_Cita"] = c.Int("Id_Cita") } });
                case "FI":
                    Buscar(id);
                    Db.Tabla("CitaArchivo").RemoveAll(a => a.Int("Id_Cita") == id);
                    Db.Tabla("CitaArchivo").Add(new Fila { ["Id_Cita"] = id, ["Nom_Archivo"] = req.Str("Archivos_IMG") });
                    return Api.Ok();
                case "CAN": // the capture is dropped
                    if (Buscar(id).Bool("Bit_Terminada")) throw new Exception("La cita ya esta terminada");
                    Borrar(id);
                    return Api.Ok();
            }
            return Api.Error("operacion desconocida " + req.Cve());
        }

        private static void Borrar(int id)
        {
            Db.Tabla("Cita").RemoveAll(c => c.Int("Id_Cita") == id);
            Db.Tabla("CitaVisitante").RemoveAll(v => v.Int("Id_Cita") == id);
            Db.Tabla("CitaArchivo").RemoveAll(a => a.Int("Id_Cita") == id);
            Db.Tabla("CitaBitacora").RemoveAll(b => b.Int("Id_Cita") == id);
        }

        private static IEnumerable<Fila> Entradas(Fila v) => Db.Tabla("CitaBitacora").Where(b => b.Int("Id_Cnsc_Cita") == v.Int("Id_Cnsc_Cita"));

        /// <summary>A visitor with Bit_Arribo (came in at least once) and Bit_Salida (came in and is out again).</summary>
        private static Fila ArriboSalida(Fila v)
        {
            Fila f = v.Con("Id_Cita", "Nom_Persona", "Id_Cnsc_Cita");
            f["Bit_Arribo"] = Entradas(v).Any() ? 1 : 0;
            f["Bit_Salida"] = Entradas(v).Any() && Entradas(v).All(b => b.ContainsKey("Fec_Salida")) ? 1 : 0;
            return f;
        }

        /// <summary>The finished appointment that the guard booth may let in today.</summary>
        private static Fila Vigente(int id)
        {
            Fila c = Buscar(id);
            if (!c.Bool("Bit_Terminada")) throw new Exception("La cita " + id + " no esta terminada");
            if (DateTime.Today < ((DateTime)c["Fec_Cita"]).Date || DateTime.Today > Hasta(c))
                throw new Exception("La cita " + id + " no esta vigente");
            return c;
        }

        private static Fila Visitante(int id, int cnsc) =>
            Visitantes(id).FirstOrDefault(v => v.Int("Id_Cnsc_Cita") == cnsc) ?? throw new Exception("El visitante " + cnsc + " no esta en la cita " + id);

        private static string Cita(JsonObject req)
        {
            int id = req.Int("Id_Cita");
            switch (req.Cve())
            {
                case "L":
                    var citas = Db.Tabla("Cita").Where(c => c.Int("Id_Residente") == req.Int("Id_Residente")).ToList();
                    var enProceso = new Fila { ["EnProceso"] = citas.FirstOrDefault(c => !c.Bool("Bit_Terminada"))?.Int("Id_Cita") ?? 0 };
                    var filas = citas.Select(c =>
                    {
                        Fila f = c.Con("Id_Colonia", "Id_Residencia", "Id_Residente", "Id_Cita", "Id_TipoCita", "Fec_Cita", "Hora_Cita", "Desc_Motivo", "Bit_Terminada");
                        f["Desc_TipoCita"] = Tipo(c)?.Str("Desc_TipoCita") ?? "";
                        f["Con_Arribos"] = Visitantes(c.Int("Id_Cita")).Count(v => Entradas(v).Any());
                        f["Nom_Persona"] = string.Join(", ", Visitantes(c.Int("Id_Cita")).Select(v => v.Str("Nom_Persona")));
                        f["Texto_Vigencia"] = "Vigente del " + ((DateTime)c["Fec_Cita"]).ToString("dd/MM/yyyy") + " al " + Hasta(c).ToString("dd/MM/yyyy");
                        f["Texto_Cita"] = "CITA|" + c.Int("Id_Cita");
                        return f;
                    });
                    var archivos = Db.Tabla("CitaArchivo").Where(a => citas.Any(c => c.Int("Id_Cita") == a.Int("Id_Cita")));
                    return Api.DataSet(new[] { enProceso }, filas, archivos);
                case "D":
                    Buscar(id);
                    Borrar(id);
                    return Api.Ok();
                case "LC":
                    Buscar(id);
                    return Api.DataSet(Visitantes(id).Select(ArriboSalida));
                case "DR": // what the guard booth reads from the code: the visitors (all, or the one of Id_Cnsc_Cita) and their photos
                    Vigente(id);
                    var vis = Visitantes(id).Where(v => req.Int("Id_Cnsc_Cita") == 0 || v.Int("Id_Cnsc_Cita") == req.Int("Id_Cnsc_Cita")).ToList();
                    var fotos = Db.Tabla("CitaBitacoraArchivo").Where(a => vis.Any(v => v.Int("Id_Cnsc_Cita") == a.Int("Id_Cnsc_Cita")));
                    return Api.DataSet(vis.Select(ArriboSalida), fotos);
                case "RA":
                    Vigente(id);
                    Fila llega = Visitante(id, req.Int("Id_Cnsc_Cita"));
                    if (Entradas(llega).Any(b => !b.ContainsKey("Fec_Salida"))) throw new Exception(llega.Str("Nom_Persona") + " ya esta dentro");
                    Db.Tabla("CitaBitacora").Add(new Fila { ["Id_Cita"] = id, ["Id_Cnsc_Cita"] = llega.Int("Id_Cnsc_Cita"), ["Fec_Entrada"] = DateTime.Now });
                    foreach (string a in req.Str("Archivos_IMG").Split('|').Where(a => a.Trim() != ""))
                        Db.Tabla("CitaBitacoraArchivo").Add(new Fila { ["Id_Cnsc_Cita"] = llega.Int("Id_Cnsc_Cita"), ["Nom_Archivo"] = Path.GetFileName(a) });
                    return Api.Ok();
                case "RS":
                    Fila sale = Visitante(id, req.Int("Id_Cnsc_Cita"));
                    Fila dentro = Entradas(sale).FirstOrDefault(b => !b.ContainsKey("Fec_Salida"))
                        ?? throw new Exception(sale.Str("Nom_Persona") + " no ha llegado");
                    dentro["Fec_Salida"] = DateTime.Now;
                    return Api.Ok();
            }
            return Api.Error("operacion desconocida " + req.Cve());
        }

        /// <summary>CBV: the colony's appointments between two dates (of one type when Valor_Combo is given), with their visitors counted.</summary>
        private static string Bitacora(JsonObject req)
        {
            DateTime ini = Fecha(req, "Fec_Ini").Date, fin = Fecha(req, "Fec_Fin").Date;
            int colonia = req.Colonia(), tipo = req.Int("Valor_Combo");
            var filas = Db.Tabla("Cita")
                .Where(c => (colonia == 0 || c.Int("Id_Colonia") == colonia) && (tipo == 0 || c.Int("Id_TipoCita") == tipo))
                .Where(c => ((DateTime)c["Fec_Cita"]) >= ini && ((DateTime)c["Fec_Cita"]) <= fin)
                .Select(c =>
                {
                    Fila f = c.Con("Id_Cita", "Fec_Cita", "Hora_Cita", "Desc_Motivo", "Bit_Terminada");
                    Fila r = Db.Buscar("Residente", "Id_Residente", c.Int("Id_Residente"));
                    f["Desc_Residencia"] = Db.Buscar("Residencia", "Id_Residencia", c.Int("Id_Residencia"))?.Str("Desc_Residencia") ?? "";
                    f["Residente"] = r == null ? "" : (r.Str("Nombre") + " " + r.Str("Ap_Paterno")).Trim();
                    f["Desc_TipoCita"] = Tipo(c)?.Str("Desc_TipoCita") ?? "";
                    var vis = Visitantes(c.Int("Id_Cita")).Select(ArriboSalida).ToList();
                    f["Visitantes"] = vis.Count;
                    f["Llegaron"] = vis.Count(v => v.Int("Bit_Arribo") == 1);
                    f["Salieron"] = vis.Count(v => v.Int("Bit_Salida") == 1);
                    return f;
                });
            return Api.DataSet(filas);
        }
    }
}
