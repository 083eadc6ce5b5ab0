/*
 * Holds one Categoria row: ids, a description, an abbreviation and two image strings, with no
 * logic.
 */
using System.Web;

namespace zallaza.Models
{
    public class Categoria
    {
        public int Id_Categoria { get; set; }
        public int Id_Categoria_mod { get; set; }
        public string Desc_Categoria { get; set; }
        public string Abrev_Categoria { get; set; }
        public string Archivos_IMG_add { get; set; }
        public string Archivos_IMG_mod { get; set; }
    }
}
