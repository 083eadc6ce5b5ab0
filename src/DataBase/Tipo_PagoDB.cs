/*
 * Issues all reads and writes of Tipo_Pago records as POSTs to the remote endpoint
 * api/Tipo_Pago/Tipo_Pago_pUP, whose base address comes from the Direccion_wa app setting. Every
 * method builds its own EntradaRequest and Tipo_PagoRequest, differing only in the operation code
 * and in which Tipo_Pago fields carry real values. Replies pass through the same two failure
 * checks: a zero result flag and an ERROR marker in the data text. Reads then map the first
 * DataSet table to Tipo_Pago objects, writes return true, and any exception is rethrown as a plain
 * Exception with its message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using zallaza.Models;
using System.Configuration;
using System.Data.SqlClient;
using zallaza.Clases;
using Newtonsoft.Json;
using zallaza.Models.Request;
using System.Data;

namespace zallaza.DataBase
{
    /// <summary>
    /// Holds no state, so calls may be made in any order and from separate instances.
    /// </summary>
    public class Tipo_PagoDB
    {
        /// <summary>
        /// Sends code L with Id 0 and empty texts, and returns one Tipo_Pago per row with Id,
        /// description and abbreviation; Id_TipoPago_mod stays unset.
        /// </summary>
        public List<Tipo_Pago> Listar(Acceso entrada)
        {
            List<Tipo_Pago> lOpcion = new List<Tipo_Pago>();

            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_PagoRequest request_T_Pago = new Tipo_PagoRequest();

            try
            {
                // A missing Direccion_wa key throws here on ToString of null, before any request
                // is built.
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                // Sesion and Clave come from the caller's Acceso, so an expired or empty session
                // is sent as is.
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                req_entrada.Pantalla = "Tipo_PagoDB.Listar";

                request_T_Pago.oEntrada = req_entrada;
                request_T_Pago.Id_Usuario = entrada.Id_Usuario;
                request_T_Pago.Cve_Operacion = "L";
                request_T_Pago.Id_TipoPago = 0;
                request_T_Pago.Desc_TipoPago = "";
                request_T_Pago.Abrev_TipoPago = "";

                // The same path and verb are used by all five methods; Cve_Operacion is the only
                // field that changes the meaning of the call.
                result = wa.Send<Tipo_PagoRequest>(url + "api/Tipo_Pago/Tipo_Pago_pUP", request_T_Pago, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                // Data is converted to text before the marker check, and the same string is what
                // gets parsed below.
                string data = result.data.ToString();
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                // The reply must be a JSON object of named row arrays; anything else makes
                // DeserializeObject throw.
                DataSet ds_consulta = JsonConvert.DeserializeObject<DataSet>(data);

                // Columns are read by name, so a reply missing Id_TipoPago, Desc_TipoPago or
                // Abrev_TipoPago throws instead of returning partial rows.
                foreach (DataRow row in ds_consulta.Tables[0].Rows)
                {
                    Tipo_Pago tipo_pago = new Tipo_Pago()
                    {
                        Id_TipoPago = Convert.ToInt32(row["Id_TipoPago"]),
                        Desc_TipoPago = row["Desc_TipoPago"].ToString(),
                        Abrev_TipoPago = row["Abrev_TipoPago"].ToString()
                    };
                    lOpcion.Add(tipo_pago);
                }
                return lOpcion;
            }
            catch (System.Exception ex)
            {
                // Wraps only the message, so a caller cannot tell a transport error from a parse
                // error by exception type.
                throw new Exception(ex.Message);
            }

        }
        /// <summary>
        /// Sends code LP with pId; the result is a list that may be empty when no row matches.
        /// </summary>
        public List<Tipo_Pago> Dato_Tipo_Pago(Acceso entrada, int pId)
        {
            List<Tipo_Pago> lOpcion = new List<Tipo_Pago>();

            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_PagoRequest request_T_Pago = new Tipo_PagoRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                req_entrada.Pantalla = "Tipo_PagoDB.Dato_Tipo_Pago";

                request_T_Pago.oEntrada = req_entrada;
                request_T_Pago.Id_Usuario = entrada.Id_Usuario;
                request_T_Pago.Cve_Operacion = "LP";
                request_T_Pago.Id_TipoPago = pId;
                request_T_Pago.Desc_TipoPago = "";
                request_T_Pago.Abrev_TipoPago = "";

                result = wa.Send<Tipo_PagoRequest>(url + "api/Tipo_Pago/Tipo_Pago_pUP", request_T_Pago, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                string data = result.data.ToString();
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                DataSet ds_consulta = JsonConvert.DeserializeObject<DataSet>(data);

                foreach (DataRow row in ds_consulta.Tables[0].Rows)
                {
                    // Id_TipoPago_mod mirrors Id_TipoPago because Actualizar keys its request on
                    // the _mod field; for a row with Id 3, both fields become 3.
                    Tipo_Pago tipo_pago = new Tipo_Pago()
                    {
                        Id_TipoPago = Convert.ToInt32(row["Id_TipoPago"]),
                        Id_TipoPago_mod = Convert.ToInt32(row["Id_TipoPago"]),
                        Desc_TipoPago = row["Desc_TipoPago"].ToString(),
                        Abrev_TipoPago = row["Abrev_TipoPago"].ToString()
                    };
                    lOpcion.Add(tipo_pago);
                }
                return lOpcion;
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }
        public bool Registrar(Acceso entrada, Tipo_Pago tipo_pago)
        {
            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_PagoRequest request_T_Pago = new Tipo_PagoRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                req_entrada.Pantalla = "Tipo_PagoDB.Registrar";

                request_T_Pago.oEntrada = req_entrada;
                request_T_Pago.Id_Usuario = entrada.Id_Usuario;
                request_T_Pago.Cve_Operacion = "I";
                // Id 0 is always sent for this code, whatever tipo_pago.Id_TipoPago holds.
                request_T_Pago.Id_TipoPago = 0;                
                request_T_Pago.Desc_TipoPago = tipo_pago.Desc_TipoPago;
                request_T_Pago.Abrev_TipoPago = tipo_pago.Abrev_TipoPago;

                result = wa.Send<Tipo_PagoRequest>(url + "api/Tipo_Pago/Tipo_Pago_pUP", request_T_Pago, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                string data = result.data.ToString();
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }
        /// <summary>
        /// Sends code U keyed on tipo_pago.Id_TipoPago_mod, so a Tipo_Pago from Listar, which lacks
        /// that field, must have it set first.
        /// </summary>
        public bool Actualizar(Acceso entrada, Tipo_Pago tipo_pago)
        {
            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_PagoRequest request_T_Pago = new Tipo_PagoRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                req_entrada.Pantalla = "Tipo_PagoDB.Actualizar";

                request_T_Pago.oEntrada = req_entrada;
                request_T_Pago.Id_Usuario = entrada.Id_Usuario;
                request_T_Pago.Cve_Operacion = "U";
                // The key is the _mod field, not Id_TipoPago; only description and abbreviation
                // are updated from the object.
                request_T_Pago.Id_TipoPago = tipo_pago.Id_TipoPago_mod;
                request_T_Pago.Desc_TipoPago = tipo_pago.Desc_TipoPago;
                request_T_Pago.Abrev_TipoPago = tipo_pago.Abrev_TipoPago;
                

                result = wa.Send<Tipo_PagoRequest>(url + "api/Tipo_Pago/Tipo_Pago_pUP", request_T_Pago, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                string data = result.data.ToString();
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Sends code D with pId. It returns true when both failure checks pass and throws
        /// otherwise.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {

            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_PagoRequest request_T_Pago = new Tipo_PagoRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                req_entrada.Pantalla = "Tipo_PagoDB.Eliminar";

                request_T_Pago.oEntrada = req_entrada;
                request_T_Pago.Id_Usuario = entrada.Id_Usuario;
                request_T_Pago.Cve_Operacion = "D";
                // The Id is sent without a local check on its value.
                request_T_Pago.Id_TipoPago = pId;
                request_T_Pago.Desc_TipoPago = "";
                request_T_Pago.Abrev_TipoPago = "";

                // Nothing from this reply is returned except the pass or fail outcome of the
                // checks that follow.
                result = wa.Send<Tipo_PagoRequest>(url + "api/Tipo_Pago/Tipo_Pago_pUP", request_T_Pago, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                // The case-sensitive ERROR search is the only inspection of the delete reply's
                // data.
                string data = result.data.ToString();
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                // Failures reach the caller as a new Exception with the original message only.
                throw new Exception(ex.Message);
            }

        }
    }
}
