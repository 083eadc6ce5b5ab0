using System;
using System.Collections.Generic;
using zallaza.Models;
using zallaza.DataBase;
using System.Data;

namespace zallaza.BussinesLogic
{
    /// <summary>
    /// Thin layer over ResidenteDB. Every method forwards its arguments unchanged and adds no
    /// checks, so any rule on pentrada, ids or the residente is enforced only by the data layer.
    /// </summary>
    public class ResidenteBL
    {
        /// <summary>
        /// Created along with the instance, so each ResidenteBL keeps its own ResidenteDB for its
        /// whole lifetime.
        /// </summary>
        private ResidenteDB residentedb = new ResidenteDB();

        /// <summary>
        /// Cuenta de residentes pendientes
        /// </summary>
        /// <param name="pentrada"> Acceso</param>
        /// <returns> Retorna cantidad de pendientes</returns>
        public int Cantidad_Pendientes(Acceso pentrada)
        {
            try
            {
                return residentedb.Cantidad_Pendientes(pentrada);
            }
            catch (Exception e)
            {
                // The rethrow keeps only the message. The caller gets a plain Exception without
                // the original type, inner exception or stack trace, so it cannot catch a
                // data-layer failure by its specific type.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Listar Residentes pendientes
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <returns>Retorna Listado de Residentes</returns>
        public List<Residente> Listar_Pendientes(Acceso pentrada)
        {
            try
            {
                return residentedb.Listar_Pendientes(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Listar residentes
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <returns>Retorna listado de residentes</returns>
        public List<Residente> Listar(Acceso pentrada)
        {
            try
            {
                return residentedb.Listar(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Buscar datos del residente por medio de su codigo
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="Id">Codigo del residente</param>
        /// <returns>Retorna el residente</returns>
        public List<Residente> Dato_Residente(Acceso pentrada, int Id)
        {
            try
            {
                // The result is a list even for a single code, so callers choose the entry
                // themselves.
                return residentedb.Dato_Residente(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Registrar 1er ingreso del residente al rechazar su solicitud
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="residente">Residente</param>
        /// <returns>Retorna boleano</returns>
        public bool Registra_1er_Ingreso(Acceso pentrada, Residente residente)
        {
            try
            {
                // The bool from the data layer comes back unchanged. Only exceptions are rewrapped
                // here; a false result is not turned into an error.
                return residentedb.Registra_1er_Ingreso(pentrada, residente);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Registrar un nuevo residente
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="residente">Residente</param>
        /// <returns>Retorn boleano</returns>
        public bool Registrar(Acceso pentrada, Residente residente)
        {
            try
            {
                return residentedb.Registrar(pentrada, residente);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Actualizar datos del residente
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="residente">Residente</param>
        /// <returns>Retorna boleano</returns>
        public bool Actualizar(Acceso pentrada, Residente residente)
        {
            try
            {
                return residentedb.Actualizar(pentrada, residente);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Eliminar residente
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="pId">CODIGO DEL RESIDENTE</param>
        /// <returns>Retorna boleano</returns>
        public bool Eliminar(Acceso pentrada, int pId)
        {
            try
            {
                // pId is forwarded as is, and zero or negative values are not rejected at this
                // layer.
                return residentedb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Autorizar a la solicitud 
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="pId">Codigo del residente</param>
        /// <returns>Retorna boleano</returns>
        public bool Autorizar(Acceso pentrada, int pId)
        {
            try
            {
                // Authorizing and rejecting are separate calls on the same pId. Nothing here stops
                // both from being called for one residente.
                return residentedb.Autorizar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Rechazar solicitud
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="pId">CODIGO DEL RESIDENTE</param>
        /// <returns>Retorna boleano</returns>
        public bool Rechazar(Acceso pentrada, int pId)
        {
            try
            {
                return residentedb.Rechazar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Buscar los datos del residente y el correo de la residencia
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="Id">Codigo del residente</param>
        /// <param name="pId_Residencia">Codigo de la residencia</param>
        /// <returns>Retorna el set de los datos</returns>
        public DataSet Dato_Residente_Correo(Acceso pentrada, int Id, int pId_Residencia)
        {
            try
            {
                // Returns the raw DataSet, not model objects, so callers depend on the table and
                // column layout the data layer produces. Id comes before pId_Residencia, and both
                // are ints, so swapping them still compiles.
                return residentedb.Dato_Residente_Correo(pentrada, Id, pId_Residencia);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
