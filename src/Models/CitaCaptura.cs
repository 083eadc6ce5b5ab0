/*
 * Holds the captured fields of one Cita, keeping Fec_Cita and Hora_Cita as strings rather than the
 * DateTime used in Cita.
 */
using System.Web;

namespace zallaza.Models
{
    public class CitaCaptura
    {
        public int Id_Residente { get; set; }
        public int Id_Cita { get; set; }
        public int Id_TipoCita { get; set; }
        public string Desc_TipoCita { get; set; }
        public string Fec_Cita { get; set; }
        public string Hora_Cita { get; set; }
        public string Desc_Motivo { get; set; }
    }
}
