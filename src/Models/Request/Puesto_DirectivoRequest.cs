/*
 * Carries one position operation with id, description and abbreviation, without the _mod copies
 * Puesto_Directivo keeps.
 */
namespace zallaza.Models.Request
{
    public class Puesto_DirectivoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_PuestoDirectivo { get; set; }
        public string Desc_PuestoDirectivo { get; set; }
        public string Abrev_PuestoDirectivo { get; set; }
    }
}
