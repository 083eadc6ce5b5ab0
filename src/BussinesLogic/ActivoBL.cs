/*
 * Forwards list, single-record, register, update and delete requests for Activo records to one
 * ActivoDB. Each call passes the caller's Acceso along and returns the data layer's result as is,
 * and every failure is rethrown as a plain System.Exception carrying only the original message.
 */
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class ActivoBL
    {
        /// <summary>
        /// One ActivoDB per ActivoBL instance, shared by all five methods.
        /// </summary>
        ActivoDB activodb = new ActivoDB();
        public List<Activo> Listar(Acceso pentrada)
        {
            try
            {
                return activodb.Listar(pentrada);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns a list even for a single Id; how many items it holds depends entirely on
        /// ActivoDB.Dato_Activo.
        /// </summary>
        public List<Activo> Dato_Activo(Acceso pentrada, int Id)
        {
            try
            {
                return activodb.Dato_Activo(pentrada, Id);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Registrar(Acceso pentrada, Activo activo)
        {
            try
            {
                return activodb.Registrar(pentrada, activo);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Actualizar(Acceso pentrada, Activo activo)
        {
            try
            {
                return activodb.Actualizar(pentrada, activo);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Eliminar(Acceso pentrada, int pId)
        {
            try
            {
                return activodb.Eliminar(pentrada, pId);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }
    }
}
