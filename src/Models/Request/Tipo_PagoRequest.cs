/*
 * Property bag for one Tipo_Pago operation: entry data, user id, operation code, and the type's
 * id, description and abbreviation.
 */
namespace zallaza.Models.Request
{
    public class Tipo_PagoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_TipoPago { get; set; }
        public string Desc_TipoPago { get; set; }
        public string Abrev_TipoPago { get; set; }
    }
}
