/*
 * Holds one Empleado with name, contact data, an INE description, a residence, and working days
 * for the add and mod forms. Each weekday appears four times: as a bool and as a chk string, for
 * add and for mod, which makes 28 day properties. The class has no logic, so nothing keeps a bool,
 * its chk string, Dias and the other day fields in step; the code that fills the object must keep
 * them consistent.
 */
using System.Web;

namespace zallaza.Models
{
    public class Empleado
    {
        public int Id_Empleado { get; set; }
        public int Id_Empleado_mod { get; set; }
        public string Nombre { get; set; }
        public string Ap_Paterno { get; set; }
        public string Ap_Materno { get; set; }
        public string eMail { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        public string Desc_INE { get; set; }
        /// <summary>
        /// The seven add bools all default to false, so an unset object has no working days.
        /// </summary>
        public bool Bit_Lunes_add { get; set; }
        public bool Bit_Martes_add { get; set; }
        public bool Bit_Miercoles_add { get; set; }
        public bool Bit_Jueves_add { get; set; }
        public bool Bit_Viernes_add { get; set; }
        public bool Bit_Sabado_add { get; set; }
        public bool Bit_Domingo_add { get; set; }
        /// <summary>
        /// The mod bools are separate from the add bools; setting one set leaves the other
        /// untouched.
        /// </summary>
        public bool Bit_Lunes_mod { get; set; }
        public bool Bit_Martes_mod { get; set; }
        public bool Bit_Miercoles_mod { get; set; }
        public bool Bit_Jueves_mod { get; set; }
        public bool Bit_Viernes_mod { get; set; }
        public bool Bit_Sabado_mod { get; set; }
        public bool Bit_Domingo_mod { get; set; }
        /// <summary>
        /// The chk strings carry the same days as text; a value here does not change the matching
        /// bool.
        /// </summary>
        public string chkBit_Lunes_add { get; set; }
        public string chkBit_Martes_add { get; set; }
        public string chkBit_Miercoles_add { get; set; }
        public string chkBit_Jueves_add { get; set; }
        public string chkBit_Viernes_add { get; set; }
        public string chkBit_Sabado_add { get; set; }
        public string chkBit_Domingo_add { get; set; }
        public string chkBit_Lunes_mod { get; set; }
        public string chkBit_Martes_mod { get; set; }
        public string chkBit_Miercoles_mod { get; set; }
        public string chkBit_Jueves_mod { get; set; }
        public string chkBit_Viernes_mod { get; set; }
        public string chkBit_Sabado_mod { get; set; }
        public string chkBit_Domingo_mod { get; set; }
        public int Id_Residencia { get; set; }
        public string cbResidenciaadd { get; set; }
        public string cbResidenciamod { get; set; }
        public string Archivos_IMG_add { get; set; }
        public string Archivos_IMG_mod { get; set; }
        public string Archivo { get; set; }
        /// <summary>
        /// Dias is a free string beside the 14 day bools, so it can disagree with them.
        /// </summary>
        public string Dias { get; set; }
        public string Foto { get; set; }
        public string Texto { get; set; }
        public string foto_IMG_add { get; set; }
        public string foto_IMG_mod { get; set; }
    }

}
