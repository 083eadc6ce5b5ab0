/*
 * Holds one Cita type with a _mod id copy, description, abbreviation and an int day count
 * Cant_Dias_Vig.
 */
namespace zallaza.Models
{
    public class Tipo_Cita
    {
        public int Id_TipoCita { get; set; }
        public int Id_TipoCita_mod { get; set; }
        public string Desc_TipoCita { get; set; }
        public string Abrev_TipoCita { get; set; }
        public int Cant_Dias_Vig { get; set; }
    }
}
