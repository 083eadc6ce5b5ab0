/*
 * Passes Categoria list, lookup, insert, update and delete requests to one CategoriaDB, with the
 * Acceso unchanged. Every method catches any exception and throws a new Exception holding only the
 * same message, so the original type, inner exception and stack trace are lost.
 */
using System;
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class CategoriaBL
    {
        /// <summary>
        /// The field initialiser builds the DB object when CategoriaBL is constructed, and every
        /// method of this instance shares it.
        /// </summary>
        CategoriaDB categoriadb = new CategoriaDB();

        public List<Categoria> Listar(Acceso pentrada)
        {
            try
            {
                return categoriadb.Listar(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns a list rather than a single item; how many items match a given Id depends on the
        /// DB layer, and nothing here checks for an empty result.
        /// </summary>
        public List<Categoria> Dato_Categoria(Acceso pentrada, int Id)
        {
            try
            {
                return categoriadb.Dato_Categoria(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Registrar(Acceso pentrada, Categoria categoria)
        {
            try
            {
                return categoriadb.Registrar(pentrada, categoria);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Actualizar(Acceso pentrada, Categoria categoria)
        {
            try
            {
                return categoriadb.Actualizar(pentrada, categoria);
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
                return categoriadb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
