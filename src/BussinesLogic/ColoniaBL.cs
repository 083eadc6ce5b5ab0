/*
 * Passes Colonia list, single lookup, insert, update, delete and the Directorio listing to one
 * ColoniaDB, each call carrying the caller's Acceso. Each method rethrows any failure as a fresh
 * Exception with only the message, so type-specific catch blocks above this layer will not match.
 */
using System;
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class ColoniaBL
    {
        /// <summary>
        /// One DB object per ColoniaBL instance, created at construction and used by all six
        /// methods.
        /// </summary>
        ColoniaDB coloniadb = new ColoniaDB();

        public List<Colonia> Listar(Acceso pentrada)
        {
            try
            {
                return coloniadb.Listar(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// A lookup by Id_Colonia still returns a list, so callers must handle zero or several
        /// items themselves.
        /// </summary>
        public List<Colonia> Dato_Colonia(Acceso pentrada, int Id_Colonia)
        {
            try
            {
                return coloniadb.Dato_Colonia(pentrada, Id_Colonia);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Registrar(Acceso pentrada, Colonia colonia)
        {
            try
            {
                return coloniadb.Registrar(pentrada, colonia);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Actualizar(Acceso pentrada, Colonia colonia)
        {
            try
            {
                return coloniadb.Actualizar(pentrada, colonia);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Eliminar(Acceso pentrada, Int32 pId_Colonia)
        {
            try
            {
                return coloniadb.Eliminar(pentrada, pId_Colonia);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns Directorio rows rather than Colonia rows, but follows the same
        /// forward-and-rethrow pattern.
        /// </summary>
        public List<Directorio> Directorio(Acceso pentrada)
        {
            try
            {
                return coloniadb.Directorio(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
