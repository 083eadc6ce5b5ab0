/*
 * Holds one match row of a loaded file, sharing Id_Fol_Carga, NumeroJornada and NombreParticipante
 * with ListaCarga, plus teams, scores, day, time, venue and Cadena.
 */
namespace zallaza.Models
{
    public class Quinela
    {
        public int Id_Cnsc_CargaDet { get; set; }
        public int Id_Fol_Carga { get; set; }
        public string NumeroJornada { get; set; }
        public string NombreParticipante { get; set; }
        public int Cnsc { get; set; }
        public string Dia { get; set; }
        public string Horario { get; set; }
        public string Equipo_Local { get; set; }
        /// <summary>
        /// Scores are int, so a score that was never set reads as 0, not as missing.
        /// </summary>
        public int Marcador_Local { get; set; }
        public int Marcador_Visitante { get; set; }
        public string Equipo_Visitante { get; set; }
        public string Estadio { get; set; }
        public string Cadena { get; set; }
    }
}
