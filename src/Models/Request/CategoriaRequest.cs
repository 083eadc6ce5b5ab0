/*
 * Carries one category operation: oEntrada, user, Cve_Operacion, id, description, abbreviation and
 * the Archivos_IMG string.
 */
namespace zallaza.Models.Request
{
    public class CategoriaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Categoria { get; set; }
        public string Desc_Categoria { get; set; }
        public string Abrev_Categoria { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
