/*
 * Passes Etiqueta list, lookup, insert, update and delete to one EtiquetaDB with the caller's
 * Acceso. Each method wraps the call in try/catch and throws a new Exception with the same
 * message, dropping the inner exception and stack trace.
 */
using System;
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class EtiquetaBL
    {
        /// <summary>
        /// Instance field built at construction; every method of this object uses the same
        /// EtiquetaDB.
        /// </summary>
        EtiquetaDB etiquetadb = new EtiquetaDB();

        public List<Etiqueta> Listar(Acceso pentrada)
        {
            try
            {
                return etiquetadb.Listar(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<Etiqueta> Dato_Etiqueta(Acceso pentrada, int Id)
        {
            try
            {
                return etiquetadb.Dato_Etiqueta(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Registrar(Acceso pentrada, Etiqueta etiqueta)
        {
            try
            {
                return etiquetadb.Registrar(pentrada, etiqueta);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Actualizar(Acceso pentrada, Etiqueta etiqueta)
        {
            try
            {
                return etiquetadb.Actualizar(pentrada, etiqueta);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Deleting by pId returns the DB layer's bool; a false result is not turned into an
        /// exception here.
        /// </summary>
        public Boolean Eliminar(Acceso pentrada, Int32 pId)
        {
            try
            {
                return etiquetadb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
