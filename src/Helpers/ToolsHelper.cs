using System;
using System.IO;
using System.Web;
using zallaza.Clases;

namespace zallaza.Helpers
{
    public static class ToolsHelper
    {
        /// <summary>
        /// Direccion de la aplicacion tal como la pidio el navegador
        /// </summary>
        public static string UrlOriginal(HttpRequestBase request)
        {
            // Gives scheme, host and port as requested. A root ApplicationPath "/" trims to "", so
            // the result never ends in "/".
            return request.Url.GetLeftPart(System.UriPartial.Authority) + request.ApplicationPath.TrimEnd('/');
        }

        /// <summary>
        /// Nombre con que se guarda un archivo cargado: el prefijo, la fecha y hora completas y un folio unico, para que dos
        /// archivos no se encimen. Solo imagenes, documentos PDF y hojas de calculo, y con sesion salvo que la pantalla no la
        /// pida (pideSesion false); si no, lanza la excepcion.
        /// </summary>
        public static string NombreArchivo(string prefijo, string archivo, bool pideSesion = true)
        {
            string extension = Path.GetExtension(archivo).ToLowerInvariant();
            // The session is checked before the extension, so an expired session is reported even
            // for a disallowed file.
            if (pideSesion && SessionHelper.DatosEntrada() == null)
                throw new Exception("La sesión expiró, vuelva a entrar");
            // A name without an extension gives "" and is rejected.
            if (Array.IndexOf(new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".pdf", ".xls", ".xlsx" }, extension) < 0)
                throw new Exception("Tipo de archivo no permitido: " + extension);
            // Produces 17 time digits, then "_", then the first 8 of the 32 hex digits of a new
            // Guid.
            return prefijo + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + Guid.NewGuid().ToString("N").Substring(0, 8) + extension;
        }

        public static string SendMail(string correoDestino, string asunto, string mensaje)
        {
            return new Correo().NetSendMail(correoDestino, asunto, mensaje);
        }
    }
}
