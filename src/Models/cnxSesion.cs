/*
 * Holds one cnxSesion entry: session and activity numbers, equipment name, a form, a command, an
 * error text, flags and a date string.
 */
using System.Web;

namespace zallaza.Models
{
    public class cnxSesion
    {
        public int Id_Num_cnxSesion { get; set; }
        public int Ids_Num_cnxActv { get; set; }
        public string Nom_Equipo { get; set; }
        public string Forma_Base { get; set; }
        public string Desc_Comando { get; set; }
        public string Desc_Error { get; set; }
        /// <summary>
        /// Bit_Error and Bit_Encriptado are ints, not bools, so any integer fits.
        /// </summary>
        public int Bit_Error { get; set; }
        public int Bit_Encriptado { get; set; }
        public string Fec_Movto { get; set; }
    }
}
