/*
 * Wraps a single web API endpoint, api/Caja_Chica/Caja_Chica_pUP, and picks the action with the
 * Cve_Operacion code: list ("L"), single lookup ("LP"), insert ("I"), update ("U") or delete
 * ("D"). Every method builds an EntradaRequest from the caller's Acceso credentials and session,
 * wraps it in a Caja_ChicaRequest and reads the base address from the Direccion_wa app setting. A
 * zero result, or a body containing "ERROR", is turned into a thrown exception. The read methods
 * deserialize the body as a DataSet and map rows of the first table to Caja_Chica models, while
 * insert and update first resolve a period description to its id through ComboDB. No state is
 * shared between calls, because each method creates its own request objects.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using System.Configuration;
using zallaza.Models;
using zallaza.Models.Request;
using zallaza.Clases;


namespace zallaza.DataBase
{
    public class Caja_ChicaDB
    {
        /// <summary>
        /// Sends the "L" operation with no filter from the caller and maps every row of the first
        /// returned table; an empty table yields an empty list.
        /// </summary>
        public List<Models.Caja_Chica> Listar(Models.Acceso entrada, ref int Bit_Actual, ref int Bit_Futura)
        {
            List<Models.Caja_Chica> lista = new List<Models.Caja_Chica>();

            var request = new RequestWebApi();
            var response = new Reply();

            var lo_Request = new EntradaRequest();
            var lo_caja_Chica = new Caja_ChicaRequest();

            try
            {
                string vld_IpServidor = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                lo_Request.Id_Ambiente = 1;
                lo_Request.Usuario = entrada.Usuario;
                lo_Request.Clave = entrada.Clave;
                lo_Request.Aplicacion = 1;
                lo_Request.Equipo = "WEB";
                lo_Request.Sesion = entrada.Id_Num_cnxSesion;
                lo_Request.Pantalla = "Caja_ChicaDB.Listar";

                lo_caja_Chica.oEntrada = lo_Request;
                lo_caja_Chica.Id_Usuario = entrada.Id_Usuario;
                lo_caja_Chica.Cve_Operacion = "L";
                // For listing, the dates are set to the current time and the ids, period and
                // amount to zero; nothing from the caller narrows the request besides the user and
                // session.
                lo_caja_Chica.Id_FEV = System.DateTime.Now;
                lo_caja_Chica.FSV = System.DateTime.Now;
                lo_caja_Chica.Id_Periodo = 0;
                lo_caja_Chica.Imp_Maximo = 0;
                lo_caja_Chica.Id_CajaChica = 0;

                response = request.Send(vld_IpServidor + "api/Caja_Chica/Caja_Chica_pUP", lo_caja_Chica, "POST");

                // A result of 0 marks failure, and the service's message becomes the exception
                // text.
                if (response.result == 0)
                {
                    throw new Exception(response.message);
                }

                string js_Body = response.data.ToString();

                // The check is a case-sensitive substring match on the whole body, so a body with
                // "ERROR" anywhere, even inside a data value, is treated as a failure.
                if (js_Body.Contains("ERROR"))
                {
                    throw new Exception(js_Body);
                }

                // Only Tables[0] is read; any further tables in the returned DataSet are ignored.
                var jsonRpta = JsonConvert.DeserializeObject<DataSet>(js_Body);

                foreach (DataRow item in jsonRpta.Tables[0].Rows)
                {
                    // These ref values are overwritten on each row, so the last row's flags win;
                    // with zero rows the caller's values are left unchanged.
                    Bit_Actual = Convert.ToInt32(item["Bit_Actual"]);
                    Bit_Futura = Convert.ToInt32(item["Bit_Futura"]);

                    // The Mod and add/mod variants are filled from the same columns as their
                    // counterparts, so both start out equal; a DBNull in any date or numeric
                    // column makes the Convert call throw.
                    var caja_chica = new Caja_Chica
                    {
                        Id_CajaChica = Convert.ToInt32(item["Id_CajaChica"]),
                        Id_FEV = Convert.ToDateTime(item["Id_FEV"]),
                        Id_FEVMod = Convert.ToDateTime(item["Id_FEV"]),
                        FSV = Convert.ToDateTime(item["FSV"]),
                        FSVMod = Convert.ToDateTime(item["FSV"]),
                        Id_Periodo = Convert.ToInt32(item["Id_Periodo"]),
                        Imp_Maximo = Convert.ToDecimal(item["Imp_Maximo"]),
                        cbPeriodoadd = item["Desc_Periodo"].ToString(),
                        cbPeriodomod = item["Desc_Periodo"].ToString(),
                        Bit_Editable = Convert.ToInt32(item["Bit_Editable"])
                    };

                    lista.Add(caja_chica);
                }

                return lista;
            }
            catch (Exception ex)
            {
                // Callers get a plain Exception that carries only the message; the original
                // exception type and stack trace are not kept.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Fetches one record by id with the "LP" operation and maps it like Listar, also setting
        /// Id_CajaChica_mod, which Actualizar later sends as the id to update.
        /// </summary>
        public List<Models.Caja_Chica> Dato_Caja_Chica(Models.Acceso entrada, int pId, ref int Bit_Actual, ref int Bit_Futura)
        {
            List<Models.Caja_Chica> lista = new List<Models.Caja_Chica>();

            var request = new RequestWebApi();
            var response = new Reply();

            var lo_Request = new EntradaRequest();
            var lo_caja_Chica = new Caja_ChicaRequest();


            try
            {
                string vld_IpServidor = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                lo_Request.Id_Ambiente = 1;
                lo_Request.Usuario = entrada.Usuario;
                lo_Request.Clave = entrada.Clave;
                lo_Request.Aplicacion = 1;
                lo_Request.Equipo = "WEB";
                lo_Request.Sesion = entrada.Id_Num_cnxSesion;
                lo_Request.Pantalla = "Caja_ChicaDB.Dato_Caja_Chica";

                lo_caja_Chica.oEntrada = lo_Request;
                lo_caja_Chica.Id_Usuario = entrada.Id_Usuario;
                // "LP" differs from Listar's "L" only in that the caller's pId is passed as
                // Id_CajaChica.
                lo_caja_Chica.Cve_Operacion = "LP";
                lo_caja_Chica.Id_FEV = System.DateTime.Now;
                lo_caja_Chica.FSV = System.DateTime.Now;
                lo_caja_Chica.Id_Periodo = 0;
                lo_caja_Chica.Imp_Maximo = 0;
                lo_caja_Chica.Id_CajaChica = pId;

                response = request.Send(vld_IpServidor + "api/Caja_Chica/Caja_Chica_pUP", lo_caja_Chica, "POST");

                if (response.result == 0)
                {
                    throw new Exception(response.message);
                }

                string js_Body = response.data.ToString();

                if (js_Body.Contains("ERROR"))
                {
                    throw new Exception(js_Body);
                }

                var jsonRpta = JsonConvert.DeserializeObject<DataSet>(js_Body);

                foreach (DataRow item in jsonRpta.Tables[0].Rows)
                {
                    Bit_Actual = Convert.ToInt32(item["Bit_Actual"]);
                    Bit_Futura = Convert.ToInt32(item["Bit_Futura"]);

                    var caja_chica = new Caja_Chica
                    {
                        Id_CajaChica = Convert.ToInt32(item["Id_CajaChica"]),
                        Id_CajaChica_mod = Convert.ToInt32(item["Id_CajaChica"]),
                        Id_FEV = Convert.ToDateTime(item["Id_FEV"]),
                        Id_FEVMod = Convert.ToDateTime(item["Id_FEV"]),
                        FSV = Convert.ToDateTime(item["FSV"]),
                        FSVMod = Convert.ToDateTime(item["FSV"]),
                        Id_Periodo = Convert.ToInt32(item["Id_Periodo"]),
                        Imp_Maximo = Convert.ToDecimal(item["Imp_Maximo"]),
                        cbPeriodoadd = item["Desc_Periodo"].ToString(),
                        cbPeriodomod = item["Desc_Periodo"].ToString(),
                        Bit_Editable = Convert.ToInt32(item["Bit_Editable"])
                    };

                    lista.Add(caja_chica);
                }

                return lista;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Loads the full period list through ComboDB on every call and returns the id of the first
        /// entry whose DescCombo equals the description exactly (case-sensitive); an unmatched or
        /// null description returns 0.
        /// </summary>
        private int GetIdPeriodo(Models.Acceso entrada, string Desc_Periodo)
        {
            ComboDB comboDB = new ComboDB();
            var lista = comboDB.Listar_Periodo(entrada);
            var item = lista.Find(x => x.DescCombo == Desc_Periodo);
            if (item != null)
            {
                return Convert.ToInt32(item.IdCombo);
            }
            else
                return 0;
        }
        /// <summary>
        /// Inserts a new record with the "I" operation; it returns true on success and reports
        /// every failure by throwing, never by returning false.
        /// </summary>
        public bool Registrar(Models.Acceso entrada, Caja_Chica caja_chica)
        {
            var request = new RequestWebApi();
            var response = new Reply();

            var lo_Request = new EntradaRequest();
            var lo_caja_Chica = new Caja_ChicaRequest();

            try
            {
                // The period is resolved before the request is built, from the add-form field
                // cbPeriodoadd; an unknown description is sent as period 0 without any error here.
                int Id_Periodo = GetIdPeriodo(entrada, caja_chica.cbPeriodoadd);
                string vld_IpServidor = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                lo_Request.Id_Ambiente = 1;
                lo_Request.Usuario = entrada.Usuario;
                lo_Request.Clave = entrada.Clave;
                lo_Request.Aplicacion = 1;
                lo_Request.Equipo = "WEB";
                lo_Request.Sesion = entrada.Id_Num_cnxSesion;
                lo_Request.Pantalla = "Caja_ChicaDB.Registrar";

                lo_caja_Chica.oEntrada = lo_Request;
                lo_caja_Chica.Id_Usuario = entrada.Id_Usuario;
                lo_caja_Chica.Cve_Operacion = "I";
                // AddDays(1) keeps the time of day, so a call at 15:30 gives an Id_FEV of 15:30
                // the next day; FSV is a fixed far-future constant rather than a value from the
                // model.
                lo_caja_Chica.Id_FEV = System.DateTime.Now.AddDays(1);
                lo_caja_Chica.FSV = new DateTime(2100, 1, 1);
                lo_caja_Chica.Imp_Maximo = caja_chica.Imp_Maximo;
                // An id of 0 is sent for inserts; any id on the incoming model is not used.
                lo_caja_Chica.Id_CajaChica = 0;
                lo_caja_Chica.Id_Periodo = Id_Periodo;

                response = request.Send(vld_IpServidor + "api/Caja_Chica/Caja_Chica_pUP", lo_caja_Chica, "POST");

                if (response.result == 0)
                {
                    throw new Exception(response.message);
                }

                string js_Body = response.data.ToString();

                if (js_Body.Contains("ERROR"))
                {
                    throw new Exception(js_Body);
                }

                // Reaching this point means neither failure check matched; the response body is
                // not otherwise inspected.
                return true;
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Updates with the "U" operation, taking the period from cbPeriodomod and the target id
        /// from Id_CajaChica_mod instead of Id_CajaChica.
        /// </summary>
        public bool Actualizar(Models.Acceso entrada, Caja_Chica caja_chica)
        {
            var request = new RequestWebApi();
            var response = new Reply();

            var lo_Request = new EntradaRequest();
            var lo_caja_Chica = new Caja_ChicaRequest();

            try
            {
                // Same lookup as Registrar, but on the modify-form field, so an unmatched
                // description sends period 0.
                int Id_Periodo = GetIdPeriodo(entrada, caja_chica.cbPeriodomod);
                string vld_IpServidor = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                lo_Request.Id_Ambiente = 1;
                lo_Request.Usuario = entrada.Usuario;
                lo_Request.Clave = entrada.Clave;
                lo_Request.Aplicacion = 1;
                lo_Request.Equipo = "WEB";
                lo_Request.Sesion = entrada.Id_Num_cnxSesion;
                lo_Request.Pantalla = "Caja_ChicaDB.Actualizar";

                lo_caja_Chica.oEntrada = lo_Request;
                lo_caja_Chica.Id_Usuario = entrada.Id_Usuario;
                lo_caja_Chica.Cve_Operacion = "U";
                // The dates sent are the current time, not the model's Id_FEVMod or FSVMod values.
                lo_caja_Chica.Id_FEV = System.DateTime.Now;
                lo_caja_Chica.FSV = System.DateTime.Now;
                lo_caja_Chica.Imp_Maximo = caja_chica.Imp_Maximo;
                // If the model did not come from Dato_Caja_Chica, Id_CajaChica_mod may hold its
                // default and point at the wrong record.
                lo_caja_Chica.Id_CajaChica = caja_chica.Id_CajaChica_mod;
                lo_caja_Chica.Id_Periodo = Id_Periodo;

                response = request.Send(vld_IpServidor + "api/Caja_Chica/Caja_Chica_pUP", lo_caja_Chica, "POST");

                if (response.result == 0)
                {
                    throw new Exception(response.message);
                }

                string js_Body = response.data.ToString();

                if (js_Body.Contains("ERROR"))
                {
                    throw new Exception(js_Body);
                }

                return true;
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes by id with the "D" operation; only pId and the session data matter, and the
        /// other fields are zero or the current time.
        /// </summary>
        public bool Eliminar(Models.Acceso entrada, int pId)
        {

            var request = new RequestWebApi();
            var response = new Reply();

            var lo_Request = new EntradaRequest();
            var lo_caja_Chica = new Caja_ChicaRequest();

            try
            {
                string vld_IpServidor = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                lo_Request.Id_Ambiente = 1;
                lo_Request.Usuario = entrada.Usuario;
                lo_Request.Clave = entrada.Clave;
                lo_Request.Aplicacion = 1;
                lo_Request.Equipo = "WEB";
                lo_Request.Sesion = entrada.Id_Num_cnxSesion;
                lo_Request.Pantalla = "Caja_ChicaDB.Eliminar";

                lo_caja_Chica.oEntrada = lo_Request;
                lo_caja_Chica.Id_Usuario = entrada.Id_Usuario;
                lo_caja_Chica.Cve_Operacion = "D";
                lo_caja_Chica.Id_FEV = System.DateTime.Now;
                lo_caja_Chica.FSV = System.DateTime.Now;
                lo_caja_Chica.Imp_Maximo = 0;
                lo_caja_Chica.Id_CajaChica = pId;
                lo_caja_Chica.Id_Periodo = 0;

                response = request.Send(vld_IpServidor + "api/Caja_Chica/Caja_Chica_pUP", lo_caja_Chica, "POST");

                if (response.result == 0)
                {
                    throw new Exception(response.message);
                }

                string js_Body = response.data.ToString();

                if (js_Body.Contains("ERROR"))
                {
                    throw new Exception(js_Body);
                }

                // As in Registrar and Actualizar, success is reported only by reaching this
                // return, and every failure throws.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
