/*
 * Holds one Anuncio with its ids, owner, category, text, contact data and form strings, as plain
 * properties with no logic or checks.
 */
using System.Web;

namespace zallaza.Models
{
    public class Anuncio
    {

        public int Id_Anuncio { get; set; }
        public int Id_Anuncio_mod { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_Residente { get; set; }
        public string Titulo_Anuncio { get; set; }
        public string Desc_Anuncio { get; set; }
        public string PiePagina_Anuncio { get; set; }
        /// <summary>
        /// The four FEV and FSV dates are strings, not DateTime, so their format is whatever the
        /// caller writes and nothing here parses or compares them.
        /// </summary>
        public string FEV_Anuncio { get; set; }
        public string FSV_Anuncio { get; set; }
        public string FEV_Anunciomod { get; set; }
        public string FSV_Anunciomod { get; set; }
        public string Telefono_Contacto { get; set; }
        public string eMail_Contacto { get; set; }
        public int Id_Categoria { get; set; }
        public string cbCategoriaadd { get; set; }
        public string cbCategoriamod { get; set; }
        public string Archivos_IMG_add { get; set; }
        public string Archivos_IMG_mod { get; set; }

    }
}
