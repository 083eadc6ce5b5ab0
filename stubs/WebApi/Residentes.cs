// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>
    /// api/Residencia/Residencia_pUP and ResidenciaMasivo_pUP, api/Residente/Residente_pUP and api/Correo/AdmCorreo;
    /// the combo list Residencia. Each residence gets its master user (log-in "maestro" + Id_Residencia, password
    /// its Codigo_Residencia) for the first access; each resident with a log-in is a row of Usuario.
    /// </summary>
    public static class Residentes
    {
        public static void Registrar()
        {
            Api.Handlers["Residencia/Residencia_pUP"] = Residencia;
            Api.Handlers["Residencia/ResidenciaMasivo_pUP"] = ResidenciaMasivo;
            Api.Handlers["Residente/Residente_pUP"] = Residente;
            Api.Handlers["Correo/AdmCorreo"] = AdmCorreo;
            Combo.Listas["Residencia"] = req => Combo.De(Colonias.DeUsuario(req, Db.Tabla("Residencia")), "Id_Residencia", "Desc_Residencia");
        }

        private static readonly string[] camposResidencia = { "Desc_Residencia", "Codigo_Residencia", "Calle", "No_Interno", "No_Externo", "No_Piso", "No_Dpto" };

        private static string Residencia(JsonObject req)
        {
            int id = req.Int("Id_Residencia");
            switch (req.Cve())
            {
                case "L": return ListaResidencias(Colonias.DeUsuario(req, Db.Tabla("Residencia")));
                case "LP": return ListaResidencias(Db.Tabla("Residencia").Where(r => r.Int("Id_Residencia") == id));
                case "I":
                    var nueva = new Fila { ["Id_Colonia"] = req.Int("Id_Colonia") > 0 ? req.Int("Id_Colonia") : req.Colonia() };
                    foreach (string c in camposResidencia) nueva[c] = req.Str(c);
                    nueva["Bit_Renta"] = req.Bool("Bit_Renta");
                    Alta(nueva);
                    return Api.Ok();
                case "U":
                    Fila r = Db.Buscar("Residencia", "Id_Residencia", id) ?? throw new Exception("No existe la residencia " + id);
                    if (req.Int("Id_Colonia") > 0) r["Id_Colonia"] = req.Int("Id_Colonia");
                    foreach (string c in camposResidencia) r[c] = req.Str(c);
                    r["Bit_Renta"] = req.Bool("Bit_Renta");
                    if (r.Str("Desc_Residencia") == "") r["Desc_Residencia"] = Descripcion(r);
                    Fila maestro = Db.Tabla("Usuario").FirstOrDefault(u => u.Bool("Bit_Usuario_Maestro") && u.Int("Id_Residencia") == id);
                    if (maestro != null) maestro["Clave_Usuario"] = Acceso.Encriptar(r.Str("Codigo_Residencia"));
                    return Api.Ok();
                case "D":
                    if (Db.Tabla("Residencia").RemoveAll(f => f.Int("Id_Residencia") == id) == 0) throw new Exception("No existe la residencia " + id);
                    Db.Tabla("Usuario").RemoveAll(u => u.Bool("Bit_Usuario_Maestro") && u.Int("Id_Residencia") == id);
                    return Api.Ok();
            }
            return Api.Error("operacion desconocida " + req.Cve());
        }

        private static string ListaResidencias(IEnumerable<Fila> filas) => Api.DataSet(filas.Select(r =>
        {
            Fila f = r.Con("Id_Residencia", "Id_Colonia", "Desc_Residencia", "Codigo_Residencia", "Calle", "No_Interno", "No_Externo", "No_Piso", "No_Dpto", "Bit_Renta");
            f["Id_TipoColonia"] = Db.Buscar("Colonia", "Id_Colonia", r.Int("Id_Colonia"))?.Int("Id_TipoColonia") ?? 0;
            return f;
        }).ToList());

        private static bool Vacio(string s) => s == "" || s == "0";

        private static string Descripcion(Fila r) =>
            (r.Str("Calle") + " " + r.Str("No_Externo") + (Vacio(r.Str("No_Dpto")) ? "" : " Piso " + r.Str("No_Piso") + " Dpto " + r.Str("No_Dpto"))).Trim();

        /// <summary>Stores the residence in its colony, with the master user of its first access.</summary>
        private static void Alta(Fila r)
        {
            if (Db.Buscar("Colonia", "Id_Colonia", r.Int("Id_Colonia")) == null) throw new Exception("No existe la colonia " + r.Int("Id_Colonia"));
            if (r.Str("Desc_Residencia") == "") r["Desc_Residencia"] = Descripcion(r);
            if (r.Str("Codigo_Residencia") == "") r["Codigo_Residencia"] = Vacio(r.Str("No_Dpto")) ? r.Str("No_Externo") : r.Str("No_Dpto");
            int id = Db.Insertar("Residencia", "Id_Residencia", r);
            Db.Insertar("Usuario", "Id_Usuario", new Fila
            {
                ["Login_Usuario"] = "maestro" + id, ["Clave_Usuario"] = Acceso.Encriptar(r.Str("Codigo_Residencia")), ["eMail"] = "maestro" + id,
                ["Nombre"] = r.Str("Desc_Residencia"), ["Ap_Paterno"] = "", ["Ap_Materno"] = "", ["Telefono_Fijo"] = "", ["Telefono_Celular"] = "",
                ["Id_Colonia"] = r.Int("Id_Colonia"), ["Id_Residente"] = 0, ["Id_Residencia"] = id,
                ["Bit_Admin_Gral"] = false, ["Bit_Admin_Col"] = false, ["Bit_Residente"] = false, ["Bit_Caseta"] = false,
                ["Bit_Usuario_Maestro"] = true, ["Bit_Autorizado"] = true, ["Bit_Rechazado"] = false, ["Bit_Activo"] = true, ["Bit_CambioClave"] = false
            });
        }

        // Every number from No_Externo_Inicial to No_Externo_Final, and in each every flat from No_Dpto_Inicial to No_Dpto_Final.
        private static string ResidenciaMasivo(JsonObject req)
        {
            IEnumerable<string> Rango(string ini, string fin) =>
                int.TryParse(ini, out int a) && int.TryParse(fin, out int b) && b >= a ? Enumerable.Range(a, b - a + 1).Select(n => n.ToString()) : new[] { ini };
            foreach (string numero in Rango(req.Str("No_Externo_Inicial"), req.Str("No_Externo_Final")))
                foreach (string dpto in Rango(req.Str("No_Dpto_Inicial"), req.Str("No_Dpto_Final")))
                    Alta(new Fila
                    {
                        ["Id_Colonia"] = req.Int("Id_Colonia") > 0 ? req.Int("Id_Colonia") : req.Colonia(), ["Desc_Residencia"] = "", ["Codigo_Residencia"] = "",
                        ["Calle"] = req.Str("Calle"), ["No_Interno"] = "", ["No_Externo"] = numero, ["No_Piso"] = req.Str("No_Piso"), ["No_Dpto"] = dpto ?? "", ["Bit_Renta"] = false
                    });
            return Api.Ok();
        }

        private static readonly string[] camposResidente = { "Nombre", "Ap_Paterno", "Ap_Materno", "eMail", "Telefono_Fijo", "Telefono_Celular", "Login_Usuario", "Clave_Usuario" };

        private static string Residente(JsonObject req)
        {
            int id = req.Int("Id_Residente");
            Fila Uno() => Db.Buscar("Residente", "Id_Residente", id) ?? throw new Exception("No existe el residente " + id);
            IEnumerable<Fila> DeColonia() => Colonias.DeUsuario(req, Db.Tabla("Residente"));
            switch (req.Cve())
            {
                case "L": return ListaResidentes(DeColonia().Where(p => p.Bool("Bit_Autorizado")));
                case "LP": return ListaResidentes(new[] { Uno() });
                case "LPA": return Api.DataSet(DeColonia().Where(Pendiente).Select(p => Con(p, "Id_Residencia", "Id_Residente", "Nombre", "Ap_Paterno", "Ap_Materno", "eMail", "Telefono_Fijo", "Telefono_Celular")).ToList());
                case "LPAC": return Api.DataSet(new[] { new Fila { ["Cantidad"] = DeColonia().Count(Pendiente) } });
                case "PI":
                case "I":
                    Fila residencia = Db.Buscar("Residencia", "Id_Residencia", req.Int("Id_Residencia")) ?? throw new Exception("No existe la residencia " + req.Int("Id_Residencia"));
                    var nuevo = new Fila { ["Id_Residencia"] = residencia.Int("Id_Residencia"), ["Id_Colonia"] = residencia.Int("Id_Colonia"), ["Bit_Rechazado"] = false };
                    nuevo["Bit_Autorizado"] = req.Cve() == "I"; // the first access waits for the administrator
                    Copiar(req, nuevo);
                    Db.Insertar("Residente", "Id_Residente", nuevo);
                    Usuario(nuevo);
                    Colonias.Archivos("Residente_Archivo", nuevo, "Id_Residente", req.Str("Archivos_IMG"));
                    if (req.Cve() == "PI")
                        foreach (Fila m in Db.Tabla("Usuario").Where(u => u.Bool("Bit_Usuario_Maestro") && u.Int("Id_Residencia") == residencia.Int("Id_Residencia")))
                            m["Bit_CambioClave"] = true;
                    return Api.DataSet(new[] { nuevo.Con("Id_Residente") });
                case "U":
                    Fila p = Uno();
                    if (req.Int("Id_Residencia") > 0) p["Id_Residencia"] = req.Int("Id_Residencia");
                    Copiar(req, p);
                    Usuario(p);
                    Colonias.Archivos("Residente_Archivo", p, "Id_Residente", req.Str("Archivos_IMG"));
                    return Api.Ok();
                case "D":
                    Db.Tabla("Residente").Remove(Uno());
                    Db.Tabla("Usuario").RemoveAll(u => u.Bool("Bit_Residente") && u.Int("Id_Residente") == id);
                    return Api.Ok();
                case "AU":
                case "RA":
                    Fila a = Uno();
                    a["Bit_Autorizado"] = req.Cve() == "AU";
                    a["Bit_Rechazado"] = req.Cve() == "RA";
                    Usuario(a);
                    return Api.Ok();
                case "DC": return Api.DataSet(new[] { DatosCorreo(id > 0 ? Uno() : Db.Tabla("Residente").FirstOrDefault(r => r.Int("Id_Residencia") == req.Int("Id_Residencia") && r.Bool("Bit_Autorizado")) ?? throw new Exception("La residencia no tiene residentes")) });
                case "FF":
                    Colonias.Archivos("Residente_Foto", Uno(), "Id_Residente", req.Str("Archivos_IMG"));
                    return Api.Ok();
            }
            return Api.Error("operacion desconocida " + req.Cve());
        }

        private static bool Pendiente(Fila p) => !p.Bool("Bit_Autorizado") && !p.Bool("Bit_Rechazado");

        private static void Copiar(JsonObject req, Fila p)
        {
            string login = req.Str("Login_Usuario");
            if (login != "" && Db.Tabla("Usuario").Any(u => u.Str("Login_Usuario") == login && !(u.Bool("Bit_Residente") && u.Int("Id_Residente") == p.Int("Id_Residente") && p.Int("Id_Residente") > 0)))
                throw new Exception("El usuario " + login + " ya existe");
            foreach (string c in camposResidente) p[c] = req.Str(c);
            p["Bit_Renta"] = req.Int("Bit_Renta");
            p["Bit_Datos"] = req.Int("Bit_Datos");
        }

        /// <summary>The resident's row of Usuario, to log in with: active once authorised.</summary>
        private static void Usuario(Fila p)
        {
            Fila u = Db.Tabla("Usuario").FirstOrDefault(f => f.Bool("Bit_Residente") && f.Int("Id_Residente") == p.Int("Id_Residente"));
            if (u == null)
            {
                if (p.Str("Login_Usuario") == "") return;
                u = new Fila
                {
                    ["Id_Residente"] = p.Int("Id_Residente"), ["Bit_Admin_Gral"] = false, ["Bit_Admin_Col"] = false, ["Bit_Residente"] = true,
                    ["Bit_Caseta"] = false, ["Bit_Usuario_Maestro"] = false, ["Bit_CambioClave"] = true
                };
                Db.Insertar("Usuario", "Id_Usuario", u);
            }
            foreach (string c in camposResidente.Concat(new[] { "Id_Colonia", "Id_Residencia", "Bit_Autorizado", "Bit_Rechazado" })) u[c] = p[c];
            u["Bit_Activo"] = p.Bool("Bit_Autorizado");
        }

        private static Fila Con(Fila p, params string[] columnas)
        {
            Fila f = p.Con(columnas);
            f["Desc_Residencia"] = Db.Buscar("Residencia", "Id_Residencia", p.Int("Id_Residencia"))?.Str("Desc_Residencia") ?? "";
            return f;
        }

        private static string ListaResidentes(IEnumerable<Fila> filas)
        {
            var l = filas.Select(p => Con(p, "Id_Residente", "Nombre", "Ap_Paterno", "Ap_Materno", "eMail", "Telefono_Fijo", "Telefono_Celular",
                "Bit_Renta", "Bit_Datos", "Login_Usuario", "Clave_Usuario")).ToList();
            var ids = l.Select(f => f.Int("Id_Residente")).ToHashSet();
            return Api.DataSet(l, Db.Tabla("Residente_Archivo").Where(a => ids.Contains(a.Int("Id_Residente"))),
                Db.Tabla("Residente_Foto").Where(a => ids.Contains(a.Int("Id_Residente"))));
        }

        /// <summary>What Clases/Correo.cs puts in a mail: the resident, the address in lines, the colony.</summary>
        private static Fila DatosCorreo(Fila p)
        {
            Fila r = Db.Buscar("Residencia", "Id_Residencia", p.Int("Id_Residencia")) ?? new Fila();
            Fila c = Db.Buscar("Colonia", "Id_Colonia", p.Int("Id_Colonia")) ?? new Fila();
            return new Fila
            {
                ["eMail"] = p.Str("eMail"), ["Nombre"] = string.Join(" ", p.Str("Nombre"), p.Str("Ap_Paterno"), p.Str("Ap_Materno")).Trim(),
                ["dir01"] = r.Str("Desc_Residencia"), ["dir02"] = c.Str("Nom_Colonia"),
                ["dir03"] = (c.Str("Ciudad_Colonia") + ", " + c.Str("Estado_Colonia") + " " + c.Str("CP_Colonia")).Trim(),
                ["dir04"] = r.Str("Codigo_Residencia"), ["Nom_Colonia"] = c.Str("Nom_Colonia")
            };
        }

        // The body of each kind of mail (Id_Cnsc_TipoCorreo), filled with the @@fields of ListaCampos.
        private static readonly Dictionary<int, string> plantillas = new()
        {
            [1] = "<p>Hola @@Nombre:</p><p>Tu acceso a ZallaZa fue autorizado; ya puedes entrar con tu usuario y clave.</p><p>@@Dir_01<br>@@Dir_02<br>@@Dir_03</p><p><a href=/Acceso/VerificarCorreo?Code=@@GUID>Verifica tu correo</a></p><p>@@Fecha</p>",
            [2] = "<p>Hola @@Nombre:</p><p>Tu solicitud de acceso a ZallaZa para @@Dir_01, @@Dir_02 fue rechazada. Consulta a la administracion de tu colonia.</p><p>@@Fecha</p>",
            [3] = "<p>Hola @@Nombre:</p><p>Se registro tu pago de @@Importe del periodo @@Periodo en @@Colonia (@@Dir_01).</p><p>@@Fecha</p>",
            [4] = "<p>Hola @@Nombre:</p><p>Para restablecer tu clave de ZallaZa usa el codigo @@GUID.</p><p>@@Fecha</p>",
            [5] = "<p>Hola @@Nombre:</p><p>Tu pago de @@Importe del periodo @@Periodo en @@Colonia (@@Dir_01) fue RECHAZADO.</p><p>@@Fecha</p>"
        };

        // I: the body of the mail, answered as {"Table":[{"Cuerpo":"..."}]} text that CorreoDB.Envia_Correo cuts out; C: verifies the mail of GUID.
        private static string AdmCorreo(JsonObject req)
        {
            switch (req.Cve())
            {
                case "I":
                    if (!plantillas.TryGetValue(req.Int("Id_Cnsc_TipoCorreo"), out string texto)) throw new Exception("No existe el tipo de correo " + req.Int("Id_Cnsc_TipoCorreo"));
                    string guid = Guid.NewGuid().ToString("N");
                    Db.Insertar("Correo", "Id_Correo", new Fila { ["eMail"] = req.Str("eMail"), ["GUID"] = guid, ["Id_Cnsc_TipoCorreo"] = req.Int("Id_Cnsc_TipoCorreo"), ["Bit_Verificado"] = false });
                    foreach (string campo in (req.Str("ListaCampos") + "|@@GUID=" + guid).Split('|').OrderByDescending(c => c.IndexOf('=')))
                        if (campo.Contains('=')) texto = texto.Replace(campo[..campo.IndexOf('=')], campo[(campo.IndexOf('=') + 1)..]);
                    return "{\"Table\":[{\"Cuerpo\":\"" + texto + "\"}]}";
                case "C":
                    Fila correo = Db.Tabla("Correo").FirstOrDefault(f => f.Str("GUID") == req.Str("GUID"));
                    if (correo == null) return null; // an unknown code fails the call: the only failure CorreoDB.Verificar_Correo_Usuario tells apart
                    correo["Bit_Verificado"] = true;
                    return Api.Ok();
            }
            return Api.Error("operacion desconocida " + req.Cve());
        }
    }
}
