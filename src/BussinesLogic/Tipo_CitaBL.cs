using System;
using System.Collections.Generic;
using zallaza.Models;
using zallaza.DataBase;

namespace zallaza.BussinesLogic
{
    /// <summary>
    /// Pass-through over Tipo_CitaDB. Arguments, including pentrada, are forwarded unchanged, with
    /// no validation added at this layer.
    /// </summary>
    public class Tipo_CitaBL
    {
        /// <summary>
        /// A new Tipo_CitaDB is created per instance of this class.
        /// </summary>
        private Tipo_CitaDB tipo_citadb = new Tipo_CitaDB();

        /// <summary>
        /// Listar Tipos de cita
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <returns>Retorna Listado de Tipos de Cita</returns>
        public List<Tipo_Cita> Listar(Acceso pentrada)
        {
            try
            {
                return tipo_citadb.Listar(pentrada);
            }
            catch (Exception e)
            {
                // Only the message survives the rewrap. Callers cannot catch by the original
                // exception type, and the stack trace of the failure is lost. This applies to
                // every method here.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Buscar datos del Tipo de cita por medio de su codigo
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="Id">Codigo del Tipo de cita</param>
        /// <returns>Retorna el Tipo de Cita</returns>
        public List<Tipo_Cita> Dato_Tipo_Cita(Acceso pentrada, int Id)
        {
            try
            {
                return tipo_citadb.Dato_Tipo_Cita(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Registrar Tipo de cita
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="tipo_cita">Tipo de Cita</param>
        /// <returns>Retorna boleano</returns>
        public bool Registrar(Acceso pentrada, Tipo_Cita tipo_cita)
        {
            try
            {
                return tipo_citadb.Registrar(pentrada, tipo_cita);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Actualizar datos del Tipo de Cita
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="tipo_cita">Tipo de Cita</param>
        /// <returns>Retorna boleano</returns>
        public bool Actualizar(Acceso pentrada, Tipo_Cita tipo_cita)
        {
            try
            {
                return tipo_citadb.Actualizar(pentrada, tipo_cita);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Eliminar Tipo de Cita
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="pId">CODIGO DEL TIPO DE CITA</param>
        /// <returns>Retorna boleano</returns>
        public bool Eliminar(Acceso pentrada, int pId)
        {
            try
            {
                // Whether an unknown pId returns false or throws depends on Tipo_CitaDB, not on
                // this method.
                return tipo_citadb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
