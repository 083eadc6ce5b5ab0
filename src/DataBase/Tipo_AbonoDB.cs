/*
 * Creates, reads, updates and deletes Tipo_Abono records by POSTing a Tipo_AbonoRequest to the
 * api/Tipo_Abono/Tipo_Abono_pUP route, using the base address in the Direccion_wa app setting.
 * Every method fills the same EntradaRequest envelope from the caller's Acceso and sets its own
 * operation code and record fields. Each method rejects the Reply when result is 0 or when its
 * data text contains ERROR. The two read methods then parse that text as a DataSet and map the
 * first table's rows into Tipo_Abono models. No state is kept between calls, so the methods can
 * run in any order.
 */
using zallaza.Models;
using zallaza.Models.Request;
using zallaza.Clases;
using System.Collections.Generic;
using System.Configuration;
using Newtonsoft.Json;
using System;
using System.Data;

namespace zallaza.DataBase
{
    /// <summary>
    /// Holds no fields: each call creates its own request objects, so one instance can serve any
    /// number of calls.
    /// </summary>
    public class Tipo_AbonoDB
    {
        /// <summary>
        /// Returns every Tipo_Abono row the API sends back for this user. The request carries Id 0
        /// and empty texts, so only the operation code and the credentials shape the result. If the
        /// first table has no rows, the result is an empty list rather than null. Any failure ends
        /// in an exception.
        /// </summary>
        public List<Tipo_Abono> Listar(Acceso entrada)
        {
            List<Tipo_Abono> olist = new List<Tipo_Abono>();

            RequestWebApi rsenvio = new RequestWebApi();
            Reply outreply = new Reply();
            EntradaRequest Entrada = new EntradaRequest();
            Tipo_AbonoRequest Tipo_AbonoSolicitud = new Tipo_AbonoRequest();

            try
            {
                // The setting is joined directly to the route, so it must end with a slash: a
                // value of base/ gives base/api/Tipo_Abono/Tipo_Abono_pUP. A missing key makes
                // ToString throw, and the catch below rewraps that error.
                string direccionIp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                // Id_Ambiente and Aplicacion are fixed at 1 and Equipo at WEB. Usuario, Clave and
                // Sesion come from the caller's Acceso. Pantalla names this method, so each
                // request says which call sent it.
                Entrada.Id_Ambiente = 1;
                Entrada.Usuario = entrada.Usuario;
                Entrada.Clave = entrada.Clave;
                Entrada.Aplicacion = 1;
                Entrada.Equipo = "WEB";
                Entrada.Sesion = entrada.Id_Num_cnxSesion;
                Entrada.Pantalla = "Tipo_AbonoDB.Listar";

                Tipo_AbonoSolicitud.oEntrada = Entrada;

                Tipo_AbonoSolicitud.Id_Usuario = entrada.Id_Usuario;
                // All five methods use the same route, so this code and the fields below are the
                // only parts of the request that differ between them.
                Tipo_AbonoSolicitud.Cve_Operacion = "L";
                Tipo_AbonoSolicitud.Id_TipoAbono = 0;
                Tipo_AbonoSolicitud.Desc_TipoAbono = "";
                Tipo_AbonoSolicitud.Abrev_TipoAbono = "";

                // Send gets the full URL, the request object and the HTTP verb, and its Reply is
                // checked in two steps below.
                outreply = rsenvio.Send<Tipo_AbonoRequest>(direccionIp + "api/Tipo_Abono/Tipo_Abono_pUP", Tipo_AbonoSolicitud, "POST");
                // A result of 0 counts as failure, and the Reply's message becomes the exception
                // text.
                if (outreply.result == 0)
                {
                    throw new Exception(outreply.message);
                }

                // The data is turned into text once and used both for the error check and for
                // parsing. If data is null, ToString throws and the catch rewraps it.
                string _body = outreply.data.ToString();
                // Any occurrence of the substring ERROR fails the call with the whole body as the
                // message, even one inside a returned description.
                if (_body.Contains("ERROR"))
                {
                    throw new Exception(_body);
                }

                // The body is read as a Newtonsoft-serialized DataSet and only Tables[0] is used.
                // A DataSet with no tables throws when indexed.
                var _objLista = JsonConvert.DeserializeObject<DataSet>(_body);
                foreach (DataRow dr in _objLista.Tables[0].Rows)
                {

                    // Convert.ToInt32 throws on a DBNull id, while ToString on a DBNull text
                    // column gives an empty string.
                    Tipo_Abono tipo_abono = new Tipo_Abono
                    {
                        Id_TipoAbono = Convert.ToInt32(dr["Id_TipoAbono"]),
                        Desc_TipoAbono = dr["Desc_TipoAbono"].ToString(),
                        Abrev_TipoAbono = dr["Abrev_TipoAbono"].ToString(),

                    };
                    olist.Add(tipo_abono);
                }

                return olist;
            }
            catch (Exception e)
            {

                // Every failure, including the ones thrown above, is rethrown as a plain Exception
                // that carries only the original message.
                throw new Exception(e.Message);
            }

        }

