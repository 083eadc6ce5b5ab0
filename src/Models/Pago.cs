/*
 * Joins one charge with one payment against it: amounts, types, status, reference, notes and
 * residence.
 */
namespace zallaza.Models
{
    public class Pago
    {
        public string Desc_TipoCargo { get; set; }
        /// <summary>
        /// Fecha and Fec_Abono are strings, and Id_Residencia is a string here while other models
        /// keep it as int.
        /// </summary>
        public string Fecha { get; set; }
        public int Id_Cnsc_Cargo { get; set; }
        public decimal Imp_Cargo { get; set; }
        public decimal Imp_Pago { get; set; }
        /// <summary>
        /// Imp_Saldo is set on its own; nothing here derives it from Imp_Cargo and Imp_Pago.
        /// </summary>
        public decimal Imp_Saldo { get; set; }
        public int Id_Cnsc_Abono { get; set; }
        public string Desc_AbonoStat { get; set; }
        public decimal Imp_Abono { get; set; }
        public string Desc_TipoAbono { get; set; }
        public string Fec_Abono { get; set; }
        public string Referencia { get; set; }
        public string Observaciones { get; set; }
        public string Id_Residencia { get; set; }
        public string Estatus { get; set; }
    }
}
