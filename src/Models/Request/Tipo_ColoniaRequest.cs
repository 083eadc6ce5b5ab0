/*
 * Property bag for one Tipo_Colonia operation: entry data, user id, operation code, and the type's
 * id, description and abbreviation.
 */
namespace zallaza.Models.Request
{
    public class Tipo_ColoniaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_TipoColonia { get; set; }
        public string Desc_TipoColonia { get; set; }
        public string Abrev_TipoColonia { get; set; }
    }
}
