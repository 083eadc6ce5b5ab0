/*
 * Passes Mesa_Directiva list, lookup, insert, update and delete requests to one Mesa_DirectivaDB
 * along with the caller's Acceso. Each method catches any exception and throws a new Exception
 * carrying only the message, so callers lose the original type and stack trace.
 */
using System;
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class Mesa_DirectivaBL
    {
        /// <summary>
        /// Created when the BL is constructed and used by all five methods.
        /// </summary>
        Mesa_DirectivaDB mesa_directivadb = new Mesa_DirectivaDB();

        public List<Mesa_Directiva> Listar(Acceso pentrada)
        {
            try
            {
                return mesa_directivadb.Listar(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// A lookup by Id returns a list; an empty list is passed through without error.
        /// </summary>
        public List<Mesa_Directiva> Dato_Mesa_Directiva(Acceso pentrada, int Id)
        {
            try
            {
                return mesa_directivadb.Dato_Mesa_Directiva(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Registrar(Acceso pentrada, Mesa_Directiva mesa_directiva)
        {
            try
            {
                return mesa_directivadb.Registrar(pentrada, mesa_directiva);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Actualizar(Acceso pentrada, Mesa_Directiva mesa_directiva)
        {
            try
            {
                return mesa_directivadb.Actualizar(pentrada, mesa_directiva);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// The bool from the DB layer comes back as is; only exceptions are rewrapped.
        /// </summary>
        public Boolean Eliminar(Acceso pentrada, Int32 pId)
        {
            try
            {
                return mesa_directivadb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

    }
}
