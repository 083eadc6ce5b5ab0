/*
 * Business-logic layer for Cargo_Automatico that passes every call, together with the caller's
 * Acceso, to a single Cargo_AutomaticoDB built when the object is constructed. Each method wraps
 * its call in try/catch and throws a new plain Exception carrying only the message. Callers
 * therefore see neither the original exception type nor its stack trace.
 */
using zallaza.DataBase;
using zallaza.Models;
using System;
using System.Collections.Generic;

namespace zallaza.BussinesLogic
{
    public class Cargo_AutomaticoBL
    {
        /// <summary>
        /// Created once per BL object and reused by all five methods; nothing here resets it
        /// between calls.
        /// </summary>
        private Cargo_AutomaticoDB cargo_automaticodb = new Cargo_AutomaticoDB();

        /// <summary>
        /// Bit_Actual and Bit_Futura pass through by ref, so whatever the DB layer writes to them
        /// lands directly in the caller's variables, even if it throws afterwards.
        /// </summary>
        public List<Cargo_Automatico> Listar(Acceso pentrada, ref int Bit_Actual, ref int Bit_Futura)
        {
            try
            {
                return cargo_automaticodb.Listar(pentrada, ref Bit_Actual, ref Bit_Futura);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<Cargo_Automatico> Dato_Cargo_Automatico(Acceso pentrada, int Id, ref int Bit_Actual, ref int Bit_Futura)
        {
            try
            {
                return cargo_automaticodb.Dato_Cargo_Automatico(pentrada, Id, ref Bit_Actual, ref Bit_Futura);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

        }

        public Boolean Registrar(Acceso pentrada, Cargo_Automatico cargo_automatico)
        {
            try
            {
                return cargo_automaticodb.Registrar(pentrada, cargo_automatico);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Actualizar(Acceso pentrada, Cargo_Automatico cargo_automatico)
        {
            try
            {
                return cargo_automaticodb.Actualizar(pentrada, cargo_automatico);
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
                return cargo_automaticodb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
