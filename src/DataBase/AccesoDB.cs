/*
 * Wraps the access endpoints of a web API. Most methods read the base address from the
 * Direccion_wa app setting, fill a request with the caller's credentials and fixed fields
 * (Aplicacion 1, Equipo "WEB", a Pantalla tag), post it with RequestWebApi.Send and turn the Reply
 * into a return value or an exception. Datos_Usuario_x_Sesion instead posts the UsuarioRequest it
 * is given as is. A reply whose result is 0, or whose data text contains "ERROR", becomes an
 * exception carrying that text. The two Valida methods parse colon-separated text, while the two
 * Datos methods parse a JSON DataSet; Cambio_Clave, Datos_Usuario and Salida take an Acceso like
 * the one Valida_Usuario fills and reuse its Usuario, Clave, Id_Usuario and session number.
 */
using System;
using System.Configuration;
using System.Data;
using zallaza.Clases;
using zallaza.Models;
using zallaza.Models.Request;
using Newtonsoft.Json;

namespace zallaza.DataBase
{
    /// <summary>
    /// Holds no state; every call creates its own RequestWebApi and Reply, so nothing carries over
    /// between calls.
    /// </summary>
    public class AccesoDB
    {
        /// <summary>
        /// Sends pContraseña as the new Clave_Usuario for entrada.Id_Usuario, authenticating with
        /// entrada's current Usuario, Clave and session number. It returns true on success and
        /// reports every failure by throwing, so false is never returned.
        /// </summary>
        public Boolean Cambio_Clave(Acceso entrada, String pContraseña)
        {
            RequestWebApi wa_opera = new RequestWebApi();
            Reply resp_reply = new Reply();
            EntradaRequest entBase = new EntradaRequest();
            CambioClaveRequest request = new CambioClaveRequest();

            try
            {
                // A missing Direccion_wa key makes the indexer return null, so ToString throws
                // before any request is sent; the value is used as a plain prefix and must end
                // with a slash for the "api/..." paths appended to it.
                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                // Unlike Valida_Usuario, Valida_Usuario_Maestro, Datos_Usuario and Salida, which
                // set no Id_Ambiente, this method sets it and nests the envelope in the oEntrada
                // field of the specific request type.
                entBase.Id_Ambiente = 1;
                entBase.Usuario = entrada.Usuario;
                entBase.Clave = entrada.Clave;
                entBase.Aplicacion = 1;
                entBase.Equipo = "WEB";
                entBase.Sesion = entrada.Id_Num_cnxSesion;
                entBase.Pantalla = "AccesoDB.Cambio_Clave";

                request.oEntrada = entBase;
                // --------------------------------------------
                request.Id_Usuario = entrada.Id_Usuario;
                request.Clave_Usuario = pContraseña;
                // --------------------------------------------

                resp_reply = wa_opera.Send<CambioClaveRequest>(url + "api/Acceso/CambioClave", request, "POST");


                // A result of 0 is this code's failure signal; any other value is treated as
                // success and the data is inspected next.
                if (resp_reply.result == 0)
                {
                    throw new Exception(resp_reply.message);
                }


                // The data is checked as text: "ERROR" anywhere in it, not only at the start,
                // fails the call with the whole text as the message. A null data would throw on
                // ToString and land in the catch below.
                var datos = resp_reply.data.ToString();
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Callers get a plain Exception with the original message only; the inner
                // exception's type and stack trace are not passed on.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Checks pUsuario and pContraseña against the ValidaAcceso endpoint and builds an Acceso
        /// from the colon-separated reply, copying the given Usuario and Clave into it so later
        /// calls can resend them.
        /// </summary>
        public Acceso Valida_Usuario(String pUsuario, String pContraseña)
        {
            RequestWebApi wa_opera = new RequestWebApi();
            EntradaRequest entrada = new EntradaRequest();
            Reply resp_reply = new Reply();
            Acceso resp_Acceso = new Acceso();

            try
            {
                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //-------------------------------------------
                entrada.Usuario = pUsuario;
                entrada.Clave = pContraseña;
                entrada.Aplicacion = 1;
                entrada.Equipo = "WEB";
                // No session number is known before this call; field 0 of the reply supplies it.
                entrada.Sesion = 0;
                entrada.Pantalla = "Valida_Usuario";
                //-------------------------------------------

                //--------------------------------------------

                resp_reply = wa_opera.Send<EntradaRequest>(url + "api/Acceso/ValidaAcceso", entrada, "POST");


                if (resp_reply.result == 0)
                {
                    throw new Exception(resp_reply.message);
                }


                var datos = resp_reply.data.ToString();
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }

                // Checked after the ERROR test, so an empty data text with a non-zero result is
                // reported as an unknown user.
                if (datos.Length == 0)
                {
                    throw new Exception("El usuario no existe");
                }


                // Reply layout by index: 0 session number, 1 unused, 2 user id, 5 Id_Colonia, 3, 4
                // and 6 to 10 booleans, 11 message, 12 active flag; fewer than 13 fields makes
                // indexing throw, and a ':' inside the message shifts field 12. Example
                // "37:a:12:True:False:4:False:False:True:True:False:Hola:1" gives session 37, user
                // 12, colonia 4, Bit_Admin_Gral true, Bit_Usuario_Maestro true, Mensaje "Hola",
                // Bit_Activo true.
                Char[] delimitador = { ':' };
                String[] datos_split = datos.Split(delimitador);


                resp_Acceso.Usuario = pUsuario;
                resp_Acceso.Clave = pContraseña;
                resp_Acceso.Id_Usuario = Convert.ToInt32(datos_split[2]);
                resp_Acceso.Id_Num_cnxSesion = Convert.ToInt32(datos_split[0]);
                resp_Acceso.Id_Colonia = Convert.ToInt32(datos_split[5]);
                // Convert.ToBoolean on a string accepts only "True" or "False" in any case, so a
                // "1" or "0" in fields 3, 4 or 6 to 10 throws FormatException and the whole call
                // fails.
                resp_Acceso.Bit_Admin_Gral = Convert.ToBoolean(datos_split[3]);
                resp_Acceso.Bit_Admin_Col = Convert.ToBoolean(datos_split[4]);
                resp_Acceso.Bit_Residente = Convert.ToBoolean(datos_split[6]);
                resp_Acceso.Bit_Caseta = Convert.ToBoolean(datos_split[7]);
                resp_Acceso.Bit_Usuario_Maestro = Convert.ToBoolean(datos_split[8]);
                resp_Acceso.Bit_Autorizado = Convert.ToBoolean(datos_split[9]);
                resp_Acceso.Bit_Rechazado = Convert.ToBoolean(datos_split[10]);
                resp_Acceso.Mensaje = datos_split[11];

                // Field 12 is read leniently, unlike the other flags: "0" is false, "true" in any
                // case or "1" is true, and any other text, including "false", yields false instead
                // of throwing.
                if (datos_split[12] == "0") resp_Acceso.Bit_Activo = false;
                else
                {
                    if (datos_split[12].ToUpper() == "TRUE")
                    {
                        resp_Acceso.Bit_Activo = true;
                    }
                    else
                    {
                        if (datos_split[12] == "1") resp_Acceso.Bit_Activo = true;
                        else resp_Acceso.Bit_Activo = false;
                    }
                }


                return resp_Acceso;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Same request shape and error handling as Valida_Usuario against ValidaAccesoMaestro, but
        /// the reply has a different layout of at least six fields; Id_Usuario and the session
        /// number of the result stay unset.
        /// </summary>
        public Acceso Valida_Usuario_Maestro(String pUsuario, String pContraseña)
        {
            RequestWebApi wa_opera = new RequestWebApi();
            EntradaRequest entrada = new EntradaRequest();
            Reply resp_reply = new Reply();
            Acceso resp_Acceso = new Acceso();

            try
            {
                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //-------------------------------------------
                entrada.Usuario = pUsuario;
                entrada.Clave = pContraseña;
                entrada.Aplicacion = 1;
                entrada.Equipo = "WEB";
                entrada.Sesion = 0;
                entrada.Pantalla = "Valida_Usuario_Maestro";
                //-------------------------------------------

                //--------------------------------------------

                resp_reply = wa_opera.Send<EntradaRequest>(url + "api/Acceso/ValidaAccesoMaestro", entrada, "POST");

                if (resp_reply.result == 0)
                {
                    throw new Exception(resp_reply.message);
                }


                var datos = resp_reply.data.ToString();
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }

                if (datos.Length == 0)
                {
                    throw new Exception("El usuario no existe");
                }

                // Layout: 0 Id_Residencia, 1 Existe flag, 2 and 3 booleans for Convert.ToBoolean,
                // 4 description text, 5 integer code. Example "8:1:False:True:Casa 3:104" gives
                // Id_Residencia 8, Existe true, Bit_CambioClave false, Bit_Activo true,
                // Desc_Residencia "Casa 3", Codigo_Residencia 104.
                Char[] delimitador = { ':' };
                String[] datos_split = datos.Split(delimitador);


                resp_Acceso.Usuario = pUsuario;
                resp_Acceso.Clave = pContraseña;
                resp_Acceso.Id_Residencia = Convert.ToInt32(datos_split[0]);

                // Existe is true only for exactly "1"; "True" or "true" here yields false.
                if (datos_split[1] == "1") resp_Acceso.Existe = true;
                else resp_Acceso.Existe = false;

                resp_Acceso.Bit_CambioClave = Convert.ToBoolean(datos_split[2]);
                resp_Acceso.Bit_Activo = Convert.ToBoolean(datos_split[3]);
                resp_Acceso.Desc_Residencia = datos_split[4];
                resp_Acceso.Codigo_Residencia = Convert.ToInt32(datos_split[5]);

                return resp_Acceso;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Posts the caller's UsuarioRequest unchanged, so the caller must fill its credentials and
        /// session fields, and builds the Acceso entirely from the first row of the first table in
        /// the reply; Usuario and Clave stay unset.
        /// </summary>
        public Acceso Datos_Usuario_x_Sesion(UsuarioRequest entrada)
        {
            RequestWebApi wa_opera = new RequestWebApi();
            Reply resp_reply = new Reply();
            Acceso resp_Acceso = new Acceso();
            try
            {
                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //--------------------------------------------
                resp_reply = wa_opera.Send<UsuarioRequest>(url + "api/Acceso/DatosUsuario_x_Sesion_pUP", entrada, "POST");


                if (resp_reply.result == 0)
                {
                    throw new Exception(resp_reply.message);
                }


                var datos = resp_reply.data.ToString();
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }


                // The data text must be JSON that Json.NET can read as a DataSet. An empty first
                // table makes Rows[0] throw, and a DBNull in an integer or boolean column makes
                // the conversion throw, while DBNull in text columns becomes an empty string.
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(datos);
                DataTable dtDatos = ds.Tables[0];

                resp_Acceso.Id_Usuario = Convert.ToInt32(dtDatos.Rows[0]["Id_Usuario"]);
                resp_Acceso.Id_Num_cnxSesion = Convert.ToInt32(dtDatos.Rows[0]["Id_Num_cnxSesion"]);
                resp_Acceso.Id_Colonia = Convert.ToInt32(dtDatos.Rows[0]["Id_Colonia"]);
                resp_Acceso.Bit_Admin_Gral = Convert.ToBoolean(dtDatos.Rows[0]["Bit_Admin_Gral"]);
                resp_Acceso.Bit_Admin_Col = Convert.ToBoolean(dtDatos.Rows[0]["Bit_Admin_Col"]);
                resp_Acceso.Bit_Residente = Convert.ToBoolean(dtDatos.Rows[0]["Bit_Residente"]);
                resp_Acceso.Bit_Caseta = Convert.ToBoolean(dtDatos.Rows[0]["Bit_Caseta"]);
                resp_Acceso.Id_Residente = Convert.ToInt32(dtDatos.Rows[0]["Id_Residente"]);
                resp_Acceso.Nombre = dtDatos.Rows[0]["Nombre"].ToString();
                resp_Acceso.Ap_Paterno = dtDatos.Rows[0]["Ap_Paterno"].ToString();
                resp_Acceso.Ap_Materno = dtDatos.Rows[0]["Ap_Materno"].ToString();
                resp_Acceso.eMail = dtDatos.Rows[0]["eMail"].ToString();
                resp_Acceso.Telefono_Fijo = dtDatos.Rows[0]["Telefono_Fijo"].ToString();
                resp_Acceso.Telefono_Celular = dtDatos.Rows[0]["Telefono_Celular"].ToString();

                return resp_Acceso;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Adds profile fields to an existing Acceso: identity, session and role flags are copied
        /// from entrada rather than read from the reply, and only the resident, name, contact and
        /// colonia fields come from the first row of the returned DataSet.
        /// </summary>
        public Acceso Datos_Usuario(Acceso entrada)
        {
            RequestWebApi wa_opera = new RequestWebApi();
            Reply resp_reply = new Reply();
            UsuarioRequest request = new UsuarioRequest();
            Acceso resp_Acceso = new Acceso();
            try
            {
                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                //--------------------------------------------
                request.Usuario = entrada.Usuario;
                request.Clave = entrada.Clave;
                request.Aplicacion = 1;
                request.Equipo = "WEB";
                // Sesion is sent as 0 even though entrada carries a session number; that number is
                // only copied into the result.
                request.Sesion = 0;
                request.Pantalla = "Datos_Usuario";
                //--------------------------------------------

                //--------------------------------------------
                request.Id_Usuario = entrada.Id_Usuario;
                //--------------------------------------------


                resp_reply = wa_opera.Send<UsuarioRequest>(url + "api/Acceso/DatosUsuario_pUP", request, "POST");

                if (resp_reply.result == 0)
                {
                    throw new Exception(resp_reply.message);
                }


                var datos = resp_reply.data.ToString();
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }

                DataSet ds = JsonConvert.DeserializeObject<DataSet>(datos);
                DataTable dtDatos = ds.Tables[0];

                // Copying entrada's fields keeps the result usable as input for Cambio_Clave and
                // Salida, which read Usuario, Clave, Id_Usuario and the session number.
                resp_Acceso.Usuario = entrada.Usuario;
                resp_Acceso.Clave = entrada.Clave;
                resp_Acceso.Id_Usuario = entrada.Id_Usuario;
                resp_Acceso.Id_Num_cnxSesion = entrada.Id_Num_cnxSesion;
                resp_Acceso.Id_Colonia = entrada.Id_Colonia;
                resp_Acceso.Bit_Admin_Gral = entrada.Bit_Admin_Gral;
                resp_Acceso.Bit_Admin_Col = entrada.Bit_Admin_Col;
                resp_Acceso.Bit_Residente = entrada.Bit_Residente;
                resp_Acceso.Bit_Caseta = entrada.Bit_Caseta;

                resp_Acceso.Id_Residente = Convert.ToInt32(dtDatos.Rows[0]["Id_Residente"]);
                resp_Acceso.Nombre = dtDatos.Rows[0]["Nombre"].ToString();
                resp_Acceso.Ap_Paterno = dtDatos.Rows[0]["Ap_Paterno"].ToString();
                resp_Acceso.Ap_Materno = dtDatos.Rows[0]["Ap_Materno"].ToString();
                resp_Acceso.eMail = dtDatos.Rows[0]["eMail"].ToString();
                resp_Acceso.Telefono_Fijo = dtDatos.Rows[0]["Telefono_Fijo"].ToString();
                resp_Acceso.Telefono_Celular = dtDatos.Rows[0]["Telefono_Celular"].ToString();
                resp_Acceso.Id_TipoColonia = Convert.ToInt32(dtDatos.Rows[0]["Id_TipoColonia"]);
                resp_Acceso.Nom_Colonia = dtDatos.Rows[0]["Nom_Colonia"].ToString();

                return resp_Acceso;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Posts to SalidaSistema with entrada's credentials, session number and user id; it
        /// returns true on success and throws on any failure, so false never comes back.
        /// </summary>
        public Boolean Salida(Acceso entrada)
        {
            RequestWebApi wa_opera = new RequestWebApi();
            Reply resp_reply = new Reply();
            UsuarioRequest request = new UsuarioRequest();
            Acceso resp_Acceso = new Acceso();
            try
            {
                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                //--------------------------------------------
                request.Usuario = entrada.Usuario;
                request.Clave = entrada.Clave;
                request.Aplicacion = 1;
                request.Equipo = "WEB";
                request.Sesion = entrada.Id_Num_cnxSesion;
                request.Pantalla = "Salida";
                //--------------------------------------------

                //--------------------------------------------
                request.Id_Usuario = entrada.Id_Usuario;
                //--------------------------------------------

                resp_reply = wa_opera.Send<UsuarioRequest>(url + "api/Acceso/SalidaSistema", request, "POST");


                if (resp_reply.result == 0)
                {
                    throw new Exception(resp_reply.message);
                }


                var datos = resp_reply.data.ToString();
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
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
