/*
 * Holds one Abono record as plain get/set properties with no logic: ids for the Abono and its
 * Cargo, amounts, dates, status text and raw form strings. Nothing checks that the fields agree,
 * so any rule between them is kept by the code that fills the object.
 */
using System;
using System.Web;

namespace zallaza.Models
{
    public class Abono
    {
        public int Id_Cnsc_Abono { get; set; }
        public int Id_Cnsc_Abono_mod { get; set; }
        public int Id_Cnsc_Cargo { get; set; }
        public int Id_Cnsc_Cargo_mod { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_Residencia { get; set; }
        /// <summary>
        /// Fec_Movimiento, Fec_pago and Fec_Abono are non-nullable DateTime, so an unset one reads
        /// as DateTime.MinValue, not null.
        /// </summary>
        public DateTime Fec_Movimiento { get; set; }
        public int Id_TipoCargo { get; set; }
        /// <summary>
        /// Imp_Cargo, Imp_Abono and Imp_Saldo are int and so hold whole numbers only.
        /// </summary>
        public int Imp_Cargo { get; set; }
        public bool Bit_Pagado { get; set; }
        public DateTime Fec_pago { get; set; }
        public int Id_Abono_Stat { get; set; }
        public int Id_TipoPago { get; set; }
        public int Imp_Abono { get; set; }
        public string Referencia { get; set; }
        public string Observaciones { get; set; }
        public int Imp_Saldo { get; set; }
        public string Estatus { get; set; }
        public DateTime Fec_Abono { get; set; }
        /// <summary>
        /// The cb and Archivos_IMG properties are strings, so whatever they carry stays text until
        /// a caller parses it.
        /// </summary>
        public string cbResidenciaadd { get; set; }
        public string cbResidenciamod { get; set; }
        public string cbTipo_Cargoadd { get; set; }
        public string cbTipo_Cargomod { get; set; }
        public string cbTipo_Pagoadd { get; set; }
        public string cbTipo_Pagomod { get; set; }
        public string Archivos_IMG_add { get; set; }
        public string Archivos_IMG_mod { get; set; }
        public string Con_Abonos { get; set; }
        public string Foto { get; set; }


    }
}
