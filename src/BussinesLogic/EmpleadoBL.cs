/*
 * Layer over one EmpleadoDB for Empleado list, lookup, insert, update and delete, plus setting
 * gafete and foto files and the Entrada_Salida_Complejo call. Every method passes the caller's
 * Acceso and rethrows any failure as a new Exception holding only the message. The original
 * exception type and stack trace therefore do not reach the caller.
 */
using System;
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class EmpleadoBL
    {
        /// <summary>
        /// Created with each EmpleadoBL and reused by all its methods.
        /// </summary>
        EmpleadoDB empleadodb = new EmpleadoDB();

        public List<Empleado> Listar(Acceso pentrada)
        {
            try
            {
                return empleadodb.Listar(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<Empleado> Dato_Empleado(Acceso pentrada, int Id)
        {
            try
            {
                return empleadodb.Dato_Empleado(pentrada, Id);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Id_Empleado is by ref, so the DB layer can write a value into the caller's variable;
        /// anything written before a failure stays written.
        /// </summary>
        public Boolean Registrar(Acceso pentrada, Empleado empleado, ref int Id_Empleado)
        {
            try
            {
                return empleadodb.Registrar(pentrada, empleado, ref Id_Empleado);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public Boolean Actualizar(Acceso pentrada, Empleado empleado)
        {
            try
            {
                return empleadodb.Actualizar(pentrada, empleado);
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
                return empleadodb.Eliminar(pentrada, pId);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Gafete_Archivo and Foto_Archivo take the employee id and a file string; neither checks
        /// here that the string is non-empty or that the file exists.
        /// </summary>
        public Boolean Gafete_Archivo(Acceso pentrada, Int32 pId_Empleado, String Archivo)
        {
            try
            {
                return empleadodb.Gafete_Archivo(pentrada, pId_Empleado, Archivo);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        public Boolean Foto_Archivo(Acceso pentrada, Int32 pId_Empleado, String Archivo)
        {
            try
            {
                return empleadodb.Foto_Archivo(pentrada, pId_Empleado, Archivo);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Returns a String instead of a Boolean, and its content comes entirely from the DB layer.
        /// </summary>
        public String Entrada_Salida_Complejo(Acceso pentrada, Int32 pId_Empleado)
        {
            try
            {
                return empleadodb.Entrada_Salida_Complejo(pentrada, pId_Empleado);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
