using System;
using System.Collections.Generic;
using zallaza.Models;
using zallaza.DataBase;

namespace zallaza.BussinesLogic
{
    /// <summary>
    /// Pass-through over Tipo_CargoDB. Each method forwards pentrada and its arguments unchanged
    /// and adds no checks of its own.
    /// </summary>
    public class Tipo_CargoBL
    {
        /// <summary>
        /// Each instance creates its own Tipo_CargoDB, and nothing is shared between instances.
        /// </summary>
        private Tipo_CargoDB tipo_cargodb = new Tipo_CargoDB();

        /// <summary>
        /// Listar Tipos de cargo
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <returns>Retorna Listado de Tipos de Cargo</returns>
        public List<Tipo_Cargo> Listar(Acceso pentrada)
        {
            try
            {
                return tipo_cargodb.Listar(pentrada);
            }
            catch (Exception e)
            {
                // Rewrapping keeps only the message. Callers get a plain Exception without the
                // inner type, the inner exception or the original stack trace. Every method in
                // this class behaves the same way.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Buscar datos del Tipo de cargo por medio de su codigo
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="Id">Codigo del Tipo de cargo</param>
        /// <returns>Retorna el Tipo de Cargo</returns>
        public List<Tipo_Cargo> Dato_Tipo_Cargo(Acceso pentrada, int Id)
        {
            try
            {
                return tipo_cargodb.Dato_Tipo_Cargo(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Registrar Tipo de cargo
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="tipo_cargo">Tipo de Cargo</param>
        /// <returns>Retorna boleano</returns>
        public bool Registrar(Acceso pentrada, Tipo_Cargo tipo_cargo)
        {
            try
            {
                return tipo_cargodb.Registrar(pentrada, tipo_cargo);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Actualizar datos del Tipo de Cargo
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="tipo_cargo">Tipo de Cargo</param>
        /// <returns>Retorna boleano</returns>
        public bool Actualizar(Acceso pentrada, Tipo_Cargo tipo_cargo)
        {
            try
            {
                return tipo_cargodb.Actualizar(pentrada, tipo_cargo);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Eliminar Tipo de Cargo
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="pId">CODIGO DEL TIPO DE CARGO</param>
        /// <returns>Retorna boleano</returns>
        public bool Eliminar(Acceso pentrada, int pId)
        {
            try
            {
                // Whether a missing pId yields false or an exception is decided by Tipo_CargoDB,
                // not here.
                return tipo_cargodb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
