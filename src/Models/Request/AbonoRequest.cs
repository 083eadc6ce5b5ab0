/*
 * Carries one payment operation: the oEntrada envelope, the acting user, the Cve_Operacion key,
 * and the ids, dates, status, type, amounts, reference, notes and images of a payment and its
 * charge.
 */
using System;

namespace zallaza.Models.Request
{
    public class AbonoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Cnsc_Abono { get; set; }
        public int Id_Cnsc_Cargo { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_Residencia { get; set; }
        public DateTime Fec_Movimiento { get; set; }
        public int Id_TipoCargo { get; set; }
        /// <summary>
        /// Imp_Cargo and Imp_Abono are int here, unlike the decimal amounts in CargosRequest, so no
        /// fractional part fits in them.
        /// </summary>
        public int Imp_Cargo { get; set; }
        public bool Bit_Pagado { get; set; }
        public DateTime Fec_pago { get; set; }
        public int Id_Abono_Stat { get; set; }
        public int Id_TipoPago { get; set; }
        public int Imp_Abono { get; set; }
        public string Referencia { get; set; }
        public string Observaciones { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
