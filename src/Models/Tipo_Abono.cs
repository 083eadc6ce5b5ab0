/*
 * Holds one payment type's id, a _mod id copy, description and abbreviation.
 */
namespace zallaza.Models
{
    public class Tipo_Abono
    {
        public int Id_TipoAbono { get; set; }
        public int Id_TipoAbono_mod { get; set; }
        public string Desc_TipoAbono { get; set; }
        public string Abrev_TipoAbono { get; set; }

    }
}
