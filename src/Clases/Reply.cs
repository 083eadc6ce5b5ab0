using Newtonsoft.Json.Linq;
using System.Web;

namespace zallaza.Clases
{
    public class Reply
    {
        /// <summary>
        /// RequestWebApi sets 1 on success and 0 on failure; data stays null on failure.
        /// </summary>
        public int result { get; set; } //Resultado de la Operación (CodError)
        public object data { get; set; } //Datos recibidos de la Operación
        public string message { get; set; } //Mensaje sobre el Resultado de la Operación (CodMsj)

        public Reply()
        {
            result = 0;
            message = "";
        }
    }

}
