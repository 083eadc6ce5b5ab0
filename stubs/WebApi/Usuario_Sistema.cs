// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>
    /// api/Usuario_Sistema/Usuario_Sistema_pUP: the colony's system users, rows of "Usuario" (so they log in);
    /// L all of the sender's colony, LC its guard booth users (with Texto_Acceso, the badge's code without the
    /// password), LP / LPC one by uId_Usuario, I / U / D, FF the photos and GF the badge.
    /// Each list answers the users, then their files, photos and badges (Id_Usuario, Ruta_Archivo).
    /// </summary>
    public static class Usuario_Sistema
    {
        public static void Registrar()
        {
            Api.Handlers["Usuario_Sistema/Usuario_Sistema_pUP"] = req =>
            {
                int id = req.Int("uId_Usuario");
                switch (req.Cve())
                {
                    case "L": return Lista(req, Db.Tabla("Usuario").Where(u => req.Colonia() == 0 || u.Int("Id_Colonia") == req.Colonia()), false);
                    case "LC": return Lista(req, Db.Tabla("Usuario").Where(u => u.Bool("Bit_Caseta") && (req.Colonia() == 0 || u.Int("Id_Colonia") == req.Colonia())), true);
                    case "LP": return Lista(req, Db.Tabla("Usuario").Where(u => u.Int("Id_Usuario") == id), false);
                    case "LPC": return Lista(req, Db.Tabla("Usuario").Where(u => u.Int("Id_Usuario") == id && u.Bool("Bit_Caseta")), false);
                    case "I":
                        if (req.Str("Login_Usuario") == "") throw new Exception("Falta el usuario");
                        if (Acceso.PorLogin(req.Str("Login_Usuario")) != null) throw new Exception("El usuario ya existe");
                        var nuevo = Copiar(req, new Fila
                        {
                            ["Id_Residente"] = 0, ["Id_Residencia"] = 0, ["Bit_Usuario_Maestro"] = false,
                            ["Bit_Autorizado"] = true, ["Bit_Rechazado"] = false, ["Bit_Activo"] = true, ["Bit_CambioClave"] = true
                        });
                        id = Db.Insertar("Usuario", "Id_Usuario", nuevo);
                        Imagenes.Guardar("Usuario_Archivo", "Id_Usuario", id, req.Str("Archivos_IMG"));
                        return Api.DataSet(new[] { new Fila { ["Id_Usuario"] = id } });
                    case "U":
                        Fila u = Db.Buscar("Usuario", "Id_Usuario", id) ?? throw new Exception("No existe el usuario " + id);
                        Fila otro = Acceso.PorLogin(req.Str("Login_Usuario"));
                        if (otro != null && otro != u) throw new Exception("El usuario ya existe");
                        Copiar(req, u);
                        Imagenes.Guardar("Usuario_Archivo", "Id_Usuario", id, req.Str("Archivos_IMG"));
                        return Api.Ok();
                    case "D":
                        if (Db.Tabla("Usuario").RemoveAll(f => f.Int("Id_Usuario") == id) == 0) throw new Exception("No existe el usuario " + id);
                        foreach (string t in new[] { "Usuario_Archivo", "Usuario_Foto", "Usuario_Gafete" }) Imagenes.Guardar(t, "Id_Usuario", id, "");
                        return Api.Ok();
                    case "FF": Imagenes.Guardar("Usuario_Foto", "Id_Usuario", id, req.Str("Archivos_IMG")); return Api.Ok();
                    case "GF": Imagenes.Guardar("Usuario_Gafete", "Id_Usuario", id, req.Str("Archivos_IMG")); return Api.Ok();
                }
                return Api.Error("operacion desconocida " + req.Cve());
            };
        }

        private static Fila Copiar(JsonObject req, Fila u)
        {
            foreach (string c in new[] { "Login_Usuario", "Clave_Usuario", "Nombre", "Ap_Paterno", "Ap_Materno", "eMail", "Telefono_Fijo", "Telefono_Celular" })
                u[c] = req.Str(c);
            foreach (string c in new[] { "Bit_Admin_Gral", "Bit_Admin_Col", "Bit_Residente", "Bit_Caseta" })
                u[c] = req.Bool(c);
            u["Id_Cnsc_Puesto"] = req.Int("Id_Cnsc_Puesto");
            u["Id_Colonia"] = req.Int("Id_Colonia") != 0 ? req.Int("Id_Colonia") : req.Colonia();
            return u;
        }

        private static string Lista(JsonObject req, IEnumerable<Fila> usuarios, bool caseta)
        {
            var filas = usuarios.Select(u =>
            {
                Fila f = u.Con("Login_Usuario", "Clave_Usuario", "Bit_Admin_Gral", "Bit_Admin_Col", "Bit_Residente", "Bit_Caseta",
                    "Nombre", "Ap_Paterno", "Ap_Materno", "eMail", "Telefono_Fijo", "Telefono_Celular");
                f["uId_Usuario"] = u.Int("Id_Usuario");
                f["Nom_Puesto"] = Db.Buscar("Puesto_Directivo", "Id_PuestoDirectivo", u.Int("Id_Cnsc_Puesto"))?.Str("Desc_PuestoDirectivo") ?? "";
                f["Nom_Colonia"] = Db.Buscar("Colonia", "Id_Colonia", u.Int("Id_Colonia"))?.Str("Nom_Colonia") ?? "";
                // the code that AccesoController.Acceso_Vigilante reads: USUARIO|idresidencia|email|clave (the app appends the password)
                if (caseta) f["Texto_Acceso"] = "USUARIO|" + u.Int("Id_Residencia") + "|" + (u.Str("eMail") != "" ? u.Str("eMail") : u.Str("Login_Usuario")) + "|";
                return f;
            }).ToList();
            var ids = filas.Select(f => f.Int("uId_Usuario")).ToHashSet();
            IEnumerable<Fila> De(string tabla) => Db.Tabla(tabla).Where(f => ids.Contains(f.Int("Id_Usuario")));
            return Api.DataSet(filas, De("Usuario_Archivo"), De("Usuario_Foto"), De("Usuario_Gafete"));
        }
    }
}
