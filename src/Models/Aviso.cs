/*
 * Holds one Aviso with its title, body and footer text, validity dates, the Id_Colonia it targets
 * and form and image strings, with no behavior.
 */
using System.Web;

namespace zallaza.Models
{
    public class Aviso
    {
        public int Id_Aviso { get; set; }
        public int Id_Aviso_mod { get; set; }
        public string Titulo_Aviso { get; set; }
        public string Desc_Aviso { get; set; }
        public string PiePagina_Aviso { get; set; }
        /// <summary>
        /// FEV and FSV values, add and mod alike, are strings, so date format and order are left to
        /// the caller.
        /// </summary>
        public string FEV_Aviso { get; set; }
        public string FSV_Aviso { get; set; }
        public string FEV_Avisomod { get; set; }
        public string FSV_Avisomod { get; set; }
        public int Id_Colonia { get; set; }
        public string cbColoniaadd { get; set; }
        public string cbColoniamod { get; set; }
        public string Archivos_IMG_add { get; set; }
        public string Archivos_IMG_mod { get; set; }
    }
}
