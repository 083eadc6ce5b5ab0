using System;
using System.Collections.Generic;
using zallaza.Models;
using zallaza.DataBase;

namespace zallaza.BussinesLogic
{
    /// <summary>
    /// Pass-through over Tipo_PagoDB. Arguments are forwarded unchanged, and no checks are added at
    /// this layer.
    /// </summary>
    public class Tipo_PagoBL
    {
        /// <summary>
        /// Each Tipo_PagoBL creates and keeps its own Tipo_PagoDB.
        /// </summary>
        private Tipo_PagoDB tipo_pagodb = new Tipo_PagoDB();

        /// <summary>
        /// Listar Tipos de pago
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <returns>Retorna Listado de Tipos de Pago</returns>
        public List<Tipo_Pago> Listar(Acceso pentrada)
        {
            try
            {
                return tipo_pagodb.Listar(pentrada);
            }
            catch (Exception e)
            {
                // The rewrap keeps only the message text. The original exception type, inner
                // exception and stack trace do not reach the caller. The same applies to all
                // methods below.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Buscar datos del Tipo de pago por medio de su codigo
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="Id">Codigo del Tipo de pago</param>
        /// <returns>Retorna el Tipo de Pago</returns>
        public List<Tipo_Pago> Dato_Tipo_Pago(Acceso pentrada, int Id)
        {
            try
            {
                return tipo_pagodb.Dato_Tipo_Pago(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Registrar Tipo de pago
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="tipo_pago">Tipo de Pago</param>
        /// <returns>Retorna boleano</returns>
        public bool Registrar(Acceso pentrada, Tipo_Pago tipo_pago)
        {
            try
            {
                return tipo_pagodb.Registrar(pentrada, tipo_pago);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Actualizar datos del Tipo de Pago
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="tipo_pago">Tipo de Pago</param>
        /// <returns>Retorna boleano</returns>
        public bool Actualizar(Acceso pentrada, Tipo_Pago tipo_pago)
        {
            try
            {
                return tipo_pagodb.Actualizar(pentrada, tipo_pago);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Eliminar Tipo de Pago
        /// </summary>
        /// <param name="pentrada">Acceso</param>
        /// <param name="pId">CODIGO DEL TIPO DE PAGO</param>
        /// <returns>Retorna boleano</returns>
        public bool Eliminar(Acceso pentrada, int pId)
        {
            try
            {
                // Whether a missing pId yields false or throws is left entirely to Tipo_PagoDB.
                return tipo_pagodb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
