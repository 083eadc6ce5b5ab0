/*
 * Holds one Colonia with its type, name, description, city, state, decimal Imp_Inicial and postal
 * code, plus form and image strings for add and mod.
 */
using System.Web;

namespace zallaza.Models
{
    public class Colonia
    {
        public int Id_Colonia { get; set; }
        public int Id_TipoColonia { get; set; }
        public string Desc_TipoColonia { get; set; }
        public string Nom_Colonia { get; set; }
        public string Desc_Colonia { get; set; }
        public string Ciudad_Colonia { get; set; }
        public string Estado_Colonia { get; set; }
        public decimal Imp_Inicial { get; set; }
        public int CP_Colonia { get; set; }
        /// <summary>
        /// Archivos_IMG, cbTipoColonia and foto_IMG each come in add and mod pairs of plain
        /// strings; nothing here relates a pair.
        /// </summary>
        public string Archivos_IMG_add { get; set; }
        public string Archivos_IMG_mod { get; set; }
        public string cbTipoColoniaadd { get; set; }
        public string cbTipoColoniamod { get; set; }
        public int Id_Colonia_mod { get; set; }
        public string Foto { get; set; }
        public string foto_IMG_add { get; set; }
        public string foto_IMG_mod { get; set; }
    }
}
