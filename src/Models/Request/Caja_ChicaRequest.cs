/*
 * Carries one Caja_Chica operation: oEntrada, user, Cve_Operacion, two dates, a period id, a
 * decimal Imp_Maximo and the record id Id_CajaChica.
 */
using System;

namespace zallaza.Models.Request
{
    public class Caja_ChicaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }

        /// <summary>
        /// Id_FEV is a DateTime despite its Id prefix.
        /// </summary>
        public DateTime Id_FEV { get; set; }
        public DateTime FSV { get; set; }
        public int Id_Periodo { get; set; }
        public decimal Imp_Maximo { get; set; }
        public int Id_CajaChica { get; set; }
    }
}
