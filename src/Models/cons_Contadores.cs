/*
 * Holds four int counters, each 0 until set, with no logic.
 */
using System.Web;

namespace zallaza.Models
{
    public class cons_Contadores
    {
        public int Cant_Aviso_Colonia { get; set; }
        public int Cant_Aviso_Residente { get; set; }
        public int Cant_Anuncio { get; set; }
        public int Cant_Usuarios_Pendietes { get; set; }
    }
}
