/*
 * Plain property bag with no logic. The Inicial and Final numbers are strings, so any parsing or
 * comparison of them happens wherever the request is read.
 */
namespace zallaza.Models.Request
{
    public class ResidenciaMasivaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public int Id_Colonia { get; set; }
        public string Calle { get; set; }
        public string No_Piso { get; set; }
        public string No_Externo_Inicial { get; set; }
        public string No_Externo_Final { get; set; }
        public string No_Dpto_Inicial { get; set; }
        public string No_Dpto_Final { get; set; }
    }
}
