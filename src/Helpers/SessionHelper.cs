/*
 * Keeps the signed-in user in the ASP.NET session under three keys: the pipe-separated session
 * string, optionally also in a 30-day HttpOnly cookie; the resolved Acceso; and a user list.
 * DatosEntrada returns the cached Acceso when one exists. Otherwise it splits the stored string,
 * asks AccesoBL to rebuild the Acceso and caches the result, so the cookie alone can restore a
 * session after the server session is gone.
 */
using System;
using System.Collections.Generic;
using System.Web;
using zallaza.BussinesLogic;
using zallaza.Models;
using zallaza.Models.Request;

namespace zallaza.Helpers
{
    /// <summary>
    /// Datos de la sesion del usuario: el Acceso con que entro y la cadena de sesion
    /// (Ambiente|Usuario|Clave|Aplicacion|Equipo|Sesion|Pantalla|Id_Usuario)
    /// </summary>
    public static class SessionHelper
    {
        private const string SesionUsuario = "SesionUsuario";
        private const string SesionAcceso = "SesionAcceso";
        private const string SesionUsuarios = "SesionUsuarios";

        public static void AddUserToSession(string usuario, bool recordar)
        {
            HttpContext.Current.Session[SesionUsuario] = usuario;
            if (recordar)
            {
                HttpCookie cookie = new HttpCookie(SesionUsuario, usuario);
                cookie.HttpOnly = true;
                cookie.Expires = DateTime.Now.AddDays(30);
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
        }

        public static string Usuario()
        {
            // The session wins over the cookie. A value read from the cookie is not copied back
            // into the session.
            string usuario = HttpContext.Current.Session[SesionUsuario] as string;
            if (usuario == null && HttpContext.Current.Request.Cookies[SesionUsuario] != null)
                usuario = HttpContext.Current.Request.Cookies[SesionUsuario].Value;
            return usuario;
        }

        public static void DatosGlobales(Acceso acceso)
        {
            HttpContext.Current.Session[SesionAcceso] = acceso;
        }

        public static void ActualizarSession(List<Usuarios> usuarios)
        {
            HttpContext.Current.Session[SesionUsuarios] = usuarios;
        }

        /// <summary>
        /// Acceso del usuario en sesion; null cuando nadie ha entrado
        /// </summary>
        public static Acceso DatosEntrada()
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null)
                return null;

            Acceso acceso = HttpContext.Current.Session[SesionAcceso] as Acceso;
            if (acceso != null)
                return acceso;

            string usuario = Usuario();
            string[] datos = usuario == null ? new string[0] : usuario.Split('|');
            // Exactly eight fields are required; any other count gives null. Field 0 is not
            // copied, so "X|ana|pw|1|PC1|42|Citas|7" gives Usuario "ana", Aplicacion 1, Sesion 42
            // and Id_Usuario 7. A non-numeric field 3, 5 or 7 throws FormatException here, outside
            // the try below.
            if (datos.Length != 8)
                return null;

            UsuarioRequest request = new UsuarioRequest
            {
                Usuario = datos[1],
                Clave = datos[2],
                Aplicacion = Convert.ToInt32(datos[3]),
                Equipo = datos[4],
                Sesion = Convert.ToInt32(datos[5]),
                Pantalla = datos[6],
                Id_Usuario = Convert.ToInt32(datos[7])
            };
            try
            {
                acceso = new AccesoBL().Datos_Usuario_x_Sesion(request);
            }
            catch (Exception)
            {
                return null; // la sesion ya no esta activa
            }
            acceso.Usuario = request.Usuario;
            acceso.Clave = request.Clave;
            // Caching the rebuilt Acceso means later calls return at the session check above,
            // without calling AccesoBL again.
            DatosGlobales(acceso);
            return acceso;
        }
    }
}
