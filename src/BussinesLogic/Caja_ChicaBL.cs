/*
 * Forwards Caja_Chica listing, lookup, register, update and delete to one Caja_ChicaDB, passing
 * the caller's Acceso each time and rethrowing any failure as a plain System.Exception with the
 * original message.
 */
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class Caja_ChicaBL
    {
        Caja_ChicaDB caja_chicadb = new Caja_ChicaDB();
        /// <summary>
        /// Bit_Actual and Bit_Futura are passed by ref straight through, so whatever
        /// Caja_ChicaDB.Listar assigns to them reaches the caller's variables along with the
        /// returned list; as C# requires for ref arguments, the caller must assign them before the
        /// call.
        /// </summary>
        public List<Caja_Chica> Listar(Acceso pentrada, ref int Bit_Actual, ref int Bit_Futura)
        {
            try
            {
                return caja_chicadb.Listar(pentrada, ref Bit_Actual, ref Bit_Futura);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Same ref pass-through as Listar, for one record chosen by Id; if the call throws, the
        /// two variables keep whatever the data layer had set before failing.
        /// </summary>
        public List<Caja_Chica> Dato_Caja_Chica(Acceso pentrada, int Id, ref int Bit_Actual, ref int Bit_Futura)
        {
            try
            {
                return caja_chicadb.Dato_Caja_Chica(pentrada, Id, ref Bit_Actual, ref Bit_Futura);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Registrar(Acceso pentrada, Caja_Chica caja_chica)
        {
            try
            {
                return caja_chicadb.Registrar(pentrada, caja_chica);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        public bool Actualizar(Acceso pentrada, Caja_Chica caja_chica)
        {
            try
            {
                return caja_chicadb.Actualizar(pentrada, caja_chica);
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
                return caja_chicadb.Eliminar(pentrada, pId);
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }
    }
}
