/*
 * Property bag for one residence operation, chosen by Cve_Operacion, carrying the usual entry data
 * and user id. It does no validation.
 */
namespace zallaza.Models.Request
{
    public class ResidenciaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Residencia { get; set; }
        public int Id_Colonia { get; set; }
        public string Desc_Residencia { get; set; }
        public string Codigo_Residencia { get; set; }
        public string Calle { get; set; }
        public string No_Interno { get; set; }
        public string No_Externo { get; set; }
        public string No_Piso { get; set; }
        public string No_Dpto { get; set; }
        /// <summary>
        /// Bit_Renta is a bool here but an int in ResidenteRequest, so code copying between the two
        /// must convert it.
        /// </summary>
        public bool Bit_Renta { get; set; }
    }
}
