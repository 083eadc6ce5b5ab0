/*
 * Carries one colonia operation: oEntrada, user, Cve_Operacion, id, type, name, description, city,
 * state, initial amount, CP_Colonia and images.
 */
namespace zallaza.Models.Request
{
    public class ColoniaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_TipoColonia { get; set; }
        public string Nom_Colonia { get; set; }
        public string Desc_Colonia { get; set; }
        public string Ciudad_Colonia { get; set; }
        public string Estado_Colonia { get; set; }
        /// <summary>
        /// Imp_Inicial is a double, unlike the decimal amounts in the charge requests.
        /// </summary>
        public double Imp_Inicial { get; set; }
        public int CP_Colonia { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
