/*
 * Holds one Año and Mes row of decimal totals and amounts for Cargos and Abonos plus Porc_Avance;
 * nothing here derives Porc_Avance from the other fields.
 */
using System.Web;

namespace zallaza.Models
{
    public class Dashboard
    {
        public int Año { get; set; }
        public int Mes { get; set; }
        public decimal Total_Cargos { get; set; }
        public decimal Importe_Cargos { get; set; }
        public decimal Total_Abonos { get; set; }
        public decimal Importe_Abonos { get; set; }
        public decimal Porc_Avance { get; set; }
    }
}
