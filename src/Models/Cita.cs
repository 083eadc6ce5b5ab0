/*
 * Holds one Cita with its colony, residence, resident, type, date, hour, reason and display texts,
 * as plain properties with no logic.
 */
using System;
using System.Web;

namespace zallaza.Models
{
    public class Cita
    {
        public int Id_Colonia { get; set; }
        public int Id_Residencia { get; set; }
        public int Id_Residente { get; set; }
        public int Id_Cita { get; set; }
        public int Id_Cita_mod { get; set; }
        public int Id_TipoCita { get; set; }
        public string Desc_TipoCita { get; set; }
        /// <summary>
        /// Fec_Cita and Hora_Cita are separate DateTime values; nothing here merges them into one
        /// moment.
        /// </summary>
        public DateTime Fec_Cita { get; set; }
        public DateTime Hora_Cita { get; set; }
        public string Desc_Motivo { get; set; }
        /// <summary>
        /// Bit_Terminada is a string, unlike the Bit_ flags kept as bool elsewhere.
        /// </summary>
        public string Bit_Terminada { get; set; }
        public int Con_Arribos { get; set; }
        public string Nom_Persona { get; set; }
        public string texto_vigencia { get; set; }
        public string Archivo { get; set; }
        public string Texto { get; set; }
    }
}
