/*
 * Reads and writes transfer records through a single stored procedure, Transferencia_pUP, by
 * passing an operation code in the first parameter position. Every method follows the same path:
 * it reads the connection string from AppSettings, wraps a new SqlConnection in a
 * clsStoredProcedure, resets it, adds parameters in a fixed positional order and calls exec. The
 * list methods convert each row of the first returned table into a Transferencia. The write
 * methods ignore the returned DataSet and report success by returning normally. Because parameters
 * are positional, the order of add calls has to match the procedure's parameter list.
 */
using zallaza.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;


namespace zallaza.DataBase
{
    /// <summary>
    /// Parameter positions as the writes use them: 1 operation code, 2 an empty slot, 3 to 5 Año,
    /// Mes and Día, 6 and 7 origin and destination account names, 8 Concepto, 9 Importe, 10 Nota,
    /// 11 IdTransferencia. The lookups pad with empty add() calls so their id also lands in
    /// position 11.
    /// </summary>
    public class TransferenciaDB
    {
        /// <summary>
        /// Sends only the "LT" code and maps every returned row; no filter or paging is applied
        /// here.
        /// </summary>
        public List<Transferencia> Listar()
        {

            List<Transferencia> listaTransferencias = new List<Transferencia>();

            try
            {
                SqlConnection sqlCnx = new SqlConnection();
                // A missing strCnxApp key makes AppSettings return null, so ToString throws a
                // NullReferenceException; the catch below turns it into a plain Exception.
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;
                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("LT");
                DataSet dsTransferencias = eje.exec("Transferencia_pUP");

                //-- Conversion DataSet -> List<Transferencia>
                foreach (DataRow fila in dsTransferencias.Tables[0].Rows)
                {
                    // The same row-to-object mapping is repeated in all three read methods, so a
                    // column rename must be changed in each. A DBNull in any numeric column makes
                    // the Convert call throw, while DBNull in a string column becomes an empty
                    // string. Año, Mes and Día go through Convert.ToInt16, so a value such as
                    // 40000 would overflow.
                    Transferencia transferencia = new Transferencia()
                    {
                        IdTransferencia = Convert.ToInt32(fila["IdTransferencia"]),
                        Nom_Cuenta_Origen = fila["Nom_Cuenta_Origen"].ToString(),
                        Nom_Cuenta_Destino = fila["Nom_Cuenta_Destino"].ToString(),
                        Año = Convert.ToInt16(fila["Año"]),
                        Mes = Convert.ToInt16(fila["Mes"]),
                        Día = Convert.ToInt16(fila["Día"]),
                        Concepto = fila["Concepto"].ToString(),
                        Importe = Convert.ToDecimal(fila["Importe"]),
                        Nota = fila["Nota"].ToString(),
                        IdSubTransaccion = Convert.ToInt32(fila["IdSubTransaccion"])
                    };
                    listaTransferencias.Add(transferencia);

                }
                sqlCnx.Close();

            }
            catch (Exception ex)
            {

                // Only the message is carried over, so callers receive a plain Exception and
                // cannot catch SqlException or other specific types from this method.
                throw new Exception(ex.Message);
            }

            // Returns an empty list, not null, when the procedure returns a table with no rows.
            return listaTransferencias;
        }

        // LISTAR BUSQUEDA 
        public List<Transferencia> Buscar(string Busqueda)
        {

            // Same flow as Listar, but it sends the "LB" code and the search text.
            List<Transferencia> listaTransferencias = new List<Transferencia>();



            try
            {
                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;
                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("LB");
                // The search text goes into position 2 unchanged. It is not trimmed or checked for
                // null here, so the procedure decides how it matches.
                eje.parametros.add(Busqueda);
                DataSet dsTransferencias = eje.exec("Transferencia_pUP");

                //-- Conversion DataSet -> List<Transferencia>
                foreach (DataRow fila in dsTransferencias.Tables[0].Rows)
                {
                    Transferencia transferencia = new Transferencia()
                    {
                        IdTransferencia = Convert.ToInt32(fila["IdTransferencia"]),
                        Nom_Cuenta_Origen = fila["Nom_Cuenta_Origen"].ToString(),
                        Nom_Cuenta_Destino = fila["Nom_Cuenta_Destino"].ToString(),
                        Año = Convert.ToInt16(fila["Año"]),
                        Mes = Convert.ToInt16(fila["Mes"]),
                        Día = Convert.ToInt16(fila["Día"]),
                        Concepto = fila["Concepto"].ToString(),
                        Importe = Convert.ToDecimal(fila["Importe"]),
                        Nota = fila["Nota"].ToString(),
                        IdSubTransaccion = Convert.ToInt32(fila["IdSubTransaccion"])
                    };
                    listaTransferencias.Add(transferencia);

                }
                sqlCnx.Close();

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }

            return listaTransferencias;
        }



