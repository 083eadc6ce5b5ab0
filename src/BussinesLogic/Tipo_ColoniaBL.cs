using System;
using System.Collections.Generic;
using zallaza.Models;
using zallaza.DataBase;

namespace zallaza.BussinesLogic
{
    /// <summary>
    /// Pass-through over Tipo_ColoniaDB. pentrada and the other arguments go through unchanged, and
    /// nothing is validated here.
    /// </summary>
    public class Tipo_ColoniaBL
    {
        /// <summary>
        /// Every Tipo_ColoniaBL owns a separate Tipo_ColoniaDB instance.
        /// </summary>
        private Tipo_ColoniaDB tipo_coloniadb = new Tipo_ColoniaDB();

        /// <summary>
        /// Listar Tipos de colonia
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <returns>Retorna Listado de Tipos de Colonia</returns>
        public List<Tipo_Colonia> Listar(Acceso pentrada)
        {
            try
            {
                return tipo_coloniadb.Listar(pentrada);
            }
            catch (Exception e)
            {
                // Rethrowing as new Exception(e.Message) drops the inner exception, its type and
                // its stack trace, so callers see only the text. Every method in this class does
                // the same.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Buscar datos del Tipo de colonia por medio de su codigo
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="Id">Codigo del Tipo de colonia</param>
        /// <returns>Retorna el Tipo de Colonia</returns>
        public List<Tipo_Colonia> Dato_Tipo_Colonia(Acceso pentrada, int Id)
        {
            try
            {
                return tipo_coloniadb.Dato_Tipo_Colonia(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Registrar Tipo de colonia
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="tipo_colonia">Tipo de Colonia</param>
        /// <returns>Retorna boleano</returns>
        public bool Registrar(Acceso pentrada, Tipo_Colonia tipo_colonia)
        {
            try
            {
                return tipo_coloniadb.Registrar(pentrada, tipo_colonia);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Actualizar datos del Tipo de Colonia
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="tipo_colonia">Tipo de Colonia</param>
        /// <returns>Retorna boleano</returns>
        public bool Actualizar(Acceso pentrada, Tipo_Colonia tipo_colonia)
        {
            try
            {
                return tipo_coloniadb.Actualizar(pentrada, tipo_colonia);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Eliminar Tipo de Colonia
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="pId">CODIGO DEL TIPO DE COLONIA</param>
        /// <returns>Retorna boleano</returns>
        public bool Eliminar(Acceso pentrada, int pId)
        {
            try
            {
                // The outcome for an unknown pId, false or an exception, comes from Tipo_ColoniaDB
                // alone.
                return tipo_coloniadb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
