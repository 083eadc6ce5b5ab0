/*
 * Holds one row keyed by Id_Cita in which every date and hour is a string, with entry and exit
 * split into separate date and hour fields, and no logic.
 */
using System.Web;

namespace zallaza.Models
{
    public class BitacVisita
    {
        public int Id_Cita { get; set; }
        public string Fec_Cita { get; set; }
        public string Desc_TipoCita { get; set; }
        public string Nom_Persona { get; set; }
        public string Fec_Entrada { get; set; }
        public string Hora_Entrada { get; set; }
        public string Fec_Salida { get; set; }
        public string Hora_Salida { get; set; }
    }
}
