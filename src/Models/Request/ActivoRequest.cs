/*
 * Carries one asset operation: oEntrada, user, Cve_Operacion, asset id, colonia, description and
 * the Archivos_IMG string.
 */
namespace zallaza.Models.Request
{
    public class ActivoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Activo { get; set; }
        public int Id_Colonia { get; set; }
        public string Desc_Activo { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
