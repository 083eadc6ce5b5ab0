/*
 * Holds one row keyed by Id_Cita in which every other field, including date, hour and counts, is
 * text.
 */
using System.Web;

namespace zallaza.Models
{
    public class cons_Bitacora_Visitas
    {
        public int Id_Cita { get; set; }
        public string Fec_Cita { get; set; }
        public string Hora_Cita { get; set; }
        public string Residencia { get; set; }
        public string Residente { get; set; }
        public string TipoCita { get; set; }
        public string Motivo { get; set; }
        /// <summary>
        /// Terminada, Visitantes, Llegaron and Salieron are strings, so any number they hold must
        /// be parsed before use.
        /// </summary>
        public string Terminada { get; set; }
        public string Visitantes { get; set; }
        public string Llegaron { get; set; }
        public string Salieron { get; set; }
    }
}
