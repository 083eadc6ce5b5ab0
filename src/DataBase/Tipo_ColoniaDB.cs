/*
 * Performs remote calls for Tipo_Colonia records against api/Tipo_Colonia/Tipo_Colonia_pUP,
 * following the same pattern as the other DataBase classes but without a day-count field. Each
 * method fills an EntradaRequest with fixed environment values and the caller's session data, then
 * sets an operation code and the Tipo_Colonia fields on a Tipo_ColoniaRequest. It POSTs the
 * request via RequestWebApi.Send to the Direccion_wa base address. Failures are detected from a
 * zero result or an ERROR marker in the data, and then thrown. Successful reads are parsed from
 * JSON into a DataSet, while successful writes just return true.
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
    /// Stateless; the five methods share nothing but the configuration key and the endpoint path.
    /// </summary>
    public class Tipo_ColoniaDB
    {
        /// <summary>
        /// Sends code L with Id 0 and empty texts and maps every row of the first table into a
        /// Tipo_Colonia carrying Id, description and abbreviation. Id_TipoColonia_mod is not filled
        /// here.
        /// </summary>
        public List<Tipo_Colonia> Listar(Acceso entrada)
        {
            List<Tipo_Colonia> lOpcion = new List<Tipo_Colonia>();

            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_ColoniaRequest request_T_Colonia = new Tipo_ColoniaRequest();

            try
            {
                // The setting is read on every call rather than cached, so a change to the
                // configuration applies to the next request.
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                // These fixed environment values are copied verbatim into every request this class
                // builds; the credentials and session come from entrada.
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                // This literal must be edited by hand if the method is renamed, since nothing ties
                // it to the actual method name.
                req_entrada.Pantalla = "Tipo_ColoniaDB.Listar";

                request_T_Colonia.oEntrada = req_entrada;
                request_T_Colonia.Id_Usuario = entrada.Id_Usuario;
                request_T_Colonia.Cve_Operacion = "L";
                request_T_Colonia.Id_TipoColonia = 0;
                request_T_Colonia.Desc_TipoColonia = "";
                request_T_Colonia.Abrev_TipoColonia = "";

                // The call blocks until Send returns a Reply; the operation code set above is what
                // distinguishes this call from the others on the same path.
                result = wa.Send<Tipo_ColoniaRequest>(url + "api/Tipo_Colonia/Tipo_Colonia_pUP", request_T_Colonia, "POST");

                // A zero result is treated as failure, and the reply's own message is what the
                // caller finally sees.
                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                // The substring test is case-sensitive and matches ERROR anywhere in the text, so
                // a stored description containing that word would also be reported as an error.
                string data = result.data.ToString();
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                // Deserialization throws on text that is not a JSON object of tables, and that
                // exception is rewrapped by the catch.
                DataSet ds_consulta = JsonConvert.DeserializeObject<DataSet>(data);

                // Only the first table is mapped. Zero rows produce an empty list, while a null or
                // non-numeric Id_TipoColonia makes Convert.ToInt32 throw.
                foreach (DataRow row in ds_consulta.Tables[0].Rows)
                {
                    Tipo_Colonia tipo_colonia = new Tipo_Colonia()
                    {
                        Id_TipoColonia = Convert.ToInt32(row["Id_TipoColonia"]),
                        Desc_TipoColonia = row["Desc_TipoColonia"].ToString(),
                        Abrev_TipoColonia = row["Abrev_TipoColonia"].ToString()                     
                    };
                    lOpcion.Add(tipo_colonia);
                }
                return lOpcion;
            }
            catch (System.Exception ex)
            {
                // Rewrapping keeps only the message, so the exception type and any inner exception
                // from Send or the parser are lost to the caller.
                throw new Exception(ex.Message);
            }

        }
        /// <summary>
        /// Sends code LP with pId and returns whatever rows come back, possibly none, as a list.
        /// </summary>
        public List<Tipo_Colonia> Dato_Tipo_Colonia(Acceso entrada, int pId)
        {
            List<Tipo_Colonia> lOpcion = new List<Tipo_Colonia>();

            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_ColoniaRequest request_T_Colonia = new Tipo_ColoniaRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                req_entrada.Pantalla = "Tipo_ColoniaDB.Dato_Tipo_Colonia";

                request_T_Colonia.oEntrada = req_entrada;
                request_T_Colonia.Id_Usuario = entrada.Id_Usuario;
                request_T_Colonia.Cve_Operacion = "LP";
                request_T_Colonia.Id_TipoColonia = pId;
                request_T_Colonia.Desc_TipoColonia = "";
                request_T_Colonia.Abrev_TipoColonia = "";

                result = wa.Send<Tipo_ColoniaRequest>(url + "api/Tipo_Colonia/Tipo_Colonia_pUP", request_T_Colonia, "POST");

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
                    // Id_TipoColonia_mod gets the same value as Id_TipoColonia so that the record
                    // can be passed straight to Actualizar, which reads only the _mod field as the
                    // key.
                    Tipo_Colonia tipo_colonia = new Tipo_Colonia()
                    {
                        Id_TipoColonia = Convert.ToInt32(row["Id_TipoColonia"]),
                        Id_TipoColonia_mod = Convert.ToInt32(row["Id_TipoColonia"]),
                        Desc_TipoColonia = row["Desc_TipoColonia"].ToString(),
                        Abrev_TipoColonia = row["Abrev_TipoColonia"].ToString()
                    };
                    lOpcion.Add(tipo_colonia);
                }
                return lOpcion;
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }
        public bool Registrar(Acceso entrada, Tipo_Colonia tipo_colonia)
        {
            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_ColoniaRequest request_T_Colonia = new Tipo_ColoniaRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                req_entrada.Pantalla = "Tipo_ColoniaDB.Registrar";

                request_T_Colonia.oEntrada = req_entrada;
                request_T_Colonia.Id_Usuario = entrada.Id_Usuario;
                request_T_Colonia.Cve_Operacion = "I";
                // The new record's Id is not read back; the method returns only true, so callers
                // wanting the Id must list again.
                request_T_Colonia.Id_TipoColonia = 0;                
                request_T_Colonia.Desc_TipoColonia = tipo_colonia.Desc_TipoColonia;
                request_T_Colonia.Abrev_TipoColonia = tipo_colonia.Abrev_TipoColonia;

                result = wa.Send<Tipo_ColoniaRequest>(url + "api/Tipo_Colonia/Tipo_Colonia_pUP", request_T_Colonia, "POST");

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
        /// Sends code U with the key taken from Id_TipoColonia_mod. Changing only Id_TipoColonia on
        /// the object has no effect on which record the request targets.
        /// </summary>
        public bool Actualizar(Acceso entrada, Tipo_Colonia tipo_colonia)
        {
            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_ColoniaRequest request_T_Colonia = new Tipo_ColoniaRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                req_entrada.Pantalla = "Tipo_ColoniaDB.Actualizar";

                request_T_Colonia.oEntrada = req_entrada;
                request_T_Colonia.Id_Usuario = entrada.Id_Usuario;
                request_T_Colonia.Cve_Operacion = "U";
                // For a record loaded by Dato_Tipo_Colonia with Id 4, both Id fields hold 4, and 4
                // is the key sent here.
                request_T_Colonia.Id_TipoColonia = tipo_colonia.Id_TipoColonia_mod;
                request_T_Colonia.Desc_TipoColonia = tipo_colonia.Desc_TipoColonia;
                request_T_Colonia.Abrev_TipoColonia = tipo_colonia.Abrev_TipoColonia;
                

                result = wa.Send<Tipo_ColoniaRequest>(url + "api/Tipo_Colonia/Tipo_Colonia_pUP", request_T_Colonia, "POST");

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
        /// Sends code D with pId as the only meaningful field. Success returns true; anything else
        /// throws.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {

            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_ColoniaRequest request_T_Colonia = new Tipo_ColoniaRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                req_entrada.Pantalla = "Tipo_ColoniaDB.Eliminar";

                request_T_Colonia.oEntrada = req_entrada;
                request_T_Colonia.Id_Usuario = entrada.Id_Usuario;
                request_T_Colonia.Cve_Operacion = "D";
                // pId is passed through unchecked, so 0 or a negative value still goes to the
                // remote call.
                request_T_Colonia.Id_TipoColonia = pId;
                request_T_Colonia.Desc_TipoColonia = "";
                request_T_Colonia.Abrev_TipoColonia = "";

                // The delete reply is not parsed; only the result flag and the ERROR text test
                // decide the outcome.
                result = wa.Send<Tipo_ColoniaRequest>(url + "api/Tipo_Colonia/Tipo_Colonia_pUP", request_T_Colonia, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                // A null data here throws NullReferenceException, which the catch turns into a
                // plain Exception.
                string data = result.data.ToString();
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                // As in every method, the caller receives a new Exception holding only the message
                // text.
                throw new Exception(ex.Message);
            }

        }
    }
}
