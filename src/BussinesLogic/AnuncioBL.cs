/*
 * Forwards Anuncio listing, lookups by Id, register, update, delete and MarcaAnuncioVisto to a
 * single AnuncioDB, handing over the caller's Acceso on every call. Results come back unchanged,
 * and any exception is replaced by a new System.Exception with the same message, dropping its type
 * and stack trace.
 */
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class AnuncioBL
    {
        AnuncioDB anunciodb = new AnuncioDB();
        public List<Anuncio> Listar(Acceso pentrada)
        {
            try
            {
                return anunciodb.Listar(pentrada);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Dato_Anuncio and Dato_Anuncio_Consulta take the same arguments and return the same type;
        /// they differ only in which AnuncioDB method is called.
        /// </summary>
        public List<Anuncio> Dato_Anuncio(Acceso pentrada, int Id)
        {
            try
            {
                return anunciodb.Dato_Anuncio(pentrada, Id);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }


        public List<Anuncio> Dato_Anuncio_Consulta(Acceso pentrada, int Id)
        {
            try
            {
                return anunciodb.Dato_Anuncio_Consulta(pentrada, Id);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Registrar(Acceso pentrada, Anuncio anuncio)
        {
            try
            {
                return anunciodb.Registrar(pentrada, anuncio);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Actualizar(Acceso pentrada, Anuncio anuncio)
        {
            try
            {
                return anunciodb.Actualizar(pentrada, anuncio);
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
                return anunciodb.Eliminar(pentrada, pId);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }


        /// <summary>
        /// Takes the Anuncio id as pId_Anuncio together with the caller's Acceso and returns
        /// AnuncioDB's bool as is; no check that the id exists happens here.
        /// </summary>
        public bool MarcaAnuncioVisto(Acceso pentrada, int pId_Anuncio)
        {
            try
            {
                return anunciodb.MarcaAnuncioVisto(pentrada, pId_Anuncio);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }
    }
}
