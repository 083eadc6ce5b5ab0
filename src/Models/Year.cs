/*
 * Pairs an id with a numeric year Num_Ano.
 */
namespace zallaza.Models
{
    public class Year
    {
        public int Id { get; set; }
        public int Num_Ano { get; set; }
    }
}
