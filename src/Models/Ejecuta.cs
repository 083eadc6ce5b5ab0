/*
 * Holds one row about a charge run: its type, colony, amount, a Leyenda, and the run time, date
 * and Bit_Ejecutado as strings.
 */
using System.Web;

namespace zallaza.Models
{
    public class Ejecuta
    {
        public int Id_TipoCargo { get; set; }
        /// <summary>
        /// Fecha_Hora_Ejecucion, Id_FEV_Cargo and Bit_Ejecutado are text, so nothing here parses
        /// them as dates or flags.
        /// </summary>
        public string Fecha_Hora_Ejecucion { get; set; }
        public string Nom_Colonia { get; set; }
        public string Desc_TipoCargo { get; set; }
        public string Id_FEV_Cargo { get; set; }
        public decimal Imp_Cargo { get; set; }
        public string Leyenda { get; set; }
        public string Bit_Ejecutado { get; set; }
    }
}
