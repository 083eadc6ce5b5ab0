// The stored procedures that ZallaZa runs on SQL Server (GastosDB, IngresosDB, TransferenciaDB,
// UsuarioDB, TraceLog), answered from rows kept in memory. Parameters come by position, in the
// order the callers add them; the first one is the operation code.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStub
{
    /// <summary>One row: column name to value (case-insensitive, as SQL Server's collation).</summary>
    public class Fila : Dictionary<string, object>
    {
        public Fila() : base(StringComparer.OrdinalIgnoreCase) { }
    }

    /// <summary>The parameters of one exec, by position; missing ones are NULL.</summary>
    public class Parametros : List<object>
    {
        public object Valor(int i) => i < Count ? this[i] : null;
        public string Str(int i) => Valor(i) == null ? null : Convert.ToString(Valor(i), CultureInfo.InvariantCulture);
        public int Int(int i) => Entero(Valor(i));
        public decimal Dec(int i) => Valor(i) == null ? 0 : Convert.ToDecimal(Valor(i), CultureInfo.InvariantCulture);

        /// <summary>An int column's value, or SQL Server's own conversion error.</summary>
        public static int Entero(object v)
        {
            if (v == null) return 0;
            // An empty or blank string fails TryParse and throws here, unlike SQL Server, which
            // converts an empty nvarchar to the int 0.
            if (int.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) return n;
            throw new ErrorSql("Conversion failed when converting the nvarchar value '" + v + "' to data type int.");
        }
    }

    public static class Procedimientos
    {
        private static readonly object candado = new();
        private static readonly Dictionary<string, List<Fila>> tablas = new(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, int> ultimos = new();

        private static readonly string[] ColumnasMovimiento = { "Nom_Cuenta", "Año", "Mes", "Día", "Concepto", "Importe", "Nota", "IdSubTransaccion" };
        private static readonly string[] ColumnasUsuario = { "Id", "CorreoElectronico", "Password", "Telefono", "Nombres", "Fecha", "Rol_Id", "Token" };
        private static readonly string[] Meses = { "Enero", "Febrero", "Marzo", "Abril", "Mayo", "Junio", "Julio", "Agosto", "Septiembre", "Octubre", "Noviembre", "Diciembre" };

        private static readonly Dictionary<string, Func<Parametros, Resultado>> procedimientos = new(StringComparer.OrdinalIgnoreCase)
        {
            ["Gasto_pUP"] = p => Movimiento(p, "Gasto", "IdGasto", "LS"),
            ["Ingreso_pUP"] = p => Movimiento(p, "Ingreso", "IdIngreso", "LB"),
            ["Transferencia_pUP"] = Transferencia,
            ["CargaCombos_pUP"] = CargaCombos,
            ["CargaArchivos_pUP"] = CargaArchivos,
            ["Usuarios_pUP"] = Usuarios,
            ["cnxSesion_pUP"] = Bitacora,
            ["logRegistraTraceAplicacion_pUP"] = Bitacora,
            ["logRegistraErrorAplicacion_pUP"] = Bitacora,
        };

        static Procedimientos()
        {
            foreach (string c in new[] { "Caja", "Banco", "Caja chica" })
                Insertar("Cuenta", "Id", new Fila { ["Nom_Cuenta"] = c });
            foreach (string c in new[] { "Mantenimiento", "Vigilancia", "Jardinería", "Limpieza", "Luz", "Agua" })
                Insertar("Tipo_Gasto", "Id", new Fila { ["Concepto"] = c });
            int año = DateTime.Now.Year;
            Insertar("Ingreso", "IdIngreso", Movimiento(año, 1, 10, "Banco", "Cuotas de mantenimiento enero", 15000m, "Depósitos de residentes"));
            Insertar("Ingreso", "IdIngreso", Movimiento(año, 2, 10, "Banco", "Cuotas de mantenimiento febrero", 14250.50m, ""));
            Insertar("Ingreso", "IdIngreso", Movimiento(año, 2, 18, "Caja", "Renta del salón de eventos", 1200m, "Fiesta casa 12"));
            Fila t = Movimiento(año, 1, 15, null, "Fondo de caja chica", 2000m, "Reposición");
            t["Nom_Cuenta_Origen"] = "Banco"; t["Nom_Cuenta_Destino"] = "Caja chica";
            Insertar("Transferencia", "IdTransferencia", t);
            t = Movimiento(año, 2, 20, null, "Depósito del efectivo", 1200m, "Renta del salón");
            t["Nom_Cuenta_Origen"] = "Caja"; t["Nom_Cuenta_Destino"] = "Banco";
            Insertar("Transferencia", "IdTransferencia", t);
        }

        /// <summary>Runs "exec Proc p0, p1, ..."; null when the procedure gives no result set.</summary>
        public static Resultado Ejecutar(string texto)
        {
            // Only text starting with exec and a procedure name is accepted; anything else throws
            // ErrorSql, unlike SQL Server, which runs any T-SQL batch.
            Match m = Regex.Match(texto, @"^\s*exec\s+([\w.\[\]]+)\s*(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (!m.Success) throw new ErrorSql("Incorrect syntax: only exec of a stored procedure is served here.");
            string nombre = m.Groups[1].Value.Replace("[", "").Replace("]", "").Replace("dbo.", "");
            if (!procedimientos.TryGetValue(nombre, out var proc))
                throw new ErrorSql("Could not find stored procedure '" + nombre + "'.");
            Parametros p = Literales(m.Groups[2].Value);
            // Every call runs under one lock, so executions never overlap, unlike SQL Server,
            // which serves concurrent sessions at once.
            lock (candado) return proc(p);
        }

        /// <summary>The literals that clsStoredProcedure writes: N'text', 'date', numbers, NULL.</summary>
        private static Parametros Literales(string texto)
        {
            var p = new Parametros();
            int i = 0;
            while (i < texto.Length)
            {
                char c = texto[i];
                if (char.IsWhiteSpace(c) || c == ',') { i++; continue; }
                // Only an uppercase N marks a Unicode string here. T-SQL also accepts a lowercase
                // n'...' prefix, which this parser sends to the number branch, where decimal.Parse
                // rejects it.
                if (c == 'N' && i + 1 < texto.Length && texto[i + 1] == '\'') { i++; c = '\''; }
                if (c == '\'')
                {
                    var s = new StringBuilder();
                    for (i++; i < texto.Length; i++)
                    {
                        if (texto[i] == '\'' && i + 1 < texto.Length && texto[i + 1] == '\'') { s.Append('\''); i++; }
                        else if (texto[i] == '\'') { i++; break; }
                        else s.Append(texto[i]);
                    }
                    p.Add(s.ToString());
                    continue;
                }
                int fin = texto.IndexOf(',', i);
                if (fin < 0) fin = texto.Length;
                string palabra = texto.Substring(i, fin - i).Trim();
                // Any bare word other than NULL or a number makes decimal.Parse throw
                // FormatException here, while SQL Server accepts DEFAULT as an exec argument.
                p.Add(palabra.Equals("NULL", StringComparison.OrdinalIgnoreCase) ? null : decimal.Parse(palabra, CultureInfo.InvariantCulture));
                i = fin;
            }
            return p;
        }

        private static List<Fila> Tabla(string nombre)
        {
            if (!tablas.TryGetValue(nombre, out var t)) tablas[nombre] = t = new List<Fila>();
            return t;
        }

        private static int Siguiente(string contador)
        {
            ultimos.TryGetValue(contador, out int n);
            return ultimos[contador] = n + 1;
        }

        private static int Insertar(string tabla, string llave, Fila f)
        {
            f[llave] = Siguiente(tabla);
            Tabla(tabla).Add(f);
            return (int)f[llave];
        }

        private static Resultado De(IEnumerable<Fila> filas, params string[] columnas)
        {
            var r = new Resultado(columnas);
            foreach (Fila f in filas) r.Fila(columnas.Select(c => f.TryGetValue(c, out object v) ? v : null).ToArray());
            return r;
        }

        private static bool Contiene(Fila f, string texto, params string[] columnas) =>
            columnas.Any(c => f.TryGetValue(c, out object v) && v != null && v.ToString().Contains(texto, StringComparison.OrdinalIgnoreCase));

        private static Fila Movimiento(int año, int mes, int dia, string cuenta, string concepto, decimal importe, string nota) => new Fila
        {
            ["Año"] = año, ["Mes"] = mes, ["Día"] = dia, ["Nom_Cuenta"] = cuenta, ["Concepto"] = concepto,
            ["Importe"] = importe, ["Nota"] = nota, ["IdSubTransaccion"] = Siguiente("SubTransaccion")
        };

        /// <summary>Gasto_pUP and Ingreso_pUP: Cve, Busqueda, Año, Mes, Día, Nom_Cuenta, Concepto, Importe, Nota, Id.</summary>
        private static Resultado Movimiento(Parametros p, string tabla, string llave, string cveBusqueda)
        {
            List<Fila> filas = Tabla(tabla);
            string[] columnas = new[] { llave }.Concat(ColumnasMovimiento).ToArray();
            string cve = p.Str(0);
            if (cve == "LT") return De(filas, columnas);
            if (cve == cveBusqueda) return De(filas.Where(f => Contiene(f, p.Str(1) ?? "", "Nom_Cuenta", "Concepto", "Nota")), columnas);
            if (cve == "LG") return De(filas.Where(f => (int)f[llave] == p.Int(9)), columnas);
            if (cve == "I")
            {
                Insertar(tabla, llave, Movimiento(p.Int(2), p.Int(3), p.Int(4), p.Str(5), p.Str(6), p.Dec(7), p.Str(8)));
                return null;
            }
            Fila fila = filas.FirstOrDefault(f => (int)f[llave] == p.Int(9));
            if (cve == "U")
            {
                if (fila != null)
                {
                    fila["Año"] = p.Int(2); fila["Mes"] = p.Int(3); fila["Día"] = p.Int(4); fila["Nom_Cuenta"] = p.Str(5);
                    fila["Concepto"] = p.Str(6); fila["Importe"] = p.Dec(7); fila["Nota"] = p.Str(8);
                }
                return null;
            }
            if (cve == "D")
            {
                filas.Remove(fila);
                return null;
            }
            throw new ErrorSql(tabla + "_pUP: unknown operation '" + cve + "'.");
        }

        /// <summary>Transferencia_pUP: Cve, Busqueda, ...; the application lists and searches them.</summary>
        private static Resultado Transferencia(Parametros p)
        {
            string[] columnas = { "IdTransferencia", "Nom_Cuenta_Origen", "Nom_Cuenta_Destino", "Año", "Mes", "Día", "Concepto", "Importe", "Nota", "IdSubTransaccion" };
            List<Fila> filas = Tabla("Transferencia");
            if (p.Str(0) == "LT") return De(filas, columnas);
            if (p.Str(0) == "LB") return De(filas.Where(f => Contiene(f, p.Str(1) ?? "", "Nom_Cuenta_Origen", "Nom_Cuenta_Destino", "Concepto", "Nota")), columnas);
            throw new ErrorSql("Transferencia_pUP: unknown operation '" + p.Str(0) + "'.");
        }

        /// <summary>CargaCombos_pUP: the lists of the expense screen and the folios of the quiniela loads.</summary>
        private static Resultado CargaCombos(Parametros p)
        {
            switch (p.Str(0))
            {
                case "A":
                    var años = new Resultado("Id", "Año");
                    for (int a = DateTime.Now.Year - 2; a <= DateTime.Now.Year + 1; a++) años.Fila(a, a);
                    return años;
                case "M":
                    var meses = new Resultado("IdMes", "Mes");
                    for (int m = 1; m <= 12; m++) meses.Fila(m, Meses[m - 1]);
                    return meses;
                case "D":
                    var dias = new Resultado("IdDia", "Dia");
                    int mes = p.Int(1);
                    if (mes >= 1 && mes <= 12)
                        for (int d = 1; d <= DateTime.DaysInMonth(DateTime.Now.Year, mes); d++) dias.Fila(d, d);
                    return dias;
                case "TG": return De(Tabla("Tipo_Gasto"), "Id", "Concepto");
                case "TC": return De(Tabla("Cuenta"), "Id", "Nom_Cuenta");
                case "FC":
                    var folios = new Resultado("Id", "Folio");
                    foreach (Fila f in Tabla("Carga")) folios.Fila(f["Id_Fol_Carga"], f["Id_Fol_Carga"]);
                    return folios;
            }
            throw new ErrorSql("CargaCombos_pUP: unknown list '" + p.Str(0) + "'.");
        }

        /// <summary>CargaArchivos_pUP: Cve, Folio, Ruta, then the columns of one row of the quiniela file.</summary>
        private static Resultado CargaArchivos(Parametros p)
        {
            List<Fila> cargas = Tabla("Carga"), detalle = Tabla("CargaDet");
            int folio = p.Int(1);
            switch (p.Str(0))
            {
                case "F":
                    return new Resultado("Folio").Fila(Siguiente("Folio"));
                case "IE":
                    cargas.Add(new Fila { ["Id_Fol_Carga"] = folio, ["Ruta_Archivo"] = p.Str(2), ["Procesado"] = false });
                    return null;
                case "ID":
                    string[] cols = { "NumeroJornada", "NombreParticipante", "Cnsc", "Dia", "Horario", "Equipo_Local", "Marcador_Local", "Marcador_Visitante", "Equipo_Visitante", "Estadio", "Cadena" };
                    var f = new Fila { ["Id_Fol_Carga"] = folio };
                    for (int i = 0; i < cols.Length; i++) f[cols[i]] = p.Str(3 + i);
                    foreach (string c in new[] { "Cnsc", "Marcador_Local", "Marcador_Visitante" }) f[c] = Parametros.Entero(f[c]);
                    Insertar("CargaDet", "Id_Cnsc_CargaDet", f);
                    return null;
                case "DC":
                    return De(detalle.Where(d => (int)d["Id_Fol_Carga"] == folio), "Id_Cnsc_CargaDet", "Id_Fol_Carga", "NumeroJornada", "NombreParticipante",
                        "Cnsc", "Dia", "Horario", "Equipo_Local", "Marcador_Local", "Marcador_Visitante", "Equipo_Visitante", "Estadio", "Cadena");
                case "LC":
                    var lista = new Resultado("Id_Fol_Carga", "Ruta_Archivo", "NumeroJornada", "NombreParticipante");
                    foreach (Fila c in cargas.Where(c => !(bool)c["Procesado"]))
                    {
                        Fila d = detalle.FirstOrDefault(x => (int)x["Id_Fol_Carga"] == (int)c["Id_Fol_Carga"]) ?? new Fila();
                        lista.Fila(c["Id_Fol_Carga"], c["Ruta_Archivo"], d.GetValueOrDefault("NumeroJornada"), d.GetValueOrDefault("NombreParticipante"));
                    }
                    return lista;
                case "PC":
                    foreach (Fila c in cargas.Where(c => (int)c["Id_Fol_Carga"] == folio)) c["Procesado"] = true;
                    return null;
            }
            throw new ErrorSql("CargaArchivos_pUP: unknown operation '" + p.Str(0) + "'.");
        }

        /// <summary>Usuarios_pUP: Cve, CorreoElectronico, Password, Telefono, Nombres, Rol_Id, Token, Id.</summary>
        private static Resultado Usuarios(Parametros p)
        {
            List<Fila> usuarios = Tabla("Usuarios");
            Func<Fila, bool> porCorreo = u => string.Equals((string)u["CorreoElectronico"], p.Str(1), StringComparison.OrdinalIgnoreCase);
            Func<Fila, bool> porId = u => (int)u["Id"] == p.Int(7);
            Resultado Existe(bool si) => new Resultado("Existe").Fila(si ? 1 : 0);
            switch (p.Str(0))
            {
                case "LT": return De(usuarios, ColumnasUsuario);
                case "BI": return Existe(usuarios.Any(porId));
                case "BC": return Existe(usuarios.Any(porCorreo));
                case "BP": return Existe(usuarios.Any(u => porCorreo(u) && (string)u["Password"] == p.Str(2)));
                case "LU": return De(usuarios.Where(porId), ColumnasUsuario);
                case "LC": return De(usuarios.Where(porCorreo), ColumnasUsuario);
                case "LK": return De(usuarios.Where(u => (string)u["Token"] == p.Str(6)), ColumnasUsuario);
                case "I":
                    Insertar("Usuarios", "Id", new Fila
                    {
                        ["CorreoElectronico"] = p.Str(1), ["Password"] = p.Str(2), ["Telefono"] = p.Str(3), ["Nombres"] = p.Str(4),
                        ["Fecha"] = DateTime.Now, ["Rol_Id"] = p.Int(5), ["Token"] = p.Str(6)
                    });
                    return null;
                case "U":
                    // by Id, or by the e-mail when the caller gives no Id
                    foreach (Fila u in usuarios.Where(p.Int(7) > 0 ? porId : porCorreo))
                    {
                        u["CorreoElectronico"] = p.Str(1); u["Password"] = p.Str(2); u["Telefono"] = p.Str(3);
                        u["Nombres"] = p.Str(4); u["Rol_Id"] = p.Int(5); u["Token"] = p.Str(6);
                    }
                    return null;
                case "D":
                    usuarios.RemoveAll(u => porId(u));
                    return null;
            }
            throw new ErrorSql("Usuarios_pUP: unknown operation '" + p.Str(0) + "'.");
        }

        /// <summary>The trace and error procedures of TraceLog: the line goes to this stand-in's log.</summary>
        private static Resultado Bitacora(Parametros p)
        {
            Console.WriteLine(DateTime.Now.ToString("s") + " trace: " + string.Join(" | ", p));
            return null;
        }
    }
}
