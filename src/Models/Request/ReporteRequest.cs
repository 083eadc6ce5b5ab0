/*
 * Carries one report query: oEntrada, user, Cve_Operacion, a date range, a year and month, a
 * Caja_Chica flag and a combo value.
 */
using System;

namespace zallaza.Models.Request
{
    public class ReporteRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public DateTime Fec_Ini { get; set; }
        public DateTime Fec_Fin { get; set; }
        /// <summary>
        /// Año and Mes are int here, while Ingreso and Transferencia hold them as short.
        /// </summary>
        public int Año { get; set; }
        public int Mes { get; set; }
        public bool Bit_CajaChica { get; set; }
        public int Valor_Combo { get; set; }
    }
}
