/*
 * Asks for a combo list, naming its source table in Nom_Tabla.
 */
namespace zallaza.Models.Request
{
    public class ComboRequest
    {
        public EntradaRequest oEntrada { get; set; }
        public int Id_Usuario { get; set; }
        public string Nom_Tabla { get; set; }
    }
}
