/*
 * Holds one board position's id, description and abbreviation, each paired with a _mod copy so add
 * and edit values travel in one object.
 */
namespace zallaza.Models
{
    public class Puesto_Directivo
    {
        public int Id_PuestoDirectivo { get; set; }
        public int Id_PuestoDirectivo_mod { get; set; }
        public string Desc_PuestoDirectivo { get; set; }
        public string Desc_PuestoDirectivo_mod { get; set; }
        public string Abrev_PuestoDirectivo { get; set; }
        public string Abrev_PuestoDirectivo_mod { get; set; }

    }
}
