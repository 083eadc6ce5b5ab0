/*
 * Holds one expense row: a charge with its date split into year, month and day, an invoice with
 * supplier, number, concept and tax breakdown, and the file attached to it.
 */
namespace zallaza.Models
{
    public class rptGastosColonia
    {
        public int Id_Cnsc_Cargo { get; set; }
        public int Año { get; set; }
        public int Mes { get; set; }
        public int Dia { get; set; }
        public int Id_TipoCargo { get; set; }
        public decimal Imp_Cargo { get; set; }
        public int Id_Factura { get; set; }
        public int Id_Usuario { get; set; }
        public string RFC_Proveedor { get; set; }
        public string Desc_Proveedor { get; set; }
        public string No_Factura { get; set; }
        public string Clave_factura { get; set; }
        public string Desc_Concepto { get; set; }
        /// <summary>
        /// SubTotal, IEPS, IVA and Total are set separately, so nothing here checks that Total
        /// equals their sum.
        /// </summary>
        public decimal SubTotal { get; set; }
        public decimal IEPS { get; set; }
        public decimal IVA { get; set; }
        public decimal Total { get; set; }
        public int Id_Archivo { get; set; }
        public string Nom_Archivo { get; set; }
        public string Ruta_Archivo { get; set; }
        public int Id_Archivo_GD { get; set; }
        /// <summary>
        /// Bit_PDF, Bit_XML and Bit_Imagen are strings here, unlike the bools in ArchivoRequest, so
        /// they must be converted to fill one.
        /// </summary>
        public string Bit_PDF { get; set; }
        public string Bit_XML { get; set; }
        public string Bit_Imagen { get; set; }
        public string Referencia_Archivo { get; set; }
    }
}
