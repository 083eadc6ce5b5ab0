/*
 * Holds one Etiqueta with its description, abbreviation, color and Categoria, plus form and image
 * strings.
 */
using System.Web;

namespace zallaza.Models
{
    public class Etiqueta
    {
        public int Id_Etiqueta { get; set; }
        public int Id_Etiqueta_mod { get; set; }
        public string Desc_Etiqueta { get; set; }
        public string Abrev_Etiqueta { get; set; }
        /// <summary>
        /// Color_Etiqueta is kept as a string, so its format is up to the caller.
        /// </summary>
        public string Color_Etiqueta { get; set; }
        public int Id_Categoria { get; set; }
        public string cbCategoriaadd { get; set; }
        public string cbCategoriamod { get; set; }
        public string Archivos_IMG_add { get; set; }
        public string Archivos_IMG_mod { get; set; }
    }
}
