/*
 * Carries one label operation: oEntrada, user, Cve_Operacion, id, description, abbreviation,
 * color, category and images.
 */
namespace zallaza.Models.Request
{
    public class EtiquetaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Etiqueta { get; set; }
        public string Desc_Etiqueta { get; set; }
        public string Abrev_Etiqueta { get; set; }
        /// <summary>
        /// Color_Etiqueta is a free string; nothing here checks its format.
        /// </summary>
        public string Color_Etiqueta { get; set; }
        public int Id_Categoria { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
