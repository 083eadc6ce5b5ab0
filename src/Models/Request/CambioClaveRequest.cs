/*
 * Carries a new Clave_Usuario for the user in Id_Usuario, plus oEntrada.
 */
namespace zallaza.Models.Request
{
    public class CambioClaveRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Clave_Usuario { get; set; }
    }
}
