using System;
using zallaza.Models;

namespace zallaza.Clases
{
    /// <summary>
    /// Datos para armar un correo: quien lo envia, de que tipo es y a quien va
    /// </summary>
    public class Correo_Parametro
    {
        public Acceso entrada { get; set; }
        public int TipoCorreo { get; set; }
        public int Id { get; set; }
        public int Id_Residencia { get; set; }
        public float Importe { get; set; }
        public string Periodo { get; set; }
        public DateTime Fecha { get; set; }
    }

    /// <summary>
    /// Tipos de correo que arma la clase Correo
    /// </summary>
    public enum TipoCorreo
    {
        Confirmacion_Pago_Capturado = 3,
        Captura_Pago_Rechazado = 5
    }
}