        /// <summary>
        /// Returns a list although the lookup is by id. Callers get zero rows when no transfer
        /// matches and should not assume exactly one.
        /// </summary>
        public List<Transferencia> DatosTransferencia(int IdTransferencia)
        {

            List<Transferencia> listaTransferencias = new List<Transferencia>();

            try
            {
                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;
                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("LG");
                // These nine empty adds fill positions 2 to 10, so the id lands in position 11,
                // the same slot Actualizar and Eliminar use. Adding or removing one would shift
                // the id into another parameter.
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add(IdTransferencia);
                DataSet dsTransferencias = eje.exec("Transferencia_pUP");

                //-- Conversion DataSet -> List<Transferencia>
                foreach (DataRow fila in dsTransferencias.Tables[0].Rows)
                {
                    Transferencia transferencia = new Transferencia()
                    {
                        IdTransferencia = Convert.ToInt32(fila["IdTransferencia"]),
                        Nom_Cuenta_Origen = fila["Nom_Cuenta_Origen"].ToString(),
                        Nom_Cuenta_Destino = fila["Nom_Cuenta_Destino"].ToString(),
                        Año = Convert.ToInt16(fila["Año"]),
                        Mes = Convert.ToInt16(fila["Mes"]),
                        Día = Convert.ToInt16(fila["Día"]),
                        Concepto = fila["Concepto"].ToString(),
                        Importe = Convert.ToDecimal(fila["Importe"]),
                        Nota = fila["Nota"].ToString(),
                        IdSubTransaccion = Convert.ToInt32(fila["IdSubTransaccion"])
                    };
                    listaTransferencias.Add(transferencia);

                }
                sqlCnx.Close();

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }

            return listaTransferencias;
        }



        /// <summary>
        /// Uses the "I" code with ten positions and no id, so the procedure assigns the key.
        /// IdSubTransaccion is not sent either. The method never returns false: either exec returns
        /// and it gives true, or the exception propagates.
        /// </summary>
        public Boolean Registrar(Transferencia transferencia)
        {
            Boolean resultado = false;
            try
            {
                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;
                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("I");
                // Keeps position 2 empty so Año starts at position 3, matching the layout in
                // Actualizar.
                eje.parametros.add();
                eje.parametros.add(transferencia.Año);
                eje.parametros.add(transferencia.Mes);
                eje.parametros.add(transferencia.Día);
                eje.parametros.add(transferencia.Nom_Cuenta_Origen);
                eje.parametros.add(transferencia.Nom_Cuenta_Destino);
                eje.parametros.add(transferencia.Concepto);
                eje.parametros.add(transferencia.Importe);
                eje.parametros.add(transferencia.Nota);

                DataSet dsTransferencia = eje.exec("Transferencia_pUP");

                // Success is only that exec did not throw. The DataSet is not inspected, so a
                // procedure that affects no rows still yields true.
                resultado = true;

                sqlCnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return resultado;

        }

        /// <summary>
        /// Sends the same ten values as Registrar plus IdTransferencia in position 11. This
        /// rewrites every field listed, so callers must pass a fully loaded object, not only the
        /// changed fields.
        /// </summary>
        public Boolean Actualizar(Transferencia transferencia)
        {
            Boolean resultado = false;
            try
            {
                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;
                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("U");
                eje.parametros.add();
                eje.parametros.add(transferencia.Año);
                eje.parametros.add(transferencia.Mes);
                eje.parametros.add(transferencia.Día);
                eje.parametros.add(transferencia.Nom_Cuenta_Origen);
                eje.parametros.add(transferencia.Nom_Cuenta_Destino);
                eje.parametros.add(transferencia.Concepto);
                eje.parametros.add(transferencia.Importe);
                eje.parametros.add(transferencia.Nota);
                // Only the id in position 11 selects the row to change; the other values are the
                // new contents.
                eje.parametros.add(transferencia.IdTransferencia);
                DataSet dsTransferencia = eje.exec("Transferencia_pUP");

                resultado = true;

                sqlCnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return resultado;

        }

        /// <summary>
        /// Only IdTransferencia is read from the object; every other property may be left unset.
        /// </summary>
        public Boolean Eliminar(Transferencia transferencia)
        {
            Boolean resultado = false;
            try
            {
                SqlConnection sqlCnx = new SqlConnection();
                string strCnxApp = ConfigurationManager.AppSettings["strCnxApp"].ToString();
                sqlCnx.ConnectionString = strCnxApp;
                clsStoredProcedure eje = new clsStoredProcedure(sqlCnx);
                eje.reset();
                eje.parametros.add("D");
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                eje.parametros.add();
                // Nine empty adds place the id in position 11. True means only that exec returned,
                // even when no row had that id.
                eje.parametros.add(transferencia.IdTransferencia);
                DataSet dsTransferencia = eje.exec("Transferencia_pUP");
                resultado = true;

                sqlCnx.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            return resultado;

        }




    }
}
