/*
 * Pairs a numeric month id with its display name Nom_Mes.
 */
namespace zallaza.Models
{
    public class Month
    {
        public int Id { get; set; }
        public string Nom_Mes { get; set; }
    }
}
