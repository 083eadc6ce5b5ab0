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
            return request.Url.GetLeftPart(System.UriPartial.Authority) + request.ApplicationPath.TrimEnd('/');
        }

        public static string SendMail(string correoDestino, string asunto, string mensaje)
        {
            return new Correo().NetSendMail(correoDestino, asunto, mensaje);
        }
    }
}
