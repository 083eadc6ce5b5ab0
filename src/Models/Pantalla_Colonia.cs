/*
 * Bundles two lists for one screen; both stay null until assigned.
 */
using System.Collections.Generic;

namespace zallaza.Models
{
    public class Pantalla_Colonia
    {
        public List<Colonia> colonia { get; set; }
        public List<Combo> combo { get; set; }
    }
}
