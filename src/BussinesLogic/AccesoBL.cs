/*
 * Passes password changes, login checks, user lookups and Salida straight to one AccesoDB
 * instance. Unlike the other business classes it has no try/catch, so exceptions from AccesoDB
 * reach the caller with their original type and stack trace.
 */
using zallaza.DataBase;
using zallaza.Models;
using zallaza.Models.Request;

namespace zallaza.BussinesLogic
{
    public class AccesoBL
    {
        AccesoDB accesodb = new AccesoDB();

        public bool Cambio_Clave(Acceso entrada, string pContraseña)
        {
            return accesodb.Cambio_Clave(entrada, pContraseña);
        }
        /// <summary>
        /// Forwards to AccesoDB.Valida_Usuario; the method names differ but nothing else happens in
        /// between.
        /// </summary>
        public Acceso Valida_Acceso(string pUsuario, string pContraseña)
        {
            return accesodb.Valida_Usuario(pUsuario, pContraseña);
        }
        public Acceso Valida_Acceso_Maestro(string pUsuario, string pContraseña)
        {
            return accesodb.Valida_Usuario_Maestro(pUsuario, pContraseña);
        }
        public Acceso Datos_Usuario(Acceso pentrada)
        {
            return accesodb.Datos_Usuario(pentrada);
        }
        public Acceso Datos_Usuario_x_Sesion(UsuarioRequest pentrada)
        {
            return accesodb.Datos_Usuario_x_Sesion(pentrada);
        }
        public bool Salida(Acceso entrada)
        {
            return accesodb.Salida(entrada);
        }        
    }
}
