/*
 * Holds one catalog entry with a Catalogo name, a Valor and an Activo flag, plus the Usuarios
 * linked to it.
 */
using System.Collections.Generic;
using System.Web;

namespace zallaza.Models
{
    public class Catalogos
    {
        /// <summary>
        /// Starting Usuarios empty means a new object never has a null collection, though the
        /// setter can still replace it.
        /// </summary>
        public Catalogos()
        {
            this.Usuarios = new HashSet<Usuarios>();
        }
    
        public int Id { get; set; }
        public string Catalogo { get; set; }
        public string Valor { get; set; }
        public bool Activo { get; set; }
    
        public virtual ICollection<Usuarios> Usuarios { get; set; }
    }
}
