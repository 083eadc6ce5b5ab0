/*
 * Holds one Cargo: residence, type, decimal amount, paid and cancel flags, a reference, and form
 * and image strings, as a property bag with no logic.
 */
using System;
using System.Web;

namespace zallaza.Models
{
    public class Cargos
    {
        public int Id_Cnsc_Cargo { get; set; } 
        public int Id_Cnsc_Cargo_mod { get; set; } 
        public int Id_Colonia { get; set; } 
        public int Id_Residencia { get; set; }
        public string Desc_Residencia { get; set; }
        /// <summary>
        /// Fec_Movimiento is a string while Fec_pago is a DateTime, so only the second reads as
        /// DateTime.MinValue when unset.
        /// </summary>
        public string Fec_Movimiento { get; set; } 
        public int Id_TipoCargo { get; set; } 
        public decimal Imp_Cargo { get; set; } 
        /// <summary>
        /// Bit_Pagado, Bit_CajaChica and Bit_Anulado all default to false.
        /// </summary>
        public bool Bit_Pagado { get; set; } 
        public DateTime Fec_pago { get; set; } 
        public bool Bit_CajaChica { get; set; } 
        public string Referencia { get; set; }
        public string cbResidenciaadd { get; set; }
        public string cbResidenciamod { get; set; }
        public string cbTipo_Cargoadd { get; set; }
        public string cbTipo_Cargomod { get; set; }
        /// <summary>
        /// Saldo_CajaChica is a string, not a decimal like Imp_Cargo.
        /// </summary>
        public string Saldo_CajaChica { get; set; } 
        public string Archivos_IMG_add { get; set; }
        public string Archivos_IMG_mod { get; set; }
        public bool Bit_Anulado { get; set; } 

    }
}
