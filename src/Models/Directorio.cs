/*
 * Holds one directory row of a street address split into parts, a name and contact data, all as
 * text except Id_TipoColonia.
 */
using System.Web;

namespace zallaza.Models
{
    public class Directorio
    {
        public int Id_TipoColonia { get; set; }
        public string Calle { get; set; }
        /// <summary>
        /// Interior, exterior, floor and unit numbers are strings, so empty values and letters fit.
        /// </summary>
        public string No_Interno { get; set; }
        public string No_Externo { get; set; }
        public string No_Piso { get; set; }
        public string No_Dpto { get; set; }
        public string Nombre { get; set; }
        public string eMail { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
    }
}
