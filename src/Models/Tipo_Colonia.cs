/*
 * Holds one colonia type's id, a _mod id copy, description and abbreviation.
 */
namespace zallaza.Models
{
    public class Tipo_Colonia
    {
        public int Id_TipoColonia { get; set; }
        public int Id_TipoColonia_mod { get; set; }
        public string Desc_TipoColonia { get; set; }
        public string Abrev_TipoColonia { get; set; }

    }
}
