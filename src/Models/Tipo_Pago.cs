/*
 * Holds one payment kind's id, a _mod id copy, description and abbreviation.
 */
namespace zallaza.Models
{
    public class Tipo_Pago
    {
        public int Id_TipoPago { get; set; }
        public int Id_TipoPago_mod { get; set; }
        public string Desc_TipoPago { get; set; }
        public string Abrev_TipoPago { get; set; }

    }
}
