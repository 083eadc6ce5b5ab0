/*
 * Carries one notice operation: oEntrada, user, Cve_Operacion, title, body, footer, two dates,
 * colonia and images.
 */
using System;

namespace zallaza.Models.Request
{
    public class AvisoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Aviso { get; set; }
        public string Titulo_Aviso { get; set; }
        public string Desc_Aviso { get; set; }
        public string PiePagina_Aviso { get; set; }
        /// <summary>
        /// Both dates stay DateTime.MinValue if the caller leaves them unset.
        /// </summary>
        public DateTime FEV_Aviso { get; set; }
        public DateTime FSV_Aviso { get; set; }
        public int Id_Colonia { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
