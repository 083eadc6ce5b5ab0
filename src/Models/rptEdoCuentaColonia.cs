/*
 * Holds one colonia account statement row: movement date as a string, charge and payment types, a
 * Caja_Chica marker, reference and four decimal amounts.
 */
namespace zallaza.Models
{
    public class rptEdoCuentaColonia
    {
        public int Id_Cnsc_EdoCta { get; set; }
        public string Fec_Movimiento { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_TipoCargo { get; set; }
        public string Desc_TipoCargo { get; set; }
        public int Id_TipoAbono { get; set; }
        public string Desc_TipoAbono { get; set; }
        public string Bit_CargoCajaChica { get; set; }
        public string Referencia { get; set; }
        /// <summary>
        /// Saldo_Inicial, Abono, Gasto and Saldo_Final are set separately; nothing here computes
        /// Saldo_Final from the others.
        /// </summary>
        public decimal Saldo_Inicial { get; set; }
        public decimal Abono { get; set; }
        public decimal Gasto { get; set; }
        public decimal Saldo_Final { get; set; }
    }
}
