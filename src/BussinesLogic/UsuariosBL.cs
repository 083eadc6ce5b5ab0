/*
 * Thin pass-through to one UsuarioDB instance. It lists users, checks for and reads a user by
 * e-mail, reads one by token, and registers or updates users. It adds no validation and lets any
 * exception from the data layer propagate unchanged.
 */
using System.Collections.Generic;
using zallaza.Models;
using zallaza.DataBase;

namespace zallaza.BussinesLogic
{
    public class UsuariosBL
    {
        UsuarioDB usuariodb = new UsuarioDB();

        public List<Usuarios> Listar()
        {
            return usuariodb.Listar();
        }

        public bool ExisteUsuarioCorreo(string correoelectronico)
        {
            return usuariodb.ExisteUsuarioCorreo(correoelectronico);
        }

        public List<Usuarios> DatosUsuario(string correoelectronico)
        {
            return usuariodb.DatosUsuario(correoelectronico);
        }

        public List<Usuarios> DatosUsuarioToken(string Token)
        {
            return usuariodb.DatosUsuarioToken(Token);
        }

        public bool Registrar(Usuarios usuario)
        {
            return usuariodb.Registrar(usuario);
        }

        public bool Actualizar(Usuarios usuario)
        {
            return usuariodb.Actualizar(usuario);
        }
    }
}
