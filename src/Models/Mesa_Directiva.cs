/*
 * Holds one board member with contact details, pairing add and mod copies of the position and
 * image fields so one object can carry both forms.
 */
namespace zallaza.Models
{
    public class Mesa_Directiva
    {
        public int Id_PuestoDirectivo { get; set; }
        public int Id_PuestoDirectivo_mod { get; set; }
        public string Nombre_Completo { get; set; }
        public string Telefono_Celular { get; set; }
        public string Telefono_Fijo { get; set; }
        public string eMail { get; set; }

        /// <summary>
        /// cbPuesto_Directivoadd and cbPuesto_Directivomod are strings kept apart from the int ids
        /// above, and this class copies nothing between them.
        /// </summary>
        public string cbPuesto_Directivoadd { get; set; }
        public string cbPuesto_Directivomod { get; set; }
        public string Archivos_IMG_add { get; set; }
        public string Archivos_IMG_mod { get; set; }
    }
}
