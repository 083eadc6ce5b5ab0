/*
 * Holds one income row: a payment linked to its charge and residence, its date split into year,
 * month and day plus Fec_Abono as a string, status, payment, charge and payment-type descriptions,
 * amount, reference, notes and attached file.
 */
namespace zallaza.Models
{
    public class rptIngresosColonia
    {
        public int Id_Cnsc_Abono { get; set; }
        public int Id_Cnsc_Cargo { get; set; }
        public int Id_Residencia { get; set; }
        public string Desc_Residencia { get; set; }
        public int Año { get; set; }
        public int Mes { get; set; }
        /// <summary>
        /// Año, Mes and Dia are ints set separately from Fec_Abono; nothing here keeps them in
        /// step.
        /// </summary>
        public int Dia { get; set; }
        public int Id_AbonoStat { get; set; }
        public string Desc_AbonoStat { get; set; }
        public int Id_TipoPago { get; set; }
        public string Desc_TipoPago { get; set; }
        public int Id_TipoCargo { get; set; }
        public string Desc_TipoCargo { get; set; }
        public int Id_TipoAbono { get; set; }
        public string Desc_TipoAbono { get; set; }
        public decimal Imp_Abono { get; set; }
        public string Fec_Abono { get; set; }
        public string Referencia { get; set; }
        public string Observaciones { get; set; }
        public int Id_Archivo { get; set; }
        public string Nom_Archivo { get; set; }
        public string Ruta_Archivo { get; set; }
        public int Id_Archivo_GD { get; set; }
        /// <summary>
        /// The file type flags are strings and Id_Archivo_GD is an int, while ArchivoRequest uses
        /// bools and a string id.
        /// </summary>
        public string Bit_PDF { get; set; }
        public string Bit_XML { get; set; }
        public string Bit_Imagen { get; set; }
        public string Referencia_Archivo { get; set; }
    }
}
