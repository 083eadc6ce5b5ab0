/*
 * Pairs an IdCombo with a DescCombo, both kept as strings.
 */
using System.Web;

namespace zallaza.Models
{
    public class Combo
    {
        public string IdCombo { get; set; }
        public string DescCombo { get; set; }
    }
}
