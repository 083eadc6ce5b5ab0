/*
 * Holds one load entry: its id, file path, jornada number and participant name.
 */
namespace zallaza.Models
{
    public class ListaCarga
    {
        public int Id_Fol_Carga { get; set; }
        public string Ruta_Archivo { get; set; }
        public string NumeroJornada { get; set; }
        public string NombreParticipante { get; set; }
    }
}
