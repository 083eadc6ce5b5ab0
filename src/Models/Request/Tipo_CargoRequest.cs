/*
 * Property bag for one Tipo_Cargo operation with the same shape as the other Tipo requests, plus
 * Bit_Aut as an int.
 */
namespace zallaza.Models.Request
{
    public class Tipo_CargoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_TipoCargo { get; set; }
        public string Desc_TipoCargo { get; set; }
        public string Abrev_TipoCargo { get; set; }
        public int Bit_Aut { get; set; }
    }
}
