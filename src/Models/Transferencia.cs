/*
 * Holds one transfer between an origin and a destination account, shaped like Ingreso but with two
 * account names.
 */
using System;

namespace zallaza.Models
{
    public class Transferencia
    {
        public int IdTransferencia { get; set; }
        public string Nom_Cuenta_Origen { get; set; }
        public string Nom_Cuenta_Destino { get; set; }
        /// <summary>
        /// Año, Mes and Día are short and set apart from Fecha; nothing here keeps them equal to
        /// its parts.
        /// </summary>
        public short Año { get; set; }
        public short Mes { get; set; }
        public short Día { get; set; }
        public DateTime Fecha { get; set; }
        public string Concepto { get; set; }
        public decimal Importe { get; set; }
        public string Nota { get; set; }
        public DateTime Fec_Movto { get; set; }
        public int IdSubTransaccion { get; set; }
    }
}
