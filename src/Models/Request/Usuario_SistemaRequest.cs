/*
 * Property bag for one system-user operation. It carries entry data, an Id_Usuario and a separate
 * uId_Usuario, login and password, four role flags as bools, personal and contact data, puesto,
 * colonia and image names.
 */
namespace zallaza.Models.Request
{
    public class Usuario_SistemaRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int uId_Usuario { get; set; }
        public string Login_Usuario { get; set; }
        public string Clave_Usuario { get; set; }
        public bool Bit_Admin_Gral { get; set; }
        public bool Bit_Admin_Col { get; set; }
        public bool Bit_Residente { get; set; }
        public bool Bit_Caseta { get; set; }
        public string Nombre { get; set; }
        public string Ap_Paterno { get; set; }
        public string Ap_Materno { get; set; }
        public string eMail { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        public int Id_Cnsc_Puesto { get; set; }
        public int Id_Colonia { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
