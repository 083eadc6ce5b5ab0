/*
 * Carries one person's Bit_Arribo and Bit_Salida markers for a Cita, stored as int rather than
 * bool, plus a name and an Archivos string.
 */
using System.Web;

namespace zallaza.Models
{
    public class ArriboSalida
    {
        public int Id_Cita { get; set; }
        public int Id_Cnsc_Cita { get; set; }
        public string Nom_Persona { get; set; }
        public int Bit_Arribo { get; set; }
        public int Bit_Salida { get; set; }
        public string Archivos { get; set; }
    }
}
