/*
 * Wraps three calls to a remote web API whose base address comes from the "Direccion_wa" app
 * setting. Each call posts a request object through RequestWebApi.Send and reads the returned
 * Reply. Every method fills an EntradaRequest envelope with fixed environment, application and
 * device values plus session and credential data. Verificar_Correo_Usuario and Envia_Correo share
 * the AdmCorreo endpoint and differ in the operation key and which fields they fill. Listar
 * queries a table endpoint and maps its rows to cnxSesion objects, and no state is kept between
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using zallaza.Clases;
using zallaza.Models;
using zallaza.Models.Request;
using Newtonsoft.Json;
using System.Configuration;

namespace zallaza.DataBase
{
    public class CorreoDB
    {
        /// <summary>
        /// Returns false when the reply result is 0 and true for any other result. Any exception,
        /// including a missing app setting or a failed send, is swallowed and also gives false, so
        /// a rejected GUID looks the same as a failure.
        /// </summary>
        public Boolean Verificar_Correo_Usuario(String GUID)
        {
            RequestWebApi ws = new RequestWebApi();
            Reply resp_reply = new Reply();
            EntradaRequest entrada = new EntradaRequest();
            CorreoRequest request = new CorreoRequest();
            try
            {
                String rutaWA = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                #region Entrada
                // Uses a fixed internal user and session 0 instead of a caller's Acceso, so this
                // check needs no logged-in session.
                entrada.Id_Ambiente = 1;
                entrada.Usuario = "interno";
                entrada.Clave = "";
                entrada.Aplicacion = 1;
                entrada.Equipo = "WEB";
                entrada.Sesion = 0;
                entrada.Pantalla = "CorreoDB.Verificar_Correo_Usuario";


                request.oEntrada = entrada;

                // Only the GUID and operation key carry data here; the user, mail type, address
                // and field list are sent as zero or empty.
                request.Id_Usuario = 0;
                request.Cve_Operacion = "C";
                request.Id_Cnsc_TipoCorreo = 0;
                request.eMail = "";
                request.GUID = GUID;
                request.ListaCampos = "";

                resp_reply = ws.Send(rutaWA + "api/Correo/AdmCorreo", request, "POST");
                #endregion

                if (resp_reply.result == 0)
                {
                    return false;
                }

                return true;
            }
            catch
            {

                return false;
            }
        }

        /// <summary>
        /// A reply result of 0 throws with the service message. Every failure is rethrown as a
        /// plain Exception with only the message, which drops the original type and stack trace.
        /// </summary>
        public string Envia_Correo(Acceso entrada,
                                    Int32 pId_Cnsc_TipoCorreo,
                                    String peMail,
                                    String pListaCampos)
        {
            RequestWebApi ws = new RequestWebApi();
            Reply resp_reply = new Reply();
            EntradaRequest parametros = new EntradaRequest();
            CorreoRequest request = new CorreoRequest();
            try
            {
                String rutaWA = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                #region Entrada
                parametros.Id_Ambiente = 1;
                parametros.Usuario = entrada.Usuario;
                parametros.Clave = entrada.Clave;
                parametros.Aplicacion = 1;
                parametros.Equipo = "WEB";
                parametros.Sesion = entrada.Id_Num_cnxSesion;
                parametros.Pantalla = "CorreoDB.Envia_Correo";


                request.oEntrada = parametros;

                request.Id_Usuario = entrada.Id_Usuario;
                request.Cve_Operacion = "I";
                request.Id_Cnsc_TipoCorreo = pId_Cnsc_TipoCorreo;
                request.eMail = peMail;
                request.GUID = "";
                request.ListaCampos = pListaCampos;

                resp_reply = ws.Send(rutaWA + "api/Correo/AdmCorreo", request, "POST");
                #endregion

                if (resp_reply.result == 0)
                {
                    throw new Exception(resp_reply.message);
                }
                // Cuts the result out of the serialized reply by position: it removes line breaks,
                // skips the first 21 characters and strips the closing marker. This depends on the
                // reply keeping exactly that prefix and ending, and data shorter than 21
                // characters makes Substring throw.
                String result_json = resp_reply.data.ToString();
                result_json = result_json.Replace("\r\n", "");
                result_json = result_json.Substring(21);
                result_json = result_json.Replace("\"}]}", "");
                return result_json;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }
        }

        /// <summary>
        /// Returns one cnxSesion per row of the first table, in reply order, and an empty table
        /// gives an empty list. Errors are rethrown as in Envia_Correo.
        /// </summary>
        public List<cnxSesion> Listar(Acceso entrada)
        {
            List<cnxSesion> lista = new List<cnxSesion>();

            RequestWebApi ws = new RequestWebApi();
            Reply resp_reply = new Reply();
            EntradaRequest parametros = new EntradaRequest();
            cnxSesionRequest request = new cnxSesionRequest();

            try
            {
                String rutaWA = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                #region Entrada
                parametros.Id_Ambiente = 1;
                parametros.Usuario = entrada.Usuario;
                parametros.Clave = entrada.Clave;
                parametros.Aplicacion = 1;
                parametros.Equipo = "WEB";
                parametros.Sesion = entrada.Id_Num_cnxSesion;
                parametros.Pantalla = "CorreoDB.Listar";

                request.oEntrada = parametros;

                resp_reply = ws.Send(rutaWA + "api/Correo/ConsultaDataTable_pUP", request, "POST");
                #endregion

                if (resp_reply.result == 0)
                {
                    throw new Exception(resp_reply.message);
                }

                String json = resp_reply.data.ToString();

                // Json.NET must be able to read the data as a DataSet whose first table has every
                // column read below. A missing column, or DBNull in an Int32 column, throws.
                DataSet ds = Newtonsoft.Json.JsonConvert.DeserializeObject<DataSet>(json);

                foreach (DataRow item in ds.Tables[0].Rows)
                {
                    // Desc_Comando and Desc_Error are trimmed and then cut to 70 characters, so an
                    // 85-character text keeps 70 and a 40-character one stays whole.
                    cnxSesion row = new cnxSesion
                    {
                        Id_Num_cnxSesion = Convert.ToInt32(item["Id_Num_cnxSesion"]),
                        Ids_Num_cnxActv = Convert.ToInt32(item["Ids_Num_cnxActv"]),
                        Nom_Equipo = item["Nom_Equipo"].ToString().Trim(),
                        Forma_Base = item["Forma_Base"].ToString().Trim(),
                        Desc_Comando = item["Desc_Comando"].ToString().Trim().Length > 70 ? item["Desc_Comando"].ToString().Trim().Substring(0, 70) : item["Desc_Comando"].ToString().Trim(),
                        Desc_Error = item["Desc_Error"].ToString().Trim().Length > 70 ? item["Desc_Error"].ToString().Trim().Substring(0, 70) : item["Desc_Error"].ToString().Trim(),
                        Bit_Error = Convert.ToInt32(item["Bit_Error"]),
                        Bit_Encriptado = Convert.ToInt32(item["Bit_Encriptado"]),
                        Fec_Movto = item["Fec_Movto"].ToString()
                    };

                    lista.Add(row);
                }

                return lista;
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }
        }
    }
}