        /// <summary>
        /// Fetches the row or rows for one id, pId, and returns them as a list. The caller gets an
        /// empty list, not null, when nothing matches.
        /// </summary>
        public List<Tipo_Abono> Dato_Tipo_Abono(Acceso entrada, int pId)
        {
            List<Tipo_Abono> olist = new List<Tipo_Abono>();

            RequestWebApi rsenvio = new RequestWebApi();
            Reply outreply = new Reply();
            EntradaRequest Entrada = new EntradaRequest();
            Tipo_AbonoRequest Tipo_AbonoSolicitud = new Tipo_AbonoRequest();

            try
            {
                string direccionIp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                Entrada.Id_Ambiente = 1;
                Entrada.Usuario = entrada.Usuario;
                Entrada.Clave = entrada.Clave;
                Entrada.Aplicacion = 1;
                Entrada.Equipo = "WEB";
                Entrada.Sesion = entrada.Id_Num_cnxSesion;
                Entrada.Pantalla = "Tipo_AbonoDB.Dato_Tipo_Abono";

                Tipo_AbonoSolicitud.oEntrada = Entrada;

                Tipo_AbonoSolicitud.Id_Usuario = entrada.Id_Usuario;
                Tipo_AbonoSolicitud.Cve_Operacion = "LP";
                // pId and the operation code are the only request values that differ from Listar.
                Tipo_AbonoSolicitud.Id_TipoAbono = pId;
                Tipo_AbonoSolicitud.Desc_TipoAbono = "";
                Tipo_AbonoSolicitud.Abrev_TipoAbono = "";

                outreply = rsenvio.Send<Tipo_AbonoRequest>(direccionIp + "api/Tipo_Abono/Tipo_Abono_pUP", Tipo_AbonoSolicitud, "POST");
                if (outreply.result == 0)
                {
                    throw new Exception(outreply.message);
                }

                string _body = outreply.data.ToString();
                if (_body.Contains("ERROR"))
                {
                    throw new Exception(_body);
                }

                var _objLista = JsonConvert.DeserializeObject<DataSet>(_body);
                foreach (DataRow dr in _objLista.Tables[0].Rows)
                {

                    // Id_TipoAbono_mod gets the same id as Id_TipoAbono. Actualizar sends
                    // Id_TipoAbono_mod, so a model loaded here and posted back still names the
                    // record to update.
                    Tipo_Abono tipo_abono = new Tipo_Abono
                    {
                        Id_TipoAbono = Convert.ToInt32(dr["Id_TipoAbono"]),
                        Id_TipoAbono_mod = Convert.ToInt32(dr["Id_TipoAbono"]),
                        Desc_TipoAbono = dr["Desc_TipoAbono"].ToString(),
                        Abrev_TipoAbono = dr["Abrev_TipoAbono"].ToString(),
                    };
                    olist.Add(tipo_abono);
                }

                return olist;
            }
            catch (Exception e)
            {

                throw new Exception(e.Message);
            }

        }

        /// <summary>
        /// Sends the model's description and abbreviation with Id 0 and returns true once the reply
        /// passes both checks. Failure never comes back as false, only as an exception.
        /// </summary>
        public bool Registrar(Acceso entrada, Tipo_Abono tipo_abono)
        {

            RequestWebApi rsenvio = new RequestWebApi();
            Reply outreply = new Reply();
            EntradaRequest Entrada = new EntradaRequest();
            Tipo_AbonoRequest Tipo_AbonoSolicitud = new Tipo_AbonoRequest();

            try
            {
                string direccionIp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                Entrada.Id_Ambiente = 1;
                Entrada.Usuario = entrada.Usuario;
                Entrada.Clave = entrada.Clave;
                Entrada.Aplicacion = 1;
                Entrada.Equipo = "WEB";
                Entrada.Sesion = entrada.Id_Num_cnxSesion;
                Entrada.Pantalla = "Tipo_AbonoDB.Registrar";

                Tipo_AbonoSolicitud.oEntrada = Entrada;

                Tipo_AbonoSolicitud.Id_Usuario = entrada.Id_Usuario;
                Tipo_AbonoSolicitud.Cve_Operacion = "I";
                // The id is sent as 0 whatever tipo_abono.Id_TipoAbono holds.
                Tipo_AbonoSolicitud.Id_TipoAbono =0;
                Tipo_AbonoSolicitud.Desc_TipoAbono = tipo_abono.Desc_TipoAbono;
                Tipo_AbonoSolicitud.Abrev_TipoAbono = tipo_abono.Abrev_TipoAbono;

                outreply = rsenvio.Send<Tipo_AbonoRequest>(direccionIp + "api/Tipo_Abono/Tipo_Abono_pUP", Tipo_AbonoSolicitud, "POST");
                if (outreply.result == 0)
                {
                    throw new Exception(outreply.message);
                }

                string _body = outreply.data.ToString();
                if (_body.Contains("ERROR"))
                {
                    throw new Exception(_body);
                }


                // The reply body is only checked for errors, and nothing from it is returned to
                // the caller.
                return true;
            }
            catch (Exception e)
            {

                throw new Exception(e.Message);
            }

        }

