/*
 * Holds one Aviso row with a name, title, text, footer, an FEV string and two image paths, with no
 * logic.
 */
using System.Web;

namespace zallaza.Models
{
    public class cons_Aviso
    {
        public int Id_Aviso { get; set; }
        public string Nombre { get; set; }
        public string Titulo_Aviso { get; set; }
        public string Desc_Aviso { get; set; }
        public string PiePagina_Aviso { get; set; }
        public string FEV_Aviso { get; set; }
        /// <summary>
        /// There are exactly two image path slots; a third image has nowhere to go.
        /// </summary>
        public string Ruta_Imagen_01 { get; set; }
        public string Ruta_Imagen_02 { get; set; }
    }
}
