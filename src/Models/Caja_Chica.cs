/*
 * Holds one Caja_Chica setting: a validity range, a period, a decimal Imp_Maximo and form strings,
 * with separate date fields for the mod form.
 */
using System;
using System.Web;

namespace zallaza.Models
{
    public class Caja_Chica
    {

        public int Id_CajaChica { get; set; }
        public int Id_CajaChica_mod { get; set; }
        /// <summary>
        /// Id_FEV is a DateTime despite its Id_ prefix; unset, it and the other dates read as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Id_FEV { get; set; }
        public DateTime FSV { get; set; }
        public int Id_Periodo { get; set; }
        public decimal Imp_Maximo { get; set; }
        public string cbPeriodoadd { get; set; }
        public string cbPeriodomod { get; set; }
        /// <summary>
        /// Bit_Editable is an int, so any integer fits here.
        /// </summary>
        public int Bit_Editable { get; set; }
        public DateTime Id_FEVMod { get; set; }
        public DateTime FSVMod { get; set; }
    }
}
