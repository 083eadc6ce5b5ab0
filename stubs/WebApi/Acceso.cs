// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace WebApiStub
{
    /// <summary>api/Acceso: log-in, the user's data, password change and log-out; the seed's administrator.</summary>
    public static class Acceso
    {
        public static void Registrar()
        {
            Db.Insertar("Usuario", "Id_Usuario", new Fila
            {
                ["Login_Usuario"] = "admin", ["Clave_Usuario"] = Encriptar("admin123"), ["eMail"] = "admin@zallaza.local",
                ["Nombre"] = "Administrador", ["Ap_Paterno"] = "General", ["Ap_Materno"] = "",
                ["Telefono_Fijo"] = "", ["Telefono_Celular"] = "", ["Id_Colonia"] = 0, ["Id_Residente"] = 0, ["Id_Residencia"] = 0,
                ["Bit_Admin_Gral"] = true, ["Bit_Admin_Col"] = false, ["Bit_Residente"] = false, ["Bit_Caseta"] = false,
                ["Bit_Usuario_Maestro"] = false, ["Bit_Autorizado"] = true, ["Bit_Rechazado"] = false, ["Bit_Activo"] = true, ["Bit_CambioClave"] = true
            });

            Api.Handlers["Acceso/ValidaAcceso"] = ValidaAcceso;
            Api.Handlers["Acceso/ValidaAccesoMaestro"] = ValidaAccesoMaestro;
            Api.Handlers["Acceso/DatosUsuario_pUP"] = req => Api.DataSet(new[] { DatosUsuario(req.Usuario() ?? throw new Exception("El usuario no existe")) });
            Api.Handlers["Acceso/DatosUsuario_x_Sesion_pUP"] = req =>
            {
                Fila sesion = Db.Buscar("cnxSesion", "Id_Num_cnxSesion", req.Int("Sesion"));
                if (sesion == null || !sesion.Bool("Activa") || sesion.Int("Id_Usuario") != req.Int("Id_Usuario"))
                    throw new Exception("La sesion no esta activa");
                Fila datos = DatosUsuario(req.Usuario());
                datos["Id_Num_cnxSesion"] = sesion.Int("Id_Num_cnxSesion");
                return Api.DataSet(new[] { datos });
            };
            Api.Handlers["Acceso/CambioClave"] = req =>
            {
                Fila u = req.Usuario() ?? throw new Exception("El usuario no existe");
                u["Clave_Usuario"] = req.Str("Clave_Usuario");
                u["Bit_CambioClave"] = true;
                return Api.Ok();
            };
            Api.Handlers["Acceso/SalidaSistema"] = req =>
            {
                Fila sesion = Db.Buscar("cnxSesion", "Id_Num_cnxSesion", req.Int("Sesion"));
                if (sesion != null) sesion["Activa"] = false;
                return Api.Ok();
            };
        }

        /// <summary>The user by log-in name or e-mail.</summary>
        public static Fila PorLogin(string usuario) =>
            Db.Tabla("Usuario").FirstOrDefault(u => u.Str("Login_Usuario") == usuario || u.Str("eMail") == usuario);

        // Sesion:Ambiente:Id_Usuario:Admin_Gral:Admin_Col:Id_Colonia:Residente:Caseta:Maestro:Autorizado:Rechazado:Mensaje:Activo
        private static string ValidaAcceso(JsonObject req)
        {
            Fila u = PorLogin(req.Str("Usuario"));
            if (u == null || u.Str("Clave_Usuario") != req.Str("Clave"))
                return "0:1:0:False:False:0:False:False:False:False:False:El usuario o la clave son incorrectos:0";
            int sesion = Db.Insertar("cnxSesion", "Id_Num_cnxSesion", new Fila { ["Id_Usuario"] = u.Int("Id_Usuario"), ["Activa"] = true });
            return string.Join(":", sesion, 1, u.Int("Id_Usuario"), u.Bool("Bit_Admin_Gral"), u.Bool("Bit_Admin_Col"), u.Int("Id_Colonia"),
                u.Bool("Bit_Residente"), u.Bool("Bit_Caseta"), u.Bool("Bit_Usuario_Maestro"), u.Bool("Bit_Autorizado"), u.Bool("Bit_Rechazado"),
                "", u.Bool("Bit_Activo") ? 1 : 0);
        }

        // Id_Residencia:Existe:Bit_CambioClave:Bit_Activo:Desc_Residencia:Codigo_Residencia; the master's password comes plain
        private static string ValidaAccesoMaestro(JsonObject req)
        {
            Fila u = PorLogin(req.Str("Usuario"));
            if (u == null || !u.Bool("Bit_Usuario_Maestro") || u.Str("Clave_Usuario") != Encriptar(req.Str("Clave")))
                return "0:0:False:False::0";
            Fila r = Db.Buscar("Residencia", "Id_Residencia", u.Int("Id_Residencia"));
            return string.Join(":", u.Int("Id_Residencia"), 1, u.Bool("Bit_CambioClave"), u.Bool("Bit_Activo"),
                r?.Str("Desc_Residencia") ?? "", r?.Int("Codigo_Residencia") ?? 0);
        }

        private static Fila DatosUsuario(Fila u)
        {
            Fila c = Db.Buscar("Colonia", "Id_Colonia", u.Int("Id_Colonia"));
            Fila d = u.Con("Id_Usuario", "Id_Colonia", "Bit_Admin_Gral", "Bit_Admin_Col", "Bit_Residente", "Bit_Caseta", "Id_Residente",
                "Nombre", "Ap_Paterno", "Ap_Materno", "eMail", "Telefono_Fijo", "Telefono_Celular");
            d["Id_TipoColonia"] = c?.Int("Id_TipoColonia") ?? 0;
            d["Nom_Colonia"] = c?.Str("Nom_Colonia") ?? "";
            return d;
        }

        /// <summary>The application's own cipher for passwords (Encriptar_DesEncriptar.CCryptorEngine), with the same key.</summary>
        public static string Encriptar(string texto)
        {
            using var tdes = TripleDES.Create();
            byte[] llave = MD5.HashData(Encoding.UTF8.GetBytes("<ENCRYPTION_KEY>"));
            tdes.Key = llave.Concat(llave.Take(8)).ToArray(); // the 16-byte key as K1 K2 K1
            return Convert.ToBase64String(tdes.EncryptEcb(Encoding.UTF8.GetBytes(texto), PaddingMode.PKCS7));
        }
    }
}
