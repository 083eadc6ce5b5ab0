/*
 * Carries one employee operation: oEntrada, user, Cve_Operacion, name parts, email, phones,
 * Desc_INE, one flag per weekday, residence and images.
 */
namespace zallaza.Models.Request
{
    public class EmpleadoRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Cve_Operacion { get; set; }
        public int Id_Empleado { get; set; }
        public string Nombre { get; set; }
        public string Ap_Paterno { get; set; }
        public string Ap_Materno { get; set; }
        public string eMail { get; set; }
        public string Telefono_Fijo { get; set; }
        public string Telefono_Celular { get; set; }
        public string Desc_INE { get; set; }
        /// <summary>
        /// The weekday flags are int, not bool, so nothing here limits them to 0 and 1; each day
        /// from Bit_Lunes to Bit_Domingo is set on its own.
        /// </summary>
        public int Bit_Lunes { get; set; }
        public int Bit_Martes { get; set; }
        public int Bit_Miercoles { get; set; }
        public int Bit_Jueves { get; set; }
        public int Bit_Viernes { get; set; }
        public int Bit_Sabado { get; set; }
        public int Bit_Domingo { get; set; }
        public int Id_Residencia { get; set; }
        public string Archivos_IMG { get; set; }
    }
}
