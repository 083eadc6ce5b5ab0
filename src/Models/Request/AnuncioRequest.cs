/*
 * Carries one listing operation: oEntrada, user, Cve_Operacion, then the listing's ids, texts,
 * footer, contact data, category and images.
 */
using System;

namespace zallaza.Models.Request
{
    public class AnuncioRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Anuncio { get; set; }
        public int Id_Colonia { get; set; }
        public int Id_Residente { get; set; }
        public string Titulo_Anuncio { get; set; }
        public string Desc_Anuncio { get; set; }
        public string PiePagina_Anuncio { get; set; }
        /// <summary>
        /// FEV_Anuncio and FSV_Anuncio are DateTime here while Marketplace keeps FEV_Anuncio as a
        /// string, so moving between them needs a conversion; unset, both stay DateTime.MinValue.
        /// </summary>
        public DateTime FEV_Anuncio { get; set; }
        public DateTime FSV_Anuncio { get; set; }
        public string Telefono_Contacto { get; set; }
        public string eMail_Contacto { get; set; }
        public int Id_Categoria { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
