/*
 * Holds one residence: ids for itself, its colonia and colonia type, description, code, street and
 * unit numbers, and a rent flag.
 */
namespace zallaza.Models
{
    public class Residencia
    {
        public int Id_Residencia { get; set; }
        public int Id_Residencia_mod { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_TipoColonia { get; set; }
        public string Desc_Residencia { get; set; }
        public string Codigo_Residencia { get; set; }
        public string Calle { get; set; }
        /// <summary>
        /// Street, floor and unit numbers are strings, so values with letters fit.
        /// </summary>
        public string No_Interno { get; set; }
        public string No_Externo { get; set; }
        public string No_Piso { get; set; }
        public string No_Dpto { get; set; }
        /// <summary>
        /// Bit_Renta and Bit_Renta_mod are bools, while checkboxes and checkboxes_mod are strings
        /// this class never ties to them.
        /// </summary>
        public bool Bit_Renta { get; set; }
        public bool Bit_Renta_mod { get; set; }
        public string checkboxes { get; set; }
        public string checkboxes_mod { get; set; }
    }
}
