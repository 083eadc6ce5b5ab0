using System;
using System.Collections.Generic;
using zallaza.Models;
using zallaza.DataBase;

namespace zallaza.BussinesLogic
{
    /// <summary>
    /// Same pass-through pattern over Tipo_AbonoDB. No validation or extra logic is added here.
    /// </summary>
    public class Tipo_AbonoBL
    {
        /// <summary>
        /// One Tipo_AbonoDB is created per instance and used for all of its calls.
        /// </summary>
        private Tipo_AbonoDB tipo_abonodb = new Tipo_AbonoDB();

        /// <summary>
        /// Listar Tipos de abono
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <returns>Retorna Listado de Tipos de Abono</returns>
        public List<Tipo_Abono> Listar(Acceso pentrada)
        {
            try
            {
                return tipo_abonodb.Listar(pentrada);
            }
            catch (Exception e)
            {
                // Only the message survives the rewrap. The type, inner exception and stack trace
                // of the data-layer failure are lost for callers.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Buscar datos del Tipo de abono por medio de su codigo
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="Id">Codigo del Tipo de abono</param>
        /// <returns>Retorna el Tipo de Abono</returns>
        public List<Tipo_Abono> Dato_Tipo_Abono(Acceso pentrada, int Id)
        {
            try
            {
                // The result is a list even when a single code is asked for.
                return tipo_abonodb.Dato_Tipo_Abono(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Registrar Tipo de abono
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="tipo_abono">Tipo de Abono</param>
        /// <returns>Retorna boleano</returns>
        public bool Registrar(Acceso pentrada, Tipo_Abono tipo_abono)
        {
            try
            {
                // The bool from the data layer is returned unchanged. Only exceptions are
                // rewrapped.
                return tipo_abonodb.Registrar(pentrada, tipo_abono);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Actualizar datos del Tipo de Abono
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="tipo_abono">Tipo de Abono</param>
        /// <returns>Retorna boleano</returns>
        public bool Actualizar(Acceso pentrada, Tipo_Abono tipo_abono)
        {
            try
            {
                return tipo_abonodb.Actualizar(pentrada, tipo_abono);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Eliminar Tipo de Abono
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="pId">CODIGO DEL TIPO DE ABONO</param>
        /// <returns>Retorna boleano</returns>
        public bool Eliminar(Acceso pentrada, int pId)
        {
            try
            {
                // pId is passed through without any range check at this layer.
                return tipo_abonodb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
