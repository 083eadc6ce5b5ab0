/*
 * Carries one board member operation: oEntrada, user, Cve_Operacion, position id, colonia, full
 * name, phones, email and images.
 */
namespace zallaza.Models.Request
{
    public class Mesa_DirectivaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        /// <summary>
        /// Unlike Mesa_Directiva, this has a single Id_PuestoDirectivo and Archivos_IMG with no add
        /// or mod copies.
        /// </summary>
        public int Id_PuestoDirectivo { get; set; }
        public int Id_Colonia { get; set; }
        public string Nombre_Completo { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        public string eMail { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
