/*
 * Holds one charge type with Bit_Aut kept both as bool add and mod pairs and as string chk pairs.
 */
namespace zallaza.Models
{
    public class Tipo_Cargo
    {
        public int Id_TipoCargo { get; set; }
        public int Id_TipoCargo_mod { get; set; }
        public string Desc_TipoCargo { get; set; }
        public string Abrev_TipoCargo { get; set; }
        public bool Bit_Aut_add { get; set; }
        public bool Bit_Aut_mod { get; set; }
        public string chkBit_Aut_add { get; set; }
        public string chkBit_Aut_mod { get; set; }
        /// <summary>
        /// Automatico is a separate string, not derived from the bool or chk fields.
        /// </summary>
        public string Automatico { get; set; }

    }
}
