/*
 * Wraps only the oEntrada envelope, with no user id or operation key.
 */
namespace zallaza.Models.Request
{
    public class cnxSesionRequest
    {
        public EntradaRequest oEntrada { get; set; }
    }
}
