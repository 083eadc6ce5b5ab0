/*
 * Carries one Cargo_Automatico operation: oEntrada, user, Cve_Operacion, charge type, two dates,
 * calendar id, decimal amount and record id Id_CargoAuto.
 */
using System;

namespace zallaza.Models.Request
{
    public class Cargo_AutomaticoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_TipoCargo { get; set; }
        /// <summary>
        /// Id_FEV_Cargo is a DateTime despite its Id prefix.
        /// </summary>
        public DateTime Id_FEV_Cargo { get; set; }
        public DateTime FSV_Cargo { get; set; }
        public int Id_Calendario { get; set; }
        public decimal Imp_Cargo { get; set; }
        public int Id_CargoAuto { get; set; }
    }
}
