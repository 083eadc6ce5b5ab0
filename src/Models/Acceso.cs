/*
 * Gathers Usuario and Clave strings, a session number, role flags, resident and residence data and
 * a Mensaje text in one property bag with no logic, so it can carry the result of a user lookup in
 * a single object.
 */
using System.Web;

namespace zallaza.Models
{
    public class Acceso
    {
        public string Usuario { get; set; } 
        public string Clave { get; set; } 
        /// <summary>
        /// Int ids default to 0 when unset, which a reader can't tell apart from a real id of 0.
        /// </summary>
        public int Id_Num_cnxSesion { get; set; } 
        public int Id_Usuario { get; set; } 
        /// <summary>
        /// Every Bit_ flag is an independent bool defaulting to false; nothing here keeps them
        /// exclusive, so one object can hold several roles or none.
        /// </summary>
        public bool Bit_Admin_Gral { get; set; } 
        public bool Bit_Admin_Col { get; set; } 
        public int Id_Colonia { get; set; } 
        public bool Bit_Residente { get; set; } 
        public bool Bit_Caseta { get; set; } 
        public bool Bit_Usuario_Maestro { get; set; } 
        public bool Bit_Autorizado { get; set; } 
        public bool Bit_Rechazado { get; set; }
        public int Id_Residente { get; set; }
        public string Nombre { get; set; }
        public string Ap_Paterno { get; set; }
        public string Ap_Materno { get; set; }
        public string eMail { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        public int Id_Residencia { get; set; }
        public bool Bit_CambioClave { get; set; }
        public bool Bit_Activo { get; set; }
        /// <summary>
        /// Existe is false on any object nobody filled in.
        /// </summary>
        public bool Existe { get; set; }
        public string Desc_Residencia { get; set; }
        public int Codigo_Residencia { get; set; }
        public int Id_TipoColonia { get; set; }
        public string Mensaje { get; set; }
        public string Nom_Colonia { get; set; }
    }
}
