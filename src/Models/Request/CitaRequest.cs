/*
 * Carries one Cita operation: oEntrada, user, Cve_Operacion, ids for the Cita, its type and
 * resident, date, time, reason, person name and images.
 */
using System;

namespace zallaza.Models.Request
{
    public class CitaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Cita { get; set; }
        public int Id_TipoCita { get; set; }
        public int Id_Residente { get; set; }
        public DateTime Fec_Cita { get; set; }
        public DateTime Hora_Cita { get; set; }
        public string Desc_Motivo { get; set; }
        /// <summary>
        /// Id_Cnsc_Cita is a key separate from Id_Cita, and both stay 0 when unset.
        /// </summary>
        public int Id_Cnsc_Cita { get; set; }
        public string Nom_Persona { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
