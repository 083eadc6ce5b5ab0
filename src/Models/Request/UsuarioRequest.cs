/*
 * Holds the seven values SessionHelper.DatosEntrada parses from fields 1 to 7 of the session
 * string, in that order, for AccesoBL to rebuild the Acceso.
 */
namespace zallaza.Models.Request
{
    public class UsuarioRequest
    {
        public string Usuario { get; set; }
        public string Clave { get; set; }
        public int Aplicacion { get; set; }
        public string Equipo { get; set; }
        public int Sesion { get; set; }
        public string Pantalla { get; set; }
        public int Id_Usuario { get; set; }
    }
}