        /// <summary>
        /// Sends the model's new description and abbreviation for the record that Id_TipoAbono_mod
        /// identifies. It returns true on success and throws otherwise.
        /// </summary>
        public bool Actualizar(Acceso entrada, Tipo_Abono tipo_abono)
        {

            RequestWebApi rsenvio = new RequestWebApi();
            Reply outreply = new Reply();
            EntradaRequest Entrada = new EntradaRequest();
            Tipo_AbonoRequest Tipo_AbonoSolicitud = new Tipo_AbonoRequest();


            try
            {
                string direccionIp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                Entrada.Id_Ambiente = 1;
                Entrada.Usuario = entrada.Usuario;
                Entrada.Clave = entrada.Clave;
                Entrada.Aplicacion = 1;
                Entrada.Equipo = "WEB";
                Entrada.Sesion = entrada.Id_Num_cnxSesion;
                Entrada.Pantalla = "Tipo_AbonoDB.Actualizar";

                Tipo_AbonoSolicitud.oEntrada = Entrada;

                Tipo_AbonoSolicitud.Id_Usuario =entrada.Id_Usuario;
                Tipo_AbonoSolicitud.Cve_Operacion = "U";
                // Id_TipoAbono_mod, not Id_TipoAbono, chooses the record, so the caller must have
                // filled that field, as Dato_Tipo_Abono does.
                Tipo_AbonoSolicitud.Id_TipoAbono = tipo_abono.Id_TipoAbono_mod;
                Tipo_AbonoSolicitud.Desc_TipoAbono = tipo_abono.Desc_TipoAbono;
                Tipo_AbonoSolicitud.Abrev_TipoAbono = tipo_abono.Abrev_TipoAbono;

                outreply = rsenvio.Send<Tipo_AbonoRequest>(direccionIp + "api/Tipo_Abono/Tipo_Abono_pUP", Tipo_AbonoSolicitud, "POST");
                if (outreply.result == 0)
                {
                    throw new Exception(outreply.message);
                }

                string _body = outreply.data.ToString();
                if (_body.Contains("ERROR"))
                {
                    throw new Exception(_body);
                }


                return true;
            }
            catch (Exception e)
            {

                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Sends pId with empty texts and returns true once the reply passes both checks. As with
        /// the other writes, failure shows up only as an exception.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {

            RequestWebApi rsenvio = new RequestWebApi();
            Reply outreply = new Reply();
            EntradaRequest Entrada = new EntradaRequest();
            Tipo_AbonoRequest Tipo_AbonoSolicitud = new Tipo_AbonoRequest();

            try
            {
                string direccionIp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                Entrada.Id_Ambiente = 1;
                Entrada.Usuario = entrada.Usuario;
                Entrada.Clave = entrada.Clave;
                Entrada.Aplicacion = 1;
                Entrada.Equipo = "WEB";
                Entrada.Sesion = entrada.Id_Num_cnxSesion;
                Entrada.Pantalla = "Tipo_AbonoDB.Eliminar";

                Tipo_AbonoSolicitud.oEntrada = Entrada;

                Tipo_AbonoSolicitud.Id_Usuario = entrada.Id_Usuario;
                Tipo_AbonoSolicitud.Cve_Operacion = "D";
                Tipo_AbonoSolicitud.Id_TipoAbono = pId;
                Tipo_AbonoSolicitud.Desc_TipoAbono = "";
                Tipo_AbonoSolicitud.Abrev_TipoAbono = "";

                outreply = rsenvio.Send<Tipo_AbonoRequest>(direccionIp + "api/Tipo_Abono/Tipo_Abono_pUP", Tipo_AbonoSolicitud, "POST");
                if (outreply.result == 0)
                {
                    throw new Exception(outreply.message);
                }

                string _body = outreply.data.ToString();
                if (_body.Contains("ERROR"))
                {
                    throw new Exception(_body);
                }



                // The contents of the body are not read beyond the ERROR check.
                return true;
            }
            catch (Exception e)
            {

                throw new Exception(e.Message);
            }

        }
    }
}
