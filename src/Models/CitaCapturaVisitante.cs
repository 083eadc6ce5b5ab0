/*
 * Holds one visitor's name, Celular and eMail for the Cita named by Id_Cita.
 */
using System.Web;

namespace zallaza.Models
{
    public class CitaCapturaVisitante
    {
        public int Id_Cita { get; set; }
        public string Nom_Persona { get; set; }
        public string Celular { get; set; }
        public string eMail { get; set; }
    }
}
