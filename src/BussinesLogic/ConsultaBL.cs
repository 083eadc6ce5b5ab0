/*
 * Report and dashboard queries plus two generating operations, all passed to one ConsultaDB with
 * the caller's Acceso. The Estado_Cuenta, Ingresos and Gastos reports take a year and month,
 * Bitacora_Visitas takes a date range and cita type, and Marketplace takes a free-text filter.
 * GeneraPlanEjecucion and GeneraCargosEnBasePlanEjecucion return only a bool, while
 * Listado_PlanEjecucion reads Ejecuta rows; this class enforces no order among them. Every method
 * turns a failure into a new Exception carrying just the message.
 */
using System;
using System.Collections.Generic;
using zallaza.DataBase;
using zallaza.Models;

namespace zallaza.BussinesLogic
{
    public class ConsultaBL
    {
        /// <summary>
        /// Single DB object for this ConsultaBL instance, created at construction.
        /// </summary>
        ConsultaDB consultadb = new ConsultaDB();

        /// <summary>
        /// pAño and pMes reach the DB unchecked, so a month of 0 or 13 is not rejected here.
        /// </summary>
        public List<rptEdoCuentaColonia> Estado_Cuenta_Colonia(Acceso pentrada, Int32 pAño, Int32 pMes)
        {
            try
            {
                return consultadb.Estado_Cuenta_Colonia(pentrada, pAño, pMes);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<rptEdoCuentaResidencia> Estado_Cuenta_Residencia(Acceso pentrada, Int32 pAño, Int32 pMes)
        {
            try
            {
                return consultadb.Estado_Cuenta_Residencia(pentrada, pAño, pMes);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<rptIngresosColonia> Ingresos_Colonia(Acceso pentrada, Int32 pAño, Int32 pMes)
        {
            try
            {
                return consultadb.Ingresos_Colonia(pentrada, pAño, pMes);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<rptGastosColonia> Gastos_Colonia(Acceso pentrada, Int32 pAño, Int32 pMes)
        {
            try
            {
                return consultadb.Gastos_Colonia(pentrada, pAño, pMes);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns cons_Bitacora_Visitas rows, while CitaBL.Bitacora_Visitas with the same kind of
        /// arguments returns BitacVisita rows from CitaDB; the two are separate queries.
        /// </summary>
        public List<cons_Bitacora_Visitas> Bitacora_Visitas(Acceso pentrada, DateTime pFecIni, DateTime pFecFin, String TipoCita)
        {
            try
            {
                return consultadb.Bitacora_Visitas(pentrada, pFecIni, pFecFin, TipoCita);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// filtro is passed as given; the DB layer decides how to handle null or empty.
        /// </summary>
        public List<Marketplace> Marketplace(Acceso pentrada, String filtro)
        {
            try
            {
                return consultadb.Marketplace(pentrada, filtro);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Comunica_Complejo and Comunica_Residentes both return cons_Aviso lists and take only the
        /// Acceso.
        /// </summary>
        public List<cons_Aviso> Comunica_Complejo(Acceso pentrada)
        {
            try
            {
                return consultadb.Comunica_Complejo(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        public List<cons_Aviso> Comunica_Residentes(Acceso pentrada)
        {
            try
            {
                return consultadb.Comunica_Residentes(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Avance_Pagos and Gasto_vs_Ingreso both return Dashboard rows for a year and month. Their
        /// signatures use int rather than Int32, which is the same type.
        /// </summary>
        public List<Dashboard> Avance_Pagos(Acceso pentrada, int Año, int Mes)
        {
            try
            {
                return consultadb.Avance_Pagos(pentrada, Año, Mes);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<Dashboard> Gasto_vs_Ingreso(Acceso pentrada, int Año, int Mes)
        {
            try
            {
                return consultadb.Gasto_vs_Ingreso(pentrada, Año, Mes);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public List<Ejecuta> Listado_PlanEjecucion(Acceso pentrada)
        {
            try
            {
                return consultadb.Listado_PlanEjecucion(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Returns whatever bool the DB layer gives; a false result is passed back and is not
        /// turned into an exception.
        /// </summary>
        public bool GeneraPlanEjecucion(Acceso pentrada)
        {
            try
            {
                return consultadb.GeneraPlanEjecucion(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public bool GeneraCargosEnBasePlanEjecucion(Acceso pentrada)
        {
            try
            {
                return consultadb.GeneraCargosEnBasePlanEjecucion(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Takes no filter beyond the Acceso.
        /// </summary>
        public List<cons_Contadores> Contadores(Acceso pentrada)
        {
            try
            {
                return consultadb.Contadores(pentrada);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
