/*
 * Wraps the residence maintenance calls of a remote web API: listing, single lookup, insert,
 * update, delete and bulk insert. Each method builds the same caller envelope from the Acceso
 * session data and fills a request whose operation code selects the action. It then POSTs the
 * request through RequestWebApi to a route under the Direccion_wa app setting. A reply with result
 * 0, or a payload containing the text ERROR, becomes an exception; the two read methods turn the
 * JSON payload into a DataSet and map the first table's rows to Residencia objects.
 * Dato_Residencia copies the row id into Id_Residencia_mod, the id Actualizar sends back, so a
 * record loaded through it is updated under the same id.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web;
using System.Data;
using Newtonsoft.Json;
using zallaza.Models;
using zallaza.Models.Request;
using zallaza.Clases;
using Encriptar_DesEncriptar;

namespace zallaza.DataBase
{
    /// <summary>
    /// Holds no fields; every method creates its own client, reply and request objects, so calls do
    /// not depend on each other or on instance state.
    /// </summary>
    public class ResidenciaDB
    {
        /// <summary>
        /// Requests the residences for the caller by sending operation code L with id 0 and blank
        /// fields, then maps each row of the first returned table; an empty table yields an empty
        /// list.
        /// </summary>
        public List<Residencia> Listar(Acceso entrada)
        {
            List<Residencia> lista_residencia = new List<Residencia>();
            RequestWebApi cliente = new RequestWebApi();
            Reply respuesta = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenciaRequest residencia = new ResidenciaRequest();
            CCryptorEngine oEncriptacion = new CCryptorEngine();

            try
            {
                // A missing Direccion_wa key makes AppSettings return null and ToString throw; the
                // value is prefixed to the route with no separator, so it has to end in a slash.
                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                // Caller envelope built the same way by every method: environment and application
                // fixed at 1, Equipo at WEB, Pantalla set to the calling method's name, and user,
                // password and session taken from the Acceso passed in.
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenciaDB.Listar";

                residencia.oEntrada = oEntrada;
                residencia.Id_Usuario = entrada.Id_Usuario;
                residencia.Cve_Operacion = "L";
                // Only the operation code and user id vary in this request; the remaining fields
                // are placeholders of 0, empty string and false.
                residencia.Id_Residencia = 0;
                residencia.Id_Colonia = 0;
                residencia.Desc_Residencia = "";
                residencia.Codigo_Residencia = "";
                residencia.Calle = "";
                residencia.No_Interno = "";
                residencia.No_Externo = "";
                residencia.No_Piso = "";
                residencia.No_Dpto = "";
                residencia.Bit_Renta = false;

                respuesta = cliente.Send<ResidenciaRequest>(direccion_wa + "api/Residencia/Residencia_pUP", residencia, "POST");
                // A result of 0 marks failure at the service level, and its message becomes the
                // exception text.
                if (respuesta.result == 0)
                {
                    throw new Exception(respuesta.message);
                }

                // A null data payload throws NullReferenceException here, which the catch below
                // rewraps like any other failure.
                string data = respuesta.data.ToString();

                // This is a plain substring search over the whole serialized payload, so the word
                // ERROR anywhere, including inside a returned field value, raises an exception
                // carrying the full payload.
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                // The payload must be JSON that Json.NET can read as a DataSet, an object whose
                // properties are tables; Tables[0] throws if it holds no table.
                DataSet tabla = JsonConvert.DeserializeObject<DataSet>(data);

                foreach (DataRow dtrow in tabla.Tables[0].Rows)
                {
                    // Integer and boolean columns go through Convert, which throws on DBNull or
                    // non-numeric text, while string columns use ToString, which turns DBNull into
                    // an empty string; each column named here must exist in the table or the
                    // indexer throws.
                    Residencia dato_residencia = new Residencia
                    {
                        Id_Residencia = Convert.ToInt32(dtrow["Id_Residencia"]),
                        Id_Colonia = Convert.ToInt32(dtrow["Id_Colonia"]),
                        Id_TipoColonia = Convert.ToInt32(dtrow["Id_TipoColonia"]),
                        Desc_Residencia = dtrow["Desc_Residencia"].ToString(),
                        Codigo_Residencia = dtrow["Codigo_Residencia"].ToString(),
                        Calle = dtrow["Calle"].ToString(),
                        No_Interno = dtrow["No_Interno"].ToString(),
                        No_Externo = dtrow["No_Externo"].ToString(),
                        No_Piso = dtrow["No_Piso"].ToString(),
                        No_Dpto = dtrow["No_Dpto"].ToString(),
                        Bit_Renta = Convert.ToBoolean(dtrow["Bit_Renta"])
                    };
                    lista_residencia.Add(dato_residencia);
                }
                return lista_residencia;
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception with only the message, so callers get neither the
                // original exception type nor its stack trace and can only catch Exception in
                // general.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Looks up one residence by sending operation code LP with pId; the result is still a
        /// list, empty when the service returns no rows.
        /// </summary>
        public List<Residencia> Dato_Residencia(Acceso entrada, int pId)
        {
            List<Residencia> lista_residencia = new List<Residencia>();
            RequestWebApi cliente = new RequestWebApi();
            Reply respuesta = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenciaRequest residencia = new ResidenciaRequest();
            CCryptorEngine oEncriptacion = new CCryptorEngine();

            try
            {
                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenciaDB.Dato_Residencia";

                residencia.oEntrada = oEntrada;
                residencia.Id_Usuario = entrada.Id_Usuario;
                residencia.Cve_Operacion = "LP";
                // pId is the only key sent; colony and text fields are placeholders.
                residencia.Id_Residencia = pId;
                residencia.Id_Colonia = 0;
                residencia.Desc_Residencia = "";
                residencia.Codigo_Residencia = "";
                residencia.Calle = "";
                residencia.No_Interno = "";
                residencia.No_Externo = "";
                residencia.No_Piso = "";
                residencia.No_Dpto = "";
                residencia.Bit_Renta = false;

                respuesta = cliente.Send<ResidenciaRequest>(direccion_wa + "api/Residencia/Residencia_pUP", residencia, "POST");
                if (respuesta.result == 0)
                {
                    throw new Exception(respuesta.message);
                }

                string data = respuesta.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                DataSet tabla = JsonConvert.DeserializeObject<DataSet>(data);

                foreach (DataRow dtrow in tabla.Tables[0].Rows)
                {
                    // Id_Residencia_mod receives the same id as Id_Residencia, and Actualizar
                    // reads the id from Id_Residencia_mod. Example: a row with id 42 sets both
                    // fields to 42, and passing that object to Actualizar posts Id_Residencia 42.
                    Residencia dato_residencia = new Residencia
                    {
                        Id_Residencia = Convert.ToInt32(dtrow["Id_Residencia"]),
                        Id_Residencia_mod = Convert.ToInt32(dtrow["Id_Residencia"]),
                        Id_Colonia = Convert.ToInt32(dtrow["Id_Colonia"]),
                        Id_TipoColonia = Convert.ToInt32(dtrow["Id_TipoColonia"]),
                        Desc_Residencia = dtrow["Desc_Residencia"].ToString(),
                        Codigo_Residencia = dtrow["Codigo_Residencia"].ToString(),
                        Calle = dtrow["Calle"].ToString(),
                        No_Interno = dtrow["No_Interno"].ToString(),
                        No_Externo = dtrow["No_Externo"].ToString(),
                        No_Piso = dtrow["No_Piso"].ToString(),
                        No_Dpto = dtrow["No_Dpto"].ToString(),
                        Bit_Renta = Convert.ToBoolean(dtrow["Bit_Renta"])
                    };
                    lista_residencia.Add(dato_residencia);
                }
                return lista_residencia;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public bool Registrar(Acceso entrada, Residencia residencia)
        {
            RequestWebApi cliente = new RequestWebApi();
            Reply respuesta = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenciaRequest residenciarequest = new ResidenciaRequest();
            CCryptorEngine oEncriptacion = new CCryptorEngine();

            try
            {
                // A null Codigo_Residencia is taken from No_Externo when no floor is given,
                // otherwise from No_Dpto; a code supplied by the caller is kept. Example: No_Piso
                // null and No_Externo "12" give code "12"; No_Piso "3" and No_Dpto "301" give
                // "301". This runs on the raw nulls before the defaults below, so if the chosen
                // source is also null the code stays null and is sent as null.
                if (residencia.No_Piso == null)
                {
                    if (residencia.Codigo_Residencia == null) residencia.Codigo_Residencia = residencia.No_Externo;
                }
                else
                {
                    if (residencia.Codigo_Residencia == null) residencia.Codigo_Residencia = residencia.No_Dpto;
                }

                string cod = oEncriptacion.Encriptar(residencia.Codigo_Residencia);
                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                // checkboxes null sets false, "1" sets true, and any other value leaves Bit_Renta
                // as it arrived. Example: "on" keeps whatever Bit_Renta already held.
                if (residencia.checkboxes == null) residencia.Bit_Renta = false;
                if (residencia.checkboxes == "1") residencia.Bit_Renta = true;

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenciaDB.Registrar";

                residenciarequest.oEntrada = oEntrada;
                residenciarequest.Id_Usuario = entrada.Id_Usuario;
                residenciarequest.Cve_Operacion = "I";
                residenciarequest.Id_Residencia = 0;
                residenciarequest.Id_Colonia = residencia.Id_Colonia;
                // Null text fields become an empty string and null number fields become "0";
                // Codigo_Residencia gets no default here because it was filled above.
                residenciarequest.Desc_Residencia = residencia.Desc_Residencia == null ? "" : residencia.Desc_Residencia;
                residenciarequest.Codigo_Residencia = residencia.Codigo_Residencia;
                residenciarequest.Calle = residencia.Calle == null ? "" : residencia.Calle;
                residenciarequest.No_Interno = residencia.No_Interno == null ? "0" : residencia.No_Interno;
                residenciarequest.No_Externo = residencia.No_Externo == null ? "0" : residencia.No_Externo;
                residenciarequest.No_Piso = residencia.No_Piso == null ? "0" : residencia.No_Piso;
                residenciarequest.No_Dpto = residencia.No_Dpto == null ? "0" : residencia.No_Dpto;
                residenciarequest.Bit_Renta = residencia.Bit_Renta;

                respuesta = cliente.Send<ResidenciaRequest>(direccion_wa + "api/Residencia/Residencia_pUP", residenciarequest, "POST");
                if (respuesta.result == 0)
                {
                    throw new Exception(respuesta.message);
                }

                string data = respuesta.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same preparation as Registrar, but reads the rent flag from checkboxes_mod and sends
        /// operation code U; the target id comes from Id_Residencia_mod, not Id_Residencia, so an
        /// object whose _mod field was never set posts id 0.
        /// </summary>
        public bool Actualizar(Acceso entrada, Residencia residencia)
        {
            RequestWebApi cliente = new RequestWebApi();
            Reply respuesta = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenciaRequest residenciarequest = new ResidenciaRequest();
            CCryptorEngine oEncriptacion = new CCryptorEngine();

            try
            {
                // Same code fallback as in Registrar: No_Externo without a floor, No_Dpto with
                // one.
                if (residencia.No_Piso == null)
                {
                    if (residencia.Codigo_Residencia == null) residencia.Codigo_Residencia = residencia.No_Externo;
                }
                else
                {
                    if (residencia.Codigo_Residencia == null) residencia.Codigo_Residencia = residencia.No_Dpto;
                }

                string cod = oEncriptacion.Encriptar(residencia.Codigo_Residencia);
                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                // Uses the _mod checkbox field, so a value in checkboxes has no effect on an
                // update.
                if (residencia.checkboxes_mod == null) residencia.Bit_Renta = false;
                if (residencia.checkboxes_mod == "1") residencia.Bit_Renta = true;

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenciaDB.Actualizar";

                residenciarequest.oEntrada = oEntrada;
                residenciarequest.Id_Usuario = entrada.Id_Usuario;
                residenciarequest.Cve_Operacion = "U";
                residenciarequest.Id_Residencia = residencia.Id_Residencia_mod;
                residenciarequest.Id_Colonia = residencia.Id_Colonia;
                residenciarequest.Desc_Residencia = residencia.Desc_Residencia == null ? "" : residencia.Desc_Residencia;
                residenciarequest.Codigo_Residencia = residencia.Codigo_Residencia;
                residenciarequest.Calle = residencia.Calle == null ? "" : residencia.Calle;
                residenciarequest.No_Interno = residencia.No_Interno == null ? "0" : residencia.No_Interno;
                residenciarequest.No_Externo = residencia.No_Externo == null ? "0" : residencia.No_Externo;
                residenciarequest.No_Piso = residencia.No_Piso == null ? "0" : residencia.No_Piso;
                residenciarequest.No_Dpto = residencia.No_Dpto == null ? "0" : residencia.No_Dpto;
                residenciarequest.Bit_Renta = residencia.Bit_Renta;

                respuesta = cliente.Send<ResidenciaRequest>(direccion_wa + "api/Residencia/Residencia_pUP", residenciarequest, "POST");
                if (respuesta.result == 0)
                {
                    throw new Exception(respuesta.message);
                }

                string data = respuesta.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes by id: sends operation code D with pId and placeholder fields, and returns true
        /// once the reply passes both error checks; the payload is not read further.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {
            RequestWebApi cliente = new RequestWebApi();
            Reply respuesta = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenciaRequest residencia = new ResidenciaRequest();

            try
            {
                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenciaDB.Eliminar";

                residencia.oEntrada = oEntrada;
                residencia.Id_Usuario = entrada.Id_Usuario;
                residencia.Cve_Operacion = "D";
                residencia.Id_Residencia = pId;
                residencia.Id_Colonia = 0;
                residencia.Desc_Residencia = "";
                residencia.Codigo_Residencia = "";
                residencia.Calle = "";
                residencia.No_Interno = "";
                residencia.No_Externo = "";
                residencia.No_Piso = "";
                residencia.No_Dpto = "";
                residencia.Bit_Renta = false;

                respuesta = cliente.Send<ResidenciaRequest>(direccion_wa + "api/Residencia/Residencia_pUP", residencia, "POST");
                if (respuesta.result == 0)
                {
                    throw new Exception(respuesta.message);
                }

                string data = respuesta.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends a range request to the ResidenciaMasivo_pUP route instead of Residencia_pUP,
        /// carrying street, floor, and start and end values for exterior and apartment numbers as
        /// strings; no operation code is set and the ranges are not checked locally, so only the
        /// service interprets them.
        /// </summary>
        public bool Registrar_Masivo(Acceso entrada, string calle, string no_inicial, string no_final, string no_piso, string dpto_inicial, string dpto_final)
        {
            RequestWebApi cliente = new RequestWebApi();
            Reply respuesta = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenciaMasivaRequest residencia = new ResidenciaMasivaRequest();

            try
            {
                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenciaDB.Registrar_Masivo";

                residencia.oEntrada = oEntrada;
                residencia.Id_Usuario = entrada.Id_Usuario;
                // Id_Colonia is sent as 0, and null arguments are forwarded as null, unlike
                // Registrar, which substitutes defaults.
                residencia.Id_Colonia = 0;
                residencia.Calle = calle;
                residencia.No_Piso = no_piso;
                residencia.No_Externo_Inicial = no_inicial;
                residencia.No_Externo_Final = no_final;
                residencia.No_Dpto_Inicial = dpto_inicial;
                residencia.No_Dpto_Final = dpto_final;

                respuesta = cliente.Send<ResidenciaMasivaRequest>(direccion_wa + "api/Residencia/ResidenciaMasivo_pUP", residencia, "POST");
                if (respuesta.result == 0)
                {
                    throw new Exception(respuesta.message);
                }

                string data = respuesta.data.ToString();

                // Success is judged only by the two checks; the payload is not read, so the caller
                // is not told how many residences were created.
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
