/*
 * Holds one Activo row: its ids, the Id_Colonia it belongs to, a description and two image
 * strings, with no logic.
 */
using System.Web;

namespace zallaza.Models
{
    public class Activo
    {
        public int Id_Activo { get; set; }
        public int Id_Activo_mod { get; set; }
        public int Id_Colonia { get; set; }
        public string Desc_Activo { get; set; }
        public string Archivos_IMG_add { get; set; }
        public string Archivos_IMG_mod { get; set; }
    }
}
