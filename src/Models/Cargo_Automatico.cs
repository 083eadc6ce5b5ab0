/*
 * Holds one Cargo_Automatico rule: a date range, charge type, calendar and decimal amount, plus
 * form strings and mod copies of the dates.
 */
using System;
using System.Web;

namespace zallaza.Models
{
    public class Cargo_Automatico
    {
        public int Id_CargoAuto { get; set; }
        public int Id_CargoAuto_mod { get; set; }
        /// <summary>
        /// Id_FEV_Cargo is a DateTime despite its Id_ prefix.
        /// </summary>
        public DateTime Id_FEV_Cargo { get; set; }
        public DateTime FSV_Cargo { get; set; }
        public int Id_TipoCargo { get; set; }
        public int Id_Calendario { get; set; }
        public decimal Imp_Cargo { get; set; }
        public string cbTipoCargoadd { get; set; }
        public string cbTipoCargomod { get; set; }
        public string cbCalendarioadd { get; set; }
        public string cbCalendariomod { get; set; }
        /// <summary>
        /// Bit_Editable is an int, not a bool, so what counts as editable is up to the caller.
        /// </summary>
        public int Bit_Editable { get; set; }
        public DateTime Id_FEV_CargoMod { get; set; }
        public DateTime FSV_CargoMod { get; set; }
    }

}
