/*
 * Mirrors the Anuncio business class for Aviso records: every method forwards to one AvisoDB with
 * the caller's Acceso and returns its result unchanged. Failures surface as a new System.Exception
 * built from the original message only, so exception type, inner exception and stack trace do not
 * reach callers.
 */
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class AvisoBL
    {
        /// <summary>
        /// Created with each AvisoBL and reused across calls; nothing else is stored, so the class
        /// keeps no state of its own between calls.
        /// </summary>
        AvisoDB avisodb = new AvisoDB();
        public List<Aviso> Listar(Acceso pentrada)
        {
            try
            {
                return avisodb.Listar(pentrada);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public List<Aviso> Dato_Aviso(Acceso pentrada, int Id)
        {
            try
            {
                return avisodb.Dato_Aviso(pentrada, Id);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Same signature as Dato_Aviso but calls AvisoDB.Dato_Aviso_Consulta; both return a list
        /// for one Id.
        /// </summary>
        public List<Aviso> Dato_Aviso_Consulta(Acceso pentrada, int Id)
        {
            try
            {
                return avisodb.Dato_Aviso_Consulta(pentrada, Id);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Registrar(Acceso pentrada, Aviso aviso)
        {
            try
            {
                return avisodb.Registrar(pentrada, aviso);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Actualizar(Acceso pentrada, Aviso aviso)
        {
            try
            {
                return avisodb.Actualizar(pentrada, aviso);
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
                return avisodb.Eliminar(pentrada, pId);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }


        /// <summary>
        /// Returns AvisoDB's bool as is; the business layer does not check that Id_Aviso exists
        /// first.
        /// </summary>
        public bool MarcaAvisoVisto(Acceso entrada,  int Id_Aviso)
        {
            try
            {
                return avisodb.MarcaAvisoVisto(entrada,  Id_Aviso);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }
    }
}
