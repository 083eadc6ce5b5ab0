/*
 * Property bag for one Tipo_Cita operation with the same shape as the other Tipo requests, plus
 * Cant_Dias_Vig as an int.
 */
namespace zallaza.Models.Request
{
    public class Tipo_CitaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_TipoCita { get; set; }
        public string Desc_TipoCita { get; set; }
        public string Abrev_TipoCita { get; set; }
        public int Cant_Dias_Vig { get; set; }
    }
}
