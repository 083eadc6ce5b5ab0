/*
 * Holds one system user with login, four role flags, name parts, contact data, position, colonia,
 * images and photo, most form fields doubled as add and mod copies so one object can serve both
 * forms.
 */
namespace zallaza.Models
{
    public class Usuario_Sistema
    {
        /// <summary>
        /// uId_Usuario and uId_Usuario_mod are independent ints; setting one leaves the other at 0.
        /// </summary>
        public int uId_Usuario { get; set; }
        public int uId_Usuario_mod { get; set; }
        public string Login_Usuario { get; set; }
        public string Clave_Usuario { get; set; }
        /// <summary>
        /// The four role flags are separate bools, so nothing here stops several being true at
        /// once; the _mod set below is kept apart from this one.
        /// </summary>
        public bool Bit_Admin_Gral { get; set; }
        public bool Bit_Admin_Col { get; set; }
        public bool Bit_Residente { get; set; }
        public bool Bit_Caseta { get; set; }

        public bool Bit_Admin_Gral_mod { get; set; }
        public bool Bit_Admin_Col_mod { get; set; }
        public bool Bit_Residente_mod { get; set; }
        public bool Bit_Caseta_mod { get; set; }

        public string Nombre { get; set; }
        public string Ap_Paterno { get; set; }
        public string Ap_Materno { get; set; }
        public string eMail { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        /// <summary>
        /// Id_Cnsc_Puesto and Id_Colonia are ints while cbPuestoadd, cbColoniaadd and their mod
        /// copies are strings, so values are converted when moved between them.
        /// </summary>
        public int Id_Cnsc_Puesto { get; set; }
        public string cbPuestoadd { get; set; }
        public string cbPuestomod { get; set; }
        public int Id_Colonia { get; set; }
        public string cbColoniaadd { get; set; }
        public string cbColoniamod { get; set; }
        /// <summary>
        /// radios_g1 and radios_g1_mod are raw strings not tied to any bool here.
        /// </summary>
        public string radios_g1 { get; set; }
        public string radios_g1_mod { get; set; }
        public string Archivos_IMG_add { get; set; }
        public string Archivos_IMG_mod { get; set; }
        public string Archivo { get; set; }
        public string Foto { get; set; }
        public string Texto { get; set; }
        public string foto_IMG_add { get; set; }
        public string foto_IMG_mod { get; set; }
    }
}
