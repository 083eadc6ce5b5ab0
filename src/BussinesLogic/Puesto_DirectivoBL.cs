/*
 * Passes Puesto_Directivo list, lookup, insert, update and delete requests to one
 * Puesto_DirectivoDB together with the caller's Acceso. Every method catches any exception and
 * throws a new Exception holding only the message, so the original exception type and stack trace
 * do not reach the caller.
 */
using System;
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class Puesto_DirectivoBL
    {
        /// <summary>
        /// Created when the BL is constructed and shared by all five methods.
        /// </summary>
        Puesto_DirectivoDB puesto_directivodb = new Puesto_DirectivoDB();

        public List<Puesto_Directivo> Listar(Acceso pentrada)
        {
            try
            {
                return puesto_directivodb.Listar(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Nothing here validates Id, so zero or negative values go straight to the DB layer.
        /// </summary>
        public List<Puesto_Directivo> Dato_Puesto_Directivo(Acceso pentrada, int Id)
        {
            try
            {
                return puesto_directivodb.Dato_Puesto_Directivo(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Registrar(Acceso pentrada, Puesto_Directivo puesto_directivo)
        {
            try
            {
                return puesto_directivodb.Registrar(pentrada, puesto_directivo);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Receives the whole Puesto_Directivo object and passes it on unchanged.
        /// </summary>
        public Boolean Actualizar(Acceso pentrada, Puesto_Directivo puesto_directivo)
        {
            try
            {
                return puesto_directivodb.Actualizar(pentrada, puesto_directivo);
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
                return puesto_directivodb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

    }
}
