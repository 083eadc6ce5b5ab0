/*
 * Wraps a single remote web API endpoint, api/Tipo_Cita/Tipo_Cita_pUP, for Tipo_Cita records. Each
 * public method builds a fresh EntradaRequest from the caller's Acceso and wraps it in a
 * Tipo_CitaRequest with an operation code and Tipo_Cita fields. It then POSTs that request through
 * RequestWebApi.Send to the base address read from the Direccion_wa app setting. A reply is
 * rejected when its result is 0 or its data text contains ERROR. Otherwise the two reading methods
 * parse the data as a JSON DataSet and map rows of its first table to Tipo_Cita objects, while the
 * three writing methods return true. No state survives between calls, and every failure reaches
 * the caller as a plain Exception carrying only a message.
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
    /// Has no fields, and each method creates its own client and request objects, so one instance
    /// can serve any number of calls in any order.
    /// </summary>
    public class Tipo_CitaDB
    {
        /// <summary>
        /// Sends code L with Id 0, empty text fields and 0 days, and returns one Tipo_Cita per row
        /// of the first returned table; an empty table yields an empty list. Id_TipoCita_mod is
        /// left unset on these objects.
        /// </summary>
        public List<Tipo_Cita> Listar(Acceso entrada)
        {
            List<Tipo_Cita> lOpcion = new List<Tipo_Cita>();

            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_CitaRequest request_T_Cita = new Tipo_CitaRequest();

            try
            {
                // The endpoint path is appended with no separator, so the setting must already end
                // with a slash. A missing key makes AppSettings return null and ToString throw,
                // and the catch below rewraps that exception.
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                // Id_Ambiente, Aplicacion and Equipo are the same fixed values in every method of
                // these classes; only Clave, Sesion and Id_Usuario vary, and they come from the
                // caller's Acceso.
                req_entrada.Id_Ambiente = 1;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                // Pantalla is a literal naming this class and method, not derived from it, so
                // renaming the method leaves the old text in the request.
                req_entrada.Pantalla = "Tipo_CitaDB.Listar";

                request_T_Cita.oEntrada = req_entrada;
                request_T_Cita.Id_Usuario = entrada.Id_Usuario;
                request_T_Cita.Cve_Operacion = "L";
                request_T_Cita.Id_TipoCita = 0;
                request_T_Cita.Desc_TipoCita = "";
                request_T_Cita.Abrev_TipoCita = "";
                request_T_Cita.Cant_Dias_Vig = 0;

                // All five methods call the same endpoint, so only Cve_Operacion and the fields
                // filled in tell the calls apart.
                result = wa.Send<Tipo_CitaRequest>(url + "api/Tipo_Cita/Tipo_Cita_pUP", request_T_Cita, "POST");

                // A result of 0 marks a failed call, and the reply's message becomes the exception
                // text.
                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                // A null data throws here, before the text check. Contains is case-sensitive, so
                // only an upper-case ERROR counts, but it counts anywhere in the text, including
                // inside a returned description.
                string data = result.data.ToString();
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                // Newtonsoft's DataSet converter expects a JSON object whose properties are tables
                // holding arrays of rows. Only Tables[0] is read below, and a reply with no tables
                // throws on that index.
                DataSet ds_consulta = JsonConvert.DeserializeObject<DataSet>(data);

                // A missing column throws on the indexer, and Convert.ToInt32 throws on DBNull or
                // on a value outside the int range; ToString turns DBNull into an empty string.
                foreach (DataRow row in ds_consulta.Tables[0].Rows)
                {
                    Tipo_Cita tipo_cita = new Tipo_Cita()
                    {
                        Id_TipoCita = Convert.ToInt32(row["Id_TipoCita"]),
                        Desc_TipoCita = row["Desc_TipoCita"].ToString(),
                        Abrev_TipoCita = row["Abrev_TipoCita"].ToString(),
                        Cant_Dias_Vig = Convert.ToInt32(row["Cant_Dias_Vig"])
                    };
                    lOpcion.Add(tipo_cita);
                }
                return lOpcion;
            }
            catch (System.Exception ex)
            {
                // Every exception from the try block, including the ones thrown above, is replaced
                // by a new Exception with the same message, so callers see neither the original
                // type nor its stack trace.
                throw new Exception(ex.Message);
            }

        }
        /// <summary>
        /// Sends code LP with pId as Id_TipoCita. It returns a list rather than one object, so
        /// callers must handle zero or several rows themselves.
        /// </summary>
        public List<Tipo_Cita> Dato_Tipo_Cita(Acceso entrada, int pId)
        {
            List<Tipo_Cita> lOpcion = new List<Tipo_Cita>();

            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_CitaRequest request_T_Cita = new Tipo_CitaRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                req_entrada.Pantalla = "Tipo_CitaDB.Dato_Tipo_Cita";

                request_T_Cita.oEntrada = req_entrada;
                request_T_Cita.Id_Usuario = entrada.Id_Usuario;
                request_T_Cita.Cve_Operacion = "LP";
                request_T_Cita.Id_TipoCita = pId;
                request_T_Cita.Desc_TipoCita = "";
                request_T_Cita.Abrev_TipoCita = "";
                request_T_Cita.Cant_Dias_Vig = 0;

                result = wa.Send<Tipo_CitaRequest>(url + "api/Tipo_Cita/Tipo_Cita_pUP", request_T_Cita, "POST");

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
                    // Id_TipoCita_mod is filled from the same Id column because Actualizar sends
                    // that field as the key; for example, a row with Id 7 yields both Id_TipoCita
                    // and Id_TipoCita_mod as 7.
                    Tipo_Cita tipo_cita = new Tipo_Cita()
                    {
                        Id_TipoCita = Convert.ToInt32(row["Id_TipoCita"]),
                        Id_TipoCita_mod = Convert.ToInt32(row["Id_TipoCita"]),
                        Desc_TipoCita = row["Desc_TipoCita"].ToString(),
                        Abrev_TipoCita = row["Abrev_TipoCita"].ToString(),
                        Cant_Dias_Vig = Convert.ToInt32(row["Cant_Dias_Vig"])
                    };
                    lOpcion.Add(tipo_cita);
                }
                return lOpcion;
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }
        public bool Registrar(Acceso entrada, Tipo_Cita tipo_cita)
        {
            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_CitaRequest request_T_Cita = new Tipo_CitaRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                req_entrada.Pantalla = "Tipo_CitaDB.Registrar";

                request_T_Cita.oEntrada = req_entrada;
                request_T_Cita.Id_Usuario = entrada.Id_Usuario;
                request_T_Cita.Cve_Operacion = "I";
                request_T_Cita.Id_TipoCita = 0;

                request_T_Cita.Desc_TipoCita = tipo_cita.Desc_TipoCita;
                request_T_Cita.Abrev_TipoCita = tipo_cita.Abrev_TipoCita;
                request_T_Cita.Cant_Dias_Vig = tipo_cita.Cant_Dias_Vig;

                result = wa.Send<Tipo_CitaRequest>(url + "api/Tipo_Cita/Tipo_Cita_pUP", request_T_Cita, "POST");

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
        /// Sends code U keyed by tipo_cita.Id_TipoCita_mod rather than Id_TipoCita. The object
        /// should therefore come from Dato_Tipo_Cita or have that field set by hand; an object
        /// built by Listar does not carry it.
        /// </summary>
        public bool Actualizar(Acceso entrada, Tipo_Cita tipo_cita)
        {
            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_CitaRequest request_T_Cita = new Tipo_CitaRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                req_entrada.Pantalla = "Tipo_CitaDB.Actualizar";

                request_T_Cita.oEntrada = req_entrada;
                request_T_Cita.Id_Usuario = entrada.Id_Usuario;
                request_T_Cita.Cve_Operacion = "U";
                request_T_Cita.Id_TipoCita = tipo_cita.Id_TipoCita_mod;
                request_T_Cita.Desc_TipoCita = tipo_cita.Desc_TipoCita;
                request_T_Cita.Abrev_TipoCita = tipo_cita.Abrev_TipoCita;
                request_T_Cita.Cant_Dias_Vig = tipo_cita.Cant_Dias_Vig;

                result = wa.Send<Tipo_CitaRequest>(url + "api/Tipo_Cita/Tipo_Cita_pUP", request_T_Cita, "POST");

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
        /// Sends code D with pId and blank other fields. Like the other writes, it returns true or
        /// throws.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {

            RequestWebApi wa = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest req_entrada = new EntradaRequest();
            Tipo_CitaRequest request_T_Cita = new Tipo_CitaRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                req_entrada.Id_Ambiente = 1;
                req_entrada.Usuario = entrada.Usuario;
                req_entrada.Clave = entrada.Clave;
                req_entrada.Aplicacion = 1;
                req_entrada.Equipo = "WEB";
                req_entrada.Sesion = entrada.Id_Num_cnxSesion;
                req_entrada.Pantalla = "Tipo_CitaDB.Eliminar";

                request_T_Cita.oEntrada = req_entrada;
                request_T_Cita.Id_Usuario = entrada.Id_Usuario;
                request_T_Cita.Cve_Operacion = "D";
                request_T_Cita.Id_TipoCita = pId;
                request_T_Cita.Desc_TipoCita = "";
                request_T_Cita.Abrev_TipoCita = "";
                request_T_Cita.Cant_Dias_Vig = 0;

                result = wa.Send<Tipo_CitaRequest>(url + "api/Tipo_Cita/Tipo_Cita_pUP", request_T_Cita, "POST");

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
    }
}
