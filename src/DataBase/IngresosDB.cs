/*
 * Lists, searches, fetches by id, inserts, updates and deletes income records, all through
 * positional parameters passed to Ingreso_pUP. Each method builds a SqlConnection from the
 * strCnxApp setting without opening it, hands it to a clsStoredProcedure, and calls reset. It then
 * adds an operation code first and field values in a fixed order, calls exec and maps the rows of
 * Tables[0] to Ingreso objects. No state survives between calls.
 */
using zallaza.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace zallaza.DataBase
{
    public class IngresosDB
    {
        /// <summary>
        /// Code LT takes no further values. Each result row becomes one Ingreso in table order, and
        /// no rows gives an empty list.
        /// </summary>
        public List<Ingreso> Listar()
        {
            List<Ingreso> ingresos = new List<Ingreso>();
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("LT");

                DataSet retorno = datos.exec("Ingreso_pUP");

                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    Ingreso ing = new Ingreso();
                    // A DBNull in IdIngreso, Año, Mes, Día, Importe or IdSubTransaccion makes
                    // Convert throw and fails the whole call. A DBNull in Nom_Cuenta, Concepto or
                    // Nota maps to an empty string.
                    ing.IdIngreso = Convert.ToInt32(row["IdIngreso"]);
                    ing.Nom_Cuenta = row["Nom_Cuenta"].ToString();
                    ing.Año = Convert.ToInt16(row["Año"]);
                    ing.Mes = Convert.ToInt16(row["Mes"]);
                    ing.Día = Convert.ToInt16(row["Día"]);
                    ing.Concepto = row["Concepto"].ToString();
                    ing.Importe = Convert.ToDecimal(row["Importe"]);
                    ing.Nota = row["Nota"].ToString();
                    ing.IdSubTransaccion = Convert.ToInt32(row["IdSubTransaccion"]);

                    ingresos.Add(ing);
                }

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return ingresos;
        }

        /// <summary>
        /// Sends code LB, not the LS used by GastosDB.Buscar, with the search text unchanged in the
        /// second slot.
        /// </summary>
        public List<Ingreso> Buscar(string Busqueda)
        {
            List<Ingreso> ingresos = new List<Ingreso>();
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("LB");
                datos.parametros.add(Busqueda);

                DataSet retorno = datos.exec("Ingreso_pUP");

                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    Ingreso ing = new Ingreso();
                    ing.IdIngreso = Convert.ToInt32(row["IdIngreso"]);
                    ing.Nom_Cuenta = row["Nom_Cuenta"].ToString();
                    ing.Año = Convert.ToInt16(row["Año"]);
                    ing.Mes = Convert.ToInt16(row["Mes"]);
                    ing.Día = Convert.ToInt16(row["Día"]);
                    ing.Concepto = row["Concepto"].ToString();
                    ing.Importe = Convert.ToDecimal(row["Importe"]);
                    ing.Nota = row["Nota"].ToString();
                    ing.IdSubTransaccion = Convert.ToInt32(row["IdSubTransaccion"]);

                    ingresos.Add(ing);
                }

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return ingresos;
        }

        /// <summary>
        /// Returns a list for a single id, which is empty when nothing matches.
        /// </summary>
        public List<Ingreso> DatosIngreso(int IdIngreso)
        {
            List<Ingreso> ingresos = new List<Ingreso>();
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("LG");
                // Eight empty adds place IdIngreso in the tenth slot (1 + 8 + 1). Actualizar fills
                // that same position with the id after the code, a blank and seven field values,
                // so the filler count must stay at eight.
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add(IdIngreso);

                DataSet retorno = datos.exec("Ingreso_pUP");

                foreach (DataRow row in retorno.Tables[0].Rows)
                {
                    Ingreso ing = new Ingreso();
                    ing.IdIngreso = Convert.ToInt32(row["IdIngreso"]);
                    ing.Nom_Cuenta = row["Nom_Cuenta"].ToString();
                    ing.Año = Convert.ToInt16(row["Año"]);
                    ing.Mes = Convert.ToInt16(row["Mes"]);
                    ing.Día = Convert.ToInt16(row["Día"]);
                    ing.Concepto = row["Concepto"].ToString();
                    ing.Importe = Convert.ToDecimal(row["Importe"]);
                    ing.Nota = row["Nota"].ToString();
                    ing.IdSubTransaccion = Convert.ToInt32(row["IdSubTransaccion"]);

                    ingresos.Add(ing);
                }

                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return ingresos;
        }

        /// <summary>
        /// True means exec returned without throwing. Any failure comes back as the rethrown
        /// Exception, so false is never returned.
        /// </summary>
        public bool Registrar(Ingreso ingreso)
        {
            bool inserta = false;
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("I");
                // Slot two is left empty and no id is sent. The returned DataSet is not read, so
                // nothing from the insert result reaches the caller.
                datos.parametros.add();
                datos.parametros.add(ingreso.Año);
                datos.parametros.add(ingreso.Mes);
                datos.parametros.add(ingreso.Día);
                datos.parametros.add(ingreso.Nom_Cuenta);
                datos.parametros.add(ingreso.Concepto);
                datos.parametros.add(ingreso.Importe);
                datos.parametros.add(ingreso.Nota);

                DataSet retorno = datos.exec("Ingreso_pUP");

                inserta = true;
                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return inserta;
        }

        /// <summary>
        /// Every field of ingreso is sent, so callers must load the full record before changing any
        /// of it. IdIngreso goes last, in slot ten.
        /// </summary>
        public bool Actualizar(Ingreso ingreso)
        {
            bool actualiza = false;
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("U");
                datos.parametros.add();
                datos.parametros.add(ingreso.Año);
                datos.parametros.add(ingreso.Mes);
                datos.parametros.add(ingreso.Día);
                datos.parametros.add(ingreso.Nom_Cuenta);
                datos.parametros.add(ingreso.Concepto);
                datos.parametros.add(ingreso.Importe);
                datos.parametros.add(ingreso.Nota);
                datos.parametros.add(ingreso.IdIngreso);

                DataSet retorno = datos.exec("Ingreso_pUP");

                actualiza = true;
                cnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return actualiza;
        }

        /// <summary>
        /// Only ingreso.IdIngreso is used, placed in slot ten behind eight empty fillers; the other
        /// properties can be left unset.
        /// </summary>
        public bool Eliminar(Ingreso ingreso)
        {
            bool elimina = false;
            try
            {
                SqlConnection cnx = new SqlConnection();
                string strCnx = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                cnx.ConnectionString = strCnx;

                clsStoredProcedure datos = new clsStoredProcedure(cnx);
                datos.reset();
                datos.parametros.add("D");
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add();
                datos.parametros.add(ingreso.IdIngreso);

                DataSet retorno = datos.exec("Ingreso_pUP");

                elimina = true;
                cnx.Close();
            }
            catch (Exception ex)
            {
                // As in every method here, the rethrown Exception keeps the original message but
                // not its type, so callers cannot catch SqlException from these calls.
                throw new Exception(ex.Message);
            }
            return elimina;
        }
    }
}
