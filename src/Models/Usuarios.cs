/*
 * Holds one user account with email, password, phone, names, date, active flag, role id and token,
 * plus a Catalogos reference.
 */
using System;

namespace zallaza.Models
{
    public class Usuarios
    {
        public int Id { get; set; }
        public string CorreoElectronico { get; set; }
        public string Password { get; set; }
        public string Telefono { get; set; }
        public string Nombres { get; set; }
        public DateTime Fecha { get; set; }
        public bool Activo { get; set; }
        /// <summary>
        /// Rol_Id holds a key and Catalogos the related object; this class does not keep them in
        /// step.
        /// </summary>
        public int Rol_Id { get; set; }
        public string Token { get; set; }

        // Propiedad de navegación
        public virtual Catalogos Catalogos { get; set; }
    }
}
