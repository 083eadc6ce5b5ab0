/*
 * Property bag for one Tipo_Abono operation: entry data, user id, operation code, and the type's
 * id, description and abbreviation.
 */
namespace zallaza.Models.Request
{
    public class Tipo_AbonoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_TipoAbono { get; set; }
        public string Desc_TipoAbono { get; set; }
        public string Abrev_TipoAbono { get; set; }
    }
}
