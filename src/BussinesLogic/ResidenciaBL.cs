/*
 * Passes Residencia list, lookup, insert, update and delete to one ResidenciaDB with the caller's
 * Acceso. It also offers Registrar_Masivo, which takes its start and end values as strings. Every
 * failure is rethrown as a new Exception carrying only the message.
 */
using System;
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class ResidenciaBL
    {
        /// <summary>
        /// One ResidenciaDB per ResidenciaBL, created at construction.
        /// </summary>
        ResidenciaDB residenciadb = new ResidenciaDB();

        public List<Residencia> Listar(Acceso pentrada)
        {
            try
            {
                return residenciadb.Listar(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<Residencia> Dato_Residencia(Acceso pentrada, int Id)
        {
            try
            {
                return residenciadb.Dato_Residencia(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Registrar(Acceso pentrada, Residencia residencia)
        {
            try
            {
                return residenciadb.Registrar(pentrada, residencia);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Actualizar(Acceso pentrada, Residencia residencia)
        {
            try
            {
                return residenciadb.Actualizar(pentrada, residencia);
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
                return residenciadb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Every bound arrives as a string, so nothing here parses them or checks that no_inicial
        /// is not above no_final or dpto_inicial above dpto_final; the DB layer receives them
        /// exactly as given.
        /// </summary>
        public Boolean Registrar_Masivo(Acceso pentrada, string calle, string no_inicial, string no_final, string no_piso, string dpto_inicial, string dpto_final)
        {
            try
            {
                return residenciadb.Registrar_Masivo(pentrada, calle, no_inicial, no_final, no_piso, dpto_inicial, dpto_final);
            }
            catch (Exception e)
            {
                // Rewrapping drops the original stack trace, so a failure from the bulk call
                // reaches the caller as message text only.
                throw new Exception(e.Message);
            }
        }
    }
}
