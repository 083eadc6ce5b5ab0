/*
 * Property bag for one resident operation, combining residence, login and contact fields.
 * Bit_Renta and Bit_Datos are ints here, unlike the bool Bit_Renta of ResidenciaRequest, and
 * Archivos_IMG is a single string.
 */
namespace zallaza.Models.Request
{
    public class ResidenteRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public string Desc_Residencia { get; set; }
        public string Codigo_Residencia { get; set; }
        public int Id_Residencia { get; set; }
        public int Id_Residente { get; set; }
        public string Login_Usuario { get; set; }
        public string Clave_Usuario { get; set; }
        public string Nombre { get; set; }
        public string Ap_Paterno { get; set; }
        public string Ap_Materno { get; set; }
        public string eMail { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        public string Archivos_IMG { get; set; }
        public int Bit_Renta { get; set; }
        public int Bit_Datos { get; set; }
    }
}
