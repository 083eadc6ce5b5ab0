/*
 * Holds one resident with name parts, contact data, residence, login, photo and flags, many
 * doubled as add and mod copies so one object can carry both forms.
 */
using System.Web.Script.Serialization;

namespace zallaza.Models
{
    public class Residente
    {
        public int Id_Residente { get; set; }
        public int Id_Residente_mod { get; set; }
        public string Nombre { get; set; }
        public string Ap_Paterno { get; set; }
        public string Ap_Materno { get; set; }
        public string eMail { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        public int Id_Residencia { get; set; }

        /// <summary>
        /// cbResidenciaadd and cbResidenciamod are strings kept apart from the int Id_Residencia,
        /// and this class copies nothing between them.
        /// </summary>
        public string cbResidenciaadd { get; set; }
        public string cbResidenciamod { get; set; }
        public string Login_Usuario { get; set; }
        /// <summary>
        /// ScriptIgnore is read by JavaScriptSerializer; a serializer that does not read this
        /// attribute still includes Clave_Usuario.
        /// </summary>
        [ScriptIgnore] // la clave no sale al navegador
        public string Clave_Usuario { get; set; }
        public string Desc_Residencia { get; set; }
        public string Archivos_IMG_add { get; set; }
        public string Archivos_IMG_mod { get; set; }
        /// <summary>
        /// Bit_Renta and Bit_Datos are int, while their _add and _mod variants are strings, so
        /// values must be converted when copied between them.
        /// </summary>
        public int Bit_Renta { get; set; }
        public int Bit_Datos { get; set; }
        public string Bit_Renta_add { get; set; }
        public string Bit_Renta_mod { get; set; }
        public string Bit_Datos_add { get; set; }
        public string Bit_Datos_mod { get; set; }

        public string Foto { get; set; }
        public string foto_IMG_add { get; set; }
        public string foto_IMG_mod { get; set; }

    }
}
