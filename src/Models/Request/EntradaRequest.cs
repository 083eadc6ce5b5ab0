/*
 * Envelope nested as oEntrada in the request classes: environment id, user, Clave, application,
 * machine name, session and screen.
 */
namespace zallaza.Models.Request
{
    public class EntradaRequest
    {
        public int Id_Ambiente { get; set; }
        public string Usuario { get; set; }
        public string Clave { get; set; }
        public int Aplicacion { get; set; }
        public string Equipo { get; set; }
        public int Sesion { get; set; }
        public string Pantalla { get; set; }
    }
}
