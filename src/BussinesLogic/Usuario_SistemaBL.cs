/*
 * Forwards each system-user operation to one Usuario_SistemaDB created with the object, passing
 * the caller's Acceso through unchanged: the general and Caseta lists, single-user data, register,
 * update, delete, and the photo and badge file names. Every method wraps its call in the same
 * try/catch. That catch rethrows a new plain Exception built only from the caught message, so
 * callers get the text but neither the original exception type nor an inner exception.
 */
using System;
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class Usuario_SistemaBL
    {
        Usuario_SistemaDB usuario_sistemadb = new Usuario_SistemaDB();

        public List<Usuario_Sistema> Listar(Acceso pentrada)
        {
            try
            {
                return usuario_sistemadb.Listar(pentrada);
            }
            catch (Exception e)
            {
                // Only the message survives. A SqlException or any other type reaches the caller
                // as System.Exception, so catch blocks above have to match on Exception and read
                // Message.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// The Caseta variants call their own DB methods with the same arguments and add no
        /// filtering here.
        /// </summary>
        public List<Usuario_Sistema> Listar_Caseta(Acceso pentrada)
        {
            try
            {
                return usuario_sistemadb.Listar_Caseta(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<Usuario_Sistema> Dato_Usuario_Sistema(Acceso pentrada, int Id)
        {
            try
            {
                return usuario_sistemadb.Dato_Usuario_Sistema(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<Usuario_Sistema> Dato_Usuario_Sistema_Caseta(Acceso pentrada, int Id)
        {
            try
            {
                return usuario_sistemadb.Dato_Usuario_Sistema_Caseta(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Id_Usuario is passed by ref straight to the DB layer, so whatever that layer assigns is
        /// what the caller's variable holds afterwards. If the call throws, the variable keeps any
        /// value assigned before the failure.
        /// </summary>
        public Boolean Registrar(Acceso pentrada, Usuario_Sistema usuario_sistema, ref int Id_Usuario)
        {
            try
            {
                return usuario_sistemadb.Registrar(pentrada, usuario_sistema, ref Id_Usuario);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Actualizar(Acceso pentrada, Usuario_Sistema usuario_sistema)
        {
            try
            {
                return usuario_sistemadb.Actualizar(pentrada, usuario_sistema);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Eliminar(Acceso pentrada, Int32 pId)
        {
            try
            {
                return usuario_sistemadb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Foto_Archivo and Gafete_Archivo receive only the user id and a file name string. Nothing
        /// here reads, writes or moves the file itself.
        /// </summary>
        public Boolean Foto_Archivo(Acceso pentrada, Int32 pId_Usuario, String Archivo)
        {
            try
            {
                return usuario_sistemadb.Foto_Archivo(pentrada, pId_Usuario, Archivo);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Gafete_Archivo(Acceso pentrada, Int32 pId_Usuario, String Archivo)
        {
            try
            {
                return usuario_sistemadb.Gafete_Archivo(pentrada, pId_Usuario, Archivo);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
