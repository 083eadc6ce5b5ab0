/*
 * Reads and writes charge records through one web API route, api/Cargos/Cargos_pUP, and every
 * method posts a CargosRequest to it whose Cve_Operacion code picks the action. Each method builds
 * the same EntradaRequest header from the caller's Acceso user, Clave and session. It fills the
 * request fields its operation uses and sends the rest as 0, empty text, false or the current
 * time, then checks the Reply and either parses its JSON into a DataSet or returns true. The first
 * region handles charges tied to a Residencia; the second handles Colonia charges, which carry the
 * CajaChica flag and bar-separated image lists. Writers turn display texts into ids through
 * ComboDB lookups, and updaters send the Id_Cnsc_Cargo_mod that the detail readers fill, so the id
 * an update uses is the one a detail read put there.
 */
using zallaza.Clases;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using zallaza.Models;
using zallaza.Models.Request;

namespace zallaza.DataBase
{
    /// <summary>
    /// Has no fields. Each method creates its own request objects and reads the configuration
    /// again, so no state carries over between calls.
    /// </summary>
    public class CargosDB
    {
        #region ***  Cargos por Residentes

        /// <summary>
        /// Lists Residencia charges by posting operation LR with the caller's Id_Usuario and every
        /// filter at 0, then maps each row of the first returned table to a Cargos. The
        /// cbResidencia and cbTipo_Cargo display fields get the description texts, which Registrar
        /// and Actualizar later resolve back to ids. Id_Cnsc_Cargo_mod is not set by this method.
        /// </summary>
        public List<Cargos> Listar(Acceso entrada)
        {
            List<Cargos> olista = new List<Cargos>();
            // A new RequestWebApi is created for each call; no client object is shared between
            // methods.
            RequestWebApi oRequestWA = new RequestWebApi();
            Reply oReply = new Reply();
            EntradaRequest oEntradaRequest = new EntradaRequest();
            CargosRequest oCargosRequest = new CargosRequest();

            try
            {
                // The base address is joined to the route by plain concatenation, so the
                // configured value must end with a slash. A missing key makes ToString throw, and
                // the catch below rethrows that as a plain Exception.
                string strDireccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                // Every method here fills the header the same way: environment 1, application 1
                // and station WEB, plus the caller's Usuario, Clave and session number. Pantalla
                // names the calling method.
                oEntradaRequest.Id_Ambiente = 1;
                oEntradaRequest.Usuario = entrada.Usuario;
                oEntradaRequest.Clave = entrada.Clave;
                oEntradaRequest.Aplicacion = 1;
                oEntradaRequest.Equipo = "WEB";
                oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                oEntradaRequest.Pantalla = "CargosDB.Listar";

                oCargosRequest.oEntrada = oEntradaRequest;
                // For LR only Id_Usuario and the operation code carry values from the caller. The
                // remaining fields are still sent, as 0, empty text, false or the current time.
                oCargosRequest.Id_Usuario = entrada.Id_Usuario;  //operacion especial
                oCargosRequest.Cve_Operacion = "LR";  //operacion especial
                oCargosRequest.Id_Cnsc_Cargo = 0;  //operacion especial
                oCargosRequest.Id_Colonia = 0;  //operacion especial
                oCargosRequest.Id_Residencia = 0;  //operacion especial
                oCargosRequest.Fec_Movimiento = DateTime.Now;  
                oCargosRequest.Id_TipoCargo = 0;  
                oCargosRequest.Imp_Cargo = 0;  
                oCargosRequest.Bit_Pagado = false;  
                oCargosRequest.Fec_pago = DateTime.Now;  
                oCargosRequest.Bit_CajaChica = false;  
                oCargosRequest.Referencia = "";  
                oCargosRequest.Observaciones = "";  
                oCargosRequest.Archivos_IMG = "";  

                // All methods post to this one route with POST. Only Cve_Operacion and the fields
                // that are filled tell the operations apart.
                oReply = oRequestWA.Send(strDireccion_wa + "api/Cargos/Cargos_pUP", oCargosRequest, "POST");

                // A result of 0 is treated as failure, and the reply message becomes the exception
                // text. Any other result value counts as success.
                if (oReply.result == 0)
                {
                    throw new Exception(oReply.message);
                }

                string resultjson = oReply.data.ToString();

                // The check is case-sensitive and matches anywhere in the payload, including
                // inside a data value. Any payload containing ERROR is treated as a failure, and
                // its whole text becomes the exception message.
                if (resultjson.Contains("ERROR"))
                {
                    throw new Exception(resultjson);
                }

                // Newtonsoft maps each top-level property of the JSON object to a DataTable. Only
                // the table at index 0 is read here, and a reply with no tables makes the index
                // throw.
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(resultjson);

                Cargos ocargos;
                // An empty first table yields an empty list, not an error.
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Columns are read by name. A missing column, or a DBNull passed to
                    // Convert.ToInt32, ToBoolean or ToDateTime, throws and aborts the whole list.
                    // Fec_Movimiento becomes text with the current culture's full month name: day
                    // 5 of month 3 prints as 05, a dash, the month name, a dash and the four-digit
                    // year. Fec_pago stays a DateTime taken from column Fec_PagoFinal, while
                    // Bit_CajaChica and Referencia are reset to false and empty whatever the row
                    // holds.
                    ocargos = new Cargos
                    {
                        Id_Cnsc_Cargo = Convert.ToInt32(row["Id_Cnsc_Cargo"]),
                        Id_Colonia = Convert.ToInt32(row["Id_Colonia"]),
                        Id_Residencia = Convert.ToInt32(row["Id_Residencia"]),
                        Desc_Residencia = row["Desc_Residencia"].ToString(),
                        Fec_Movimiento = Convert.ToDateTime(row["Fec_Movimiento"]).ToString("dd-MMMM-yyyy"),
                        Id_TipoCargo = Convert.ToInt32(row["Id_TipoCargo"]),
                        Imp_Cargo = Convert.ToInt32(row["Imp_Cargo"]),
                        Bit_Pagado = Convert.ToBoolean(row["Bit_Pagado"]),
                        Fec_pago = Convert.ToDateTime(row["Fec_PagoFinal"]),
                        Bit_CajaChica = false,
                        Referencia = "",
                        cbResidenciaadd = row["Desc_Residencia"].ToString(),
                        cbResidenciamod = row["Desc_Residencia"].ToString(),
                        cbTipo_Cargoadd = row["Desc_TipoCargo"].ToString(),
                        cbTipo_Cargomod = row["Desc_TipoCargo"].ToString(),
                        Bit_Anulado = Convert.ToBoolean(row["Bit_Anulado"])
                };

                    olista.Add(ocargos);
                }

                return olista;
            }
            catch (Exception ex)
            {
                // Only the message is passed on. The caller never sees the original exception
                // type, stack trace or inner exception; the same holds for every method in this
                // class.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Fetches a Residencia charge by posting LRD with pId as Id_Cnsc_Cargo, and maps rows the
        /// same way as Listar. It also copies each id into Id_Cnsc_Cargo_mod, the key Actualizar
        /// sends, so a returned item can be edited and passed to Actualizar. It returns a list of
        /// whatever rows come back, which is empty when none match.
        /// </summary>
        public List<Cargos> Dato_Cargos(Acceso entrada, int pId)
        {
            List<Cargos> olista = new List<Cargos>();
            RequestWebApi oRequestWA = new RequestWebApi();
            Reply oReply = new Reply();
            EntradaRequest oEntradaRequest = new EntradaRequest();
            CargosRequest oCargosRequest = new CargosRequest();

            try
            {
                string strDireccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntradaRequest.Id_Ambiente = 1;
                oEntradaRequest.Usuario = entrada.Usuario;
                oEntradaRequest.Clave = entrada.Clave;
                oEntradaRequest.Aplicacion = 1;
                oEntradaRequest.Equipo = "WEB";
                oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                oEntradaRequest.Pantalla = "CargosDB.Dato_Cargos";

                oCargosRequest.oEntrada = oEntradaRequest;
                oCargosRequest.Id_Usuario = entrada.Id_Usuario;  
                // LRD differs from LR only in the operation code and the cargo id sent in
                // Id_Cnsc_Cargo.
                oCargosRequest.Cve_Operacion = "LRD"; 
                oCargosRequest.Id_Cnsc_Cargo = pId; 
                oCargosRequest.Id_Colonia = 0;  
                oCargosRequest.Id_Residencia = 0;  
                oCargosRequest.Fec_Movimiento = DateTime.Now;  
                oCargosRequest.Id_TipoCargo = 0;  
                oCargosRequest.Imp_Cargo = 0;  
                oCargosRequest.Bit_Pagado = false;  
                oCargosRequest.Fec_pago = DateTime.Now;  
                oCargosRequest.Bit_CajaChica = false;  
                oCargosRequest.Referencia = "";  
                oCargosRequest.Observaciones = "";  
                oCargosRequest.Archivos_IMG = "";  

                oReply = oRequestWA.Send(strDireccion_wa + "api/Cargos/Cargos_pUP", oCargosRequest, "POST");

                // Same reply checks as Listar: a result of 0 or a payload containing ERROR both
                // throw.
                if (oReply.result == 0)
                {
                    throw new Exception(oReply.message);
                }

                string resultjson = oReply.data.ToString();

                if (resultjson.Contains("ERROR"))
                {
                    throw new Exception(resultjson);
                }

                DataSet ds = JsonConvert.DeserializeObject<DataSet>(resultjson);

                Cargos ocargos;
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Id_Cnsc_Cargo_mod is the only field set here that Listar leaves unset.
                    ocargos = new Cargos
                    {
                        Id_Cnsc_Cargo = Convert.ToInt32(row["Id_Cnsc_Cargo"]),
                        Id_Cnsc_Cargo_mod = Convert.ToInt32(row["Id_Cnsc_Cargo"]),
                        Id_Colonia = Convert.ToInt32(row["Id_Colonia"]),
                        Id_Residencia = Convert.ToInt32(row["Id_Residencia"]),
                        Desc_Residencia = row["Desc_Residencia"].ToString(),
                        Fec_Movimiento = Convert.ToDateTime(row["Fec_Movimiento"]).ToString("dd-MMMM-yyyy"),
                        Id_TipoCargo = Convert.ToInt32(row["Id_TipoCargo"]),
                        Imp_Cargo = Convert.ToInt32(row["Imp_Cargo"]),
                        Bit_Pagado = Convert.ToBoolean(row["Bit_Pagado"]),
                        Fec_pago = Convert.ToDateTime(row["Fec_PagoFinal"]),
                        Bit_CajaChica = false,
                        Referencia = "",
                        cbResidenciaadd = row["Desc_Residencia"].ToString(),
                        cbResidenciamod = row["Desc_Residencia"].ToString(),
                        cbTipo_Cargoadd = row["Desc_TipoCargo"].ToString(),
                        cbTipo_Cargomod = row["Desc_TipoCargo"].ToString(),
                        Bit_Anulado = Convert.ToBoolean(row["Bit_Anulado"])
                    };

                    olista.Add(ocargos);
                }

                return olista;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Turns a Residencia description into its id. It loads the full list from
        /// ComboDB.Listar_Residencia on every call and takes the first entry whose DescCombo equals
        /// the text exactly, with case and spaces counting. It returns 0 when nothing matches; a
        /// null text matches only an entry whose DescCombo is also null. Callers send the 0 on as
        /// the id.
        /// </summary>
        private int GetIdResidencia(Acceso entrada, string Residencia)
        {
            ComboDB oResidencia = new ComboDB();
            List<Combo> oLResidencia = oResidencia.Listar_Residencia(entrada);

            // Find stops at the first match, so duplicate descriptions resolve to the earliest
            // entry in list order.
            Combo oXResidencia = oLResidencia.Find(x => x.DescCombo == Residencia);

            if (oXResidencia != null)
            {
                // IdCombo goes through Convert.ToInt32, so it must hold a value convertible to an
                // int, such as a number or numeric text.
                return Convert.ToInt32(oXResidencia.IdCombo);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same lookup as GetIdResidencia, run against ComboDB.Listar_Tipo_Cargo; the Colonia
        /// writers use it. An unknown text gives 0.
        /// </summary>
        private int GetIdTipo_Cargo(Acceso entrada, string Tipo_Cargo)
        {
            ComboDB oTipo_Cargo = new ComboDB();
            List<Combo> oLTipo_Cargo = oTipo_Cargo.Listar_Tipo_Cargo(entrada);

            Combo oXTipo_Cargo = oLTipo_Cargo.Find(x => x.DescCombo == Tipo_Cargo);

            if (oXTipo_Cargo != null)
            {
                return Convert.ToInt32(oXTipo_Cargo.IdCombo);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Same lookup, run against ComboDB.Listar_Tipo_CargoNoAut. The Residencia writers use this
        /// list instead of Listar_Tipo_Cargo, so a type text resolves only if it appears here.
        /// </summary>
        private int GetIdTipo_CargoNoAut(Acceso entrada, string Tipo_Cargo)
        {
            ComboDB oTipo_Cargo = new ComboDB();
            List<Combo> oLTipo_Cargo = oTipo_Cargo.Listar_Tipo_CargoNoAut(entrada);

            Combo oXTipo_Cargo = oLTipo_Cargo.Find(x => x.DescCombo == Tipo_Cargo);

            if (oXTipo_Cargo != null)
            {
                return Convert.ToInt32(oXTipo_Cargo.IdCombo);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Inserts a Residencia charge with operation IR. The Residencia and charge type arrive as
        /// display texts in cbResidenciaadd and cbTipo_Cargoadd and are resolved to ids first,
        /// which costs two ComboDB calls; unmatched texts go out as id 0. The method either returns
        /// true or throws, so it never returns false.
        /// </summary>
        public bool Registrar(Acceso entrada, Cargos cargos)
        {
            RequestWebApi oRequestWA = new RequestWebApi();
            Reply oReply = new Reply();
            EntradaRequest oEntradaRequest = new EntradaRequest();
            CargosRequest oCargosRequest = new CargosRequest();

            try
            {
                // Both lookups run before the request is built. An exception from ComboDB ends in
                // the same catch and rethrow as a failed web call.
                int wIdResidencia = GetIdResidencia(entrada, cargos.cbResidenciaadd);
                int wIdTipo_Cargo = GetIdTipo_CargoNoAut(entrada, cargos.cbTipo_Cargoadd);

                // The passed Cargos is changed in place and the caller sees both changes: a null
                // Referencia becomes empty text, and Fec_pago is overwritten on the next line.
                if (cargos.Referencia ==null) cargos.Referencia = "";

                // Fec_pago is always replaced by this fixed value, so no payment date is taken
                // from the caller's object.
                cargos.Fec_pago = new DateTime(1900, 1, 1);


                string strDireccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntradaRequest.Id_Ambiente = 1;
                oEntradaRequest.Usuario = entrada.Usuario;
                oEntradaRequest.Clave = entrada.Clave;
                oEntradaRequest.Aplicacion = 1;
                oEntradaRequest.Equipo = "WEB";
                oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                oEntradaRequest.Pantalla = "CargosDB.Registrar";

                oCargosRequest.oEntrada = oEntradaRequest;
                oCargosRequest.Id_Usuario = entrada.Id_Usuario;  //operacion especial
                oCargosRequest.Cve_Operacion = "IR";  //operacion especial
                // Id_Cnsc_Cargo is 0 for an insert, and the new id is not read back from the
                // reply.
                oCargosRequest.Id_Cnsc_Cargo = 0;  //operacion especial
                oCargosRequest.Id_Colonia = cargos.Id_Colonia;  //operacion especial
                // Fec_Movimiento is text. Convert.ToDateTime parses it with the current culture
                // and throws FormatException on text it cannot read, which the catch turns into a
                // plain Exception. A null value converts to DateTime.MinValue instead of failing.
                oCargosRequest.Fec_Movimiento = Convert.ToDateTime(cargos.Fec_Movimiento);  //operacion especial
                oCargosRequest.Imp_Cargo = cargos.Imp_Cargo;  //operacion especial
                // Bit_Pagado and Bit_CajaChica go out as the caller set them, unlike the Colonia
                // writers, which force Bit_Pagado to true and take CajaChica from a parameter.
                oCargosRequest.Bit_Pagado = cargos.Bit_Pagado;  //operacion especial
                oCargosRequest.Fec_pago = cargos.Fec_pago;  //operacion especial
                oCargosRequest.Bit_CajaChica = cargos.Bit_CajaChica;  //operacion especial
                oCargosRequest.Referencia = cargos.Referencia;  //operacion especial
                oCargosRequest.Id_Residencia = wIdResidencia;  //operacion especial
                oCargosRequest.Id_TipoCargo = wIdTipo_Cargo;  //operacion especial
                oCargosRequest.Observaciones = "";  //operacion especial
                oCargosRequest.Archivos_IMG = "";  //operacion especial

                oReply = oRequestWA.Send(strDireccion_wa + "api/Cargos/Cargos_pUP", oCargosRequest, "POST");

                if (oReply.result == 0)
                {
                    throw new Exception(oReply.message);
                }

                string resultjson = oReply.data.ToString();

                if (resultjson.Contains("ERROR"))
                {
                    throw new Exception(resultjson);
                }

                // Success only means neither check fired; the payload is not parsed.
                return true;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Updates a Residencia charge with operation UR, keyed by Id_Cnsc_Cargo_mod, which
        /// Dato_Cargos fills and Listar does not. Like Registrar, it resolves ids from the add
        /// texts, overwrites Fec_pago with the fixed value, and changes a null Referencia to empty
        /// text on the caller's object.
        /// </summary>
        public bool Actualizar(Acceso entrada, Cargos cargos)
        {
            RequestWebApi oRequestWA = new RequestWebApi();
            Reply oReply = new Reply();
            EntradaRequest oEntradaRequest = new EntradaRequest();
            CargosRequest oCargosRequest = new CargosRequest();

            try
            {
                // Ids come from cbResidenciaadd and cbTipo_Cargoadd; this method never reads the
                // mod variants. An edited Residencia or type therefore has to be in the add fields
                // to reach the request.
                int wIdResidencia = GetIdResidencia(entrada, cargos.cbResidenciaadd);
                int wIdTipo_Cargo = GetIdTipo_CargoNoAut(entrada, cargos.cbTipo_Cargoadd);

                if (cargos.Referencia == null) cargos.Referencia = "";

                cargos.Fec_pago = new DateTime(1900, 1, 1);


                string strDireccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntradaRequest.Id_Ambiente = 1;
                oEntradaRequest.Usuario = entrada.Usuario;
                oEntradaRequest.Clave = entrada.Clave;
                oEntradaRequest.Aplicacion = 1;
                oEntradaRequest.Equipo = "WEB";
                oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                oEntradaRequest.Pantalla = "CargosDB.Actualizar";

                oCargosRequest.oEntrada = oEntradaRequest;
                oCargosRequest.Id_Usuario = entrada.Id_Usuario;  //operacion especial
                oCargosRequest.Cve_Operacion = "UR";  //operacion especial
                // The update key is Id_Cnsc_Cargo_mod, not Id_Cnsc_Cargo.
                oCargosRequest.Id_Cnsc_Cargo = cargos.Id_Cnsc_Cargo_mod;
                oCargosRequest.Id_Colonia = cargos.Id_Colonia;  //operacion especial
                oCargosRequest.Fec_Movimiento = Convert.ToDateTime(cargos.Fec_Movimiento);  //operacion especial
                oCargosRequest.Imp_Cargo = cargos.Imp_Cargo;  //operacion especial
                oCargosRequest.Bit_Pagado = cargos.Bit_Pagado;  //operacion especial
                oCargosRequest.Fec_pago = cargos.Fec_pago;  //operacion especial
                oCargosRequest.Bit_CajaChica = cargos.Bit_CajaChica;  //operacion especial
                oCargosRequest.Referencia = cargos.Referencia;  //operacion especial
                oCargosRequest.Id_Residencia = wIdResidencia;  //operacion especial
                oCargosRequest.Id_TipoCargo = wIdTipo_Cargo;  //operacion especial
                oCargosRequest.Observaciones = "";  //operacion especial
                oCargosRequest.Archivos_IMG = "";  //operacion especial

                oReply = oRequestWA.Send(strDireccion_wa + "api/Cargos/Cargos_pUP", oCargosRequest, "POST");

                if (oReply.result == 0)
                {
                    throw new Exception(oReply.message);
                }

                string resultjson = oReply.data.ToString();

                if (resultjson.Contains("ERROR"))
                {
                    throw new Exception(resultjson);
                }

                // Returns true only when neither reply check fired; otherwise control leaves
                // through an exception.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes Residencia charge pId with operation DR. Only the user, the operation code and
        /// the id carry caller values; every other field goes out as a neutral value. Returns true
        /// or throws.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {
            RequestWebApi oRequestWA = new RequestWebApi();
            Reply oReply = new Reply();
            EntradaRequest oEntradaRequest = new EntradaRequest();
            CargosRequest oCargosRequest = new CargosRequest();


            try
            {
                string strDireccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntradaRequest.Id_Ambiente = 1;
                oEntradaRequest.Usuario = entrada.Usuario;
                oEntradaRequest.Clave = entrada.Clave;
                oEntradaRequest.Aplicacion = 1;
                oEntradaRequest.Equipo = "WEB";
                oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                oEntradaRequest.Pantalla = "CargosDB.Eliminar";

                oCargosRequest.oEntrada = oEntradaRequest;
                oCargosRequest.Id_Usuario = entrada.Id_Usuario;  //operacion especial
                oCargosRequest.Cve_Operacion = "DR";  //operacion especial
                oCargosRequest.Id_Cnsc_Cargo = pId;  //operacion especial
                oCargosRequest.Id_Colonia = 0;  //operacion especial
                oCargosRequest.Fec_Movimiento = DateTime.Now; //operacion especial
                oCargosRequest.Imp_Cargo = 0; //operacion especial
                oCargosRequest.Bit_Pagado = false; //operacion especial
                oCargosRequest.Fec_pago = DateTime.Now; //operacion especial
                oCargosRequest.Bit_CajaChica = false; //operacion especial
                oCargosRequest.Referencia = ""; //operacion especial
                oCargosRequest.Id_Residencia = 0;  //operacion especial
                oCargosRequest.Id_TipoCargo = 0;  //operacion especial
                oCargosRequest.Observaciones = "";  //operacion especial
                oCargosRequest.Archivos_IMG = "";  //operacion especial

                oReply = oRequestWA.Send(strDireccion_wa + "api/Cargos/Cargos_pUP", oCargosRequest, "POST");

                if (oReply.result == 0)
                {
                    throw new Exception(oReply.message);
                }

                string resultjson = oReply.data.ToString();

                if (resultjson.Contains("ERROR"))
                {
                    throw new Exception(resultjson);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion



        #region ***  Cargos por Condominios

        /// <summary>
        /// Lists Colonia charges with operation LC, filtered by the CajaChica flag, and returns a
        /// balance through the ref parameter. The reply must hold three tables: charges at index 0,
        /// image rows keyed by Id_Cnsc_Cargo at index 1, and the balance in the first cell at index
        /// 2. A reply with fewer tables makes the indexing throw.
        /// </summary>
        public List<Cargos> Listar_Colonia(Acceso entrada, bool CajaChica, ref string Saldo_CajaChica)
        {
            List<Cargos> olista = new List<Cargos>();
            RequestWebApi oRequestWA = new RequestWebApi();
            Reply oReply = new Reply();
            EntradaRequest oEntradaRequest = new EntradaRequest();
            CargosRequest oCargosRequest = new CargosRequest();

            try
            {
                string strDireccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntradaRequest.Id_Ambiente = 1;
                oEntradaRequest.Usuario = entrada.Usuario;
                oEntradaRequest.Clave = entrada.Clave;
                oEntradaRequest.Aplicacion = 1;
                oEntradaRequest.Equipo = "WEB";
                oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                oEntradaRequest.Pantalla = "CargosDB.Listar_Colonia";

                oCargosRequest.oEntrada = oEntradaRequest;
                oCargosRequest.Id_Usuario = entrada.Id_Usuario;  //operacion especial
                // Unlike the Residencia list, this request carries the caller's CajaChica value.
                oCargosRequest.Cve_Operacion = "LC";  //operacion especial
                oCargosRequest.Id_Cnsc_Cargo = 0;  //operacion especial
                oCargosRequest.Id_Colonia = 0;  //operacion especial
                oCargosRequest.Id_Residencia = 0;  //operacion especial
                oCargosRequest.Fec_Movimiento = DateTime.Now;  //operacion especial
                oCargosRequest.Id_TipoCargo = 0;  //operacion especial
                oCargosRequest.Imp_Cargo = 0;  //operacion especial
                oCargosRequest.Bit_Pagado = false;  //operacion especial
                oCargosRequest.Fec_pago = DateTime.Now;  //operacion especial
                oCargosRequest.Bit_CajaChica = CajaChica;  //operacion especial
                oCargosRequest.Referencia = "";  //operacion especial
                oCargosRequest.Observaciones = "";  //operacion especial
                oCargosRequest.Archivos_IMG = "";  //operacion especial

                oReply = oRequestWA.Send(strDireccion_wa + "api/Cargos/Cargos_pUP", oCargosRequest, "POST");

                if (oReply.result == 0)
                {
                    throw new Exception(oReply.message);
                }

                string resultjson = oReply.data.ToString();

                if (resultjson.Contains("ERROR"))
                {
                    throw new Exception(resultjson);
                }

                DataSet ds = JsonConvert.DeserializeObject<DataSet>(resultjson);

                // Archivo_Imagen is glued in front of every stored file path, so it must already
                // end with whatever separator those paths need.
                string strImg = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                // The ref value is set to "0" first, so the caller's earlier value is never kept.
                // An empty balance table leaves it at "0"; otherwise the first column of the first
                // row is used as text.
                Saldo_CajaChica = "0";
                
                if (ds.Tables[2].Rows.Count != 0)
                {
                    Saldo_CajaChica = ds.Tables[2].Rows[0][0].ToString();
                }
                
                // For each charge the whole image table is scanned again, so the work grows with
                // charges times image rows.
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    int consecutivo = Convert.ToInt32(row["Id_Cnsc_Cargo"]);
                    string archdoc = string.Empty;

                    // Matching image rows are appended in table order, each after a bar. With
                    // prefix P and two images a.jpg and b.jpg, a charge gets |Pa.jpg|Pb.jpg; a
                    // charge with no images gets an empty string.
                    foreach (DataRow rowImg in ds.Tables[1].Rows)
                    {
                        if (consecutivo == Convert.ToInt32(rowImg["Id_Cnsc_Cargo"]))
                        {
                            archdoc = archdoc + "|" + strImg + rowImg["Ruta_Archivo"].ToString();                            
                        }
                    }

                    // The balance is copied into every item, so all elements carry the same
                    // Saldo_CajaChica. The image text goes into both Archivos_IMG_add and
                    // Archivos_IMG_mod, which Registrar_Colonia and Actualizar_Colonia later parse
                    // back.
                    Cargos ocargos = new Cargos
                    {
                        Id_Cnsc_Cargo = Convert.ToInt32(row["Id_Cnsc_Cargo"]),
                        Id_Colonia = Convert.ToInt32(row["Id_Colonia"]),
                        Id_Residencia = Convert.ToInt32(row["Id_Residencia"]),
                        Desc_Residencia = row["Desc_Residencia"].ToString(),
                        Fec_Movimiento = Convert.ToDateTime(row["Fec_Movimiento"]).ToString("dd-MMMM-yyyy"),
                        Id_TipoCargo = Convert.ToInt32(row["Id_TipoCargo"]),
                        Imp_Cargo = Convert.ToInt32(row["Imp_Cargo"]),
                        Bit_Pagado = Convert.ToBoolean(row["Bit_Pagado"]),
                        Fec_pago = Convert.ToDateTime(row["Fec_PagoFinal"]),
                        Bit_CajaChica = false,
                        Referencia = "",
                        cbResidenciaadd = row["Desc_Residencia"].ToString(),
                        cbResidenciamod = row["Desc_Residencia"].ToString(),
                        cbTipo_Cargoadd = row["Desc_TipoCargo"].ToString(),
                        cbTipo_Cargomod = row["Desc_TipoCargo"].ToString(),
                        Saldo_CajaChica = Saldo_CajaChica,
                        Archivos_IMG_add = archdoc,
                        Archivos_IMG_mod = archdoc,
                        Bit_Anulado = Convert.ToBoolean(row["Bit_Anulado"])
                    };

                    olista.Add(ocargos);

                }

                return olista;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Fetches a Colonia charge by id with operation LCD and the CajaChica flag. It joins image
        /// paths as Listar_Colonia does but reads no balance table, and it fills Id_Cnsc_Cargo_mod
        /// for Actualizar_Colonia.
        /// </summary>
        public List<Cargos> Dato_Cargos_Colonia(Acceso entrada, bool CajaChica, int pId)
        {
            List<Cargos> olista = new List<Cargos>();
            RequestWebApi oRequestWA = new RequestWebApi();
            Reply oReply = new Reply();
            EntradaRequest oEntradaRequest = new EntradaRequest();
            CargosRequest oCargosRequest = new CargosRequest();

            try
            {
                string strDireccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntradaRequest.Id_Ambiente = 1;
                oEntradaRequest.Usuario = entrada.Usuario;
                oEntradaRequest.Clave = entrada.Clave;
                oEntradaRequest.Aplicacion = 1;
                oEntradaRequest.Equipo = "WEB";
                oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                oEntradaRequest.Pantalla = "CargosDB.Dato_Cargos_Colonia";

                oCargosRequest.oEntrada = oEntradaRequest;
                oCargosRequest.Id_Usuario = entrada.Id_Usuario;  //operacion especial
                oCargosRequest.Cve_Operacion = "LCD";  //operacion especial
                oCargosRequest.Id_Cnsc_Cargo = pId;  //operacion especial
                oCargosRequest.Id_Colonia = 0;  //operacion especial
                oCargosRequest.Id_Residencia = 0;  //operacion especial
                oCargosRequest.Fec_Movimiento = DateTime.Now;  //operacion especial
                oCargosRequest.Id_TipoCargo = 0;  //operacion especial
                oCargosRequest.Imp_Cargo = 0;  //operacion especial
                oCargosRequest.Bit_Pagado = false;  //operacion especial
                oCargosRequest.Fec_pago = DateTime.Now;  //operacion especial
                oCargosRequest.Bit_CajaChica = CajaChica;  //operacion especial
                oCargosRequest.Referencia = "";  //operacion especial
                oCargosRequest.Observaciones = "";  //operacion especial
                oCargosRequest.Archivos_IMG = "";  //operacion especial

                oReply = oRequestWA.Send(strDireccion_wa + "api/Cargos/Cargos_pUP", oCargosRequest, "POST");

                if (oReply.result == 0)
                {
                    throw new Exception(oReply.message);
                }

                string resultjson = oReply.data.ToString();

                if (resultjson.Contains("ERROR"))
                {
                    throw new Exception(resultjson);
                }

                // Tables 0 and 1 must exist in the reply; table 2 is not read here.
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(resultjson);

                // Uses the same Archivo_Imagen prefix, so the detail and list methods build image
                // texts in the same form.
                string strImg = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    int consecutivo = Convert.ToInt32(row["Id_Cnsc_Cargo"]);
                    string archdoc = string.Empty;

                    foreach (DataRow rowImg in ds.Tables[1].Rows)
                    {
                        if (consecutivo == Convert.ToInt32(rowImg["Id_Cnsc_Cargo"]))
                        {
                            archdoc = archdoc + "|" + strImg + rowImg["Ruta_Archivo"].ToString();
                        }
                    }

                    // Here Fec_Movimiento is formatted as eight digits, year then month then day
                    // with no separators, unlike the day, month name and year text of the list
                    // methods. Convert.ToDateTime in the writers must be able to read whatever
                    // form is sent back.
                    Cargos ocargos = new Cargos
                    {
                        Id_Cnsc_Cargo = Convert.ToInt32(row["Id_Cnsc_Cargo"]),
                        Id_Cnsc_Cargo_mod = Convert.ToInt32(row["Id_Cnsc_Cargo"]),
                        Id_Colonia = Convert.ToInt32(row["Id_Colonia"]),
                        Id_Residencia = Convert.ToInt32(row["Id_Residencia"]),
                        Desc_Residencia = row["Desc_Residencia"].ToString(),
                        Fec_Movimiento = Convert.ToDateTime(row["Fec_Movimiento"]).ToString("yyyyMMdd"),                        
                        Id_TipoCargo = Convert.ToInt32(row["Id_TipoCargo"]),
                        Imp_Cargo = Convert.ToInt32(row["Imp_Cargo"]),
                        Bit_Pagado = Convert.ToBoolean(row["Bit_Pagado"]),
                        Fec_pago = Convert.ToDateTime(row["Fec_PagoFinal"]),
                        Bit_CajaChica = false,
                        Referencia = "",
                        cbResidenciaadd = row["Desc_Residencia"].ToString(),
                        cbResidenciamod = row["Desc_Residencia"].ToString(),
                        cbTipo_Cargoadd = row["Desc_TipoCargo"].ToString(),
                        cbTipo_Cargomod = row["Desc_TipoCargo"].ToString(),
                        Archivos_IMG_add = archdoc,
                        Archivos_IMG_mod = archdoc,
                        Bit_Anulado = Convert.ToBoolean(row["Bit_Anulado"])
                    };

                    olista.Add(ocargos);

                }

                return olista;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Inserts a Colonia charge with operation IC. It rebuilds the file list from
        /// Archivos_IMG_add and resolves cbTipo_Cargoadd through the full Tipo_Cargo list. It
        /// always sends Bit_Pagado true, Id_Residencia 0 and the CajaChica parameter, so the
        /// object's own Bit_Pagado and Bit_CajaChica are not used.
        /// </summary>
        public bool Registrar_Colonia(Acceso entrada, bool CajaChica, Cargos cargos)
        {
            RequestWebApi oRequestWA = new RequestWebApi();
            Reply oReply = new Reply();
            EntradaRequest oEntradaRequest = new EntradaRequest();
            CargosRequest oCargosRequest = new CargosRequest();

            try
            {
                string archdoctxt = string.Empty;

                // A null list is treated as empty. Splitting an empty string gives one empty
                // piece, which the filter below drops, so the request then carries an empty
                // Archivos_IMG.
                if (cargos.Archivos_IMG_add != null)
                {
                    archdoctxt = cargos.Archivos_IMG_add;
                }


                // The text is bar-separated, as Listar_Colonia builds it, so a leading bar
                // produces an empty first piece.
                string[] strlistaarch = archdoctxt.Split('|');

                archdoctxt = string.Empty;

                foreach (string str in strlistaarch)
                {
                    // Only pieces containing Cargo, with that exact case, are kept; any other file
                    // name is dropped from the list that is sent.
                    if (str.Contains("Cargo"))
                    {
                        // Paths are cut to the text after the last forward slash; backslashes are
                        // not treated as separators. For |P/dir/Cargo_7.jpg|notes.pdf the pieces
                        // are empty, P/dir/Cargo_7.jpg and notes.pdf. Only the middle piece
                        // passes, giving |Cargo_7.jpg.
                        if (str.Contains("/"))
                        {
                            string[] partes_ruta = str.Split('/');
                            string nombre_fichero = partes_ruta[partes_ruta.Length - 1];

                            archdoctxt = archdoctxt + "|" + nombre_fichero;
                        }
                        else
                        {
                            // A piece that has Cargo but no slash is kept unchanged.
                            archdoctxt = archdoctxt + "|" + str;
                        }

                    }
                }

                // The type id comes from the full list through GetIdTipo_Cargo, not from the NoAut
                // list the Residencia writers use.
                int wIdTipo_Cargo = GetIdTipo_Cargo(entrada, cargos.cbTipo_Cargoadd);

                if (cargos.Referencia == null) cargos.Referencia = "";

                // Fec_pago is again overwritten with the fixed value, and the change stays on the
                // caller's object.
                cargos.Fec_pago = new DateTime(1900, 1, 1);

                string strDireccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntradaRequest.Id_Ambiente = 1;
                oEntradaRequest.Usuario = entrada.Usuario;
                oEntradaRequest.Clave = entrada.Clave;
                oEntradaRequest.Aplicacion = 1;
                oEntradaRequest.Equipo = "WEB";
                oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                oEntradaRequest.Pantalla = "CargosDB.Registrar_Colonia";

                oCargosRequest.oEntrada = oEntradaRequest;
                oCargosRequest.Id_Usuario = entrada.Id_Usuario;  //operacion especial
                oCargosRequest.Cve_Operacion = "IC";  //operacion especial
                oCargosRequest.Id_Cnsc_Cargo = 0;  //operacion especial
                oCargosRequest.Id_Colonia = cargos.Id_Colonia;  //operacion especial
                oCargosRequest.Fec_Movimiento = Convert.ToDateTime(cargos.Fec_Movimiento);  //operacion especial
                oCargosRequest.Imp_Cargo = cargos.Imp_Cargo;  //operacion especial
                // Colonia charges are always sent as paid, whatever cargos.Bit_Pagado holds.
                oCargosRequest.Bit_Pagado = true;  //operacion especial
                oCargosRequest.Fec_pago = cargos.Fec_pago;  //operacion especial
                oCargosRequest.Bit_CajaChica = CajaChica;  //operacion especial
                oCargosRequest.Referencia = cargos.Referencia;  //operacion especial
                oCargosRequest.Id_Residencia = 0;  //operacion especial
                oCargosRequest.Id_TipoCargo = wIdTipo_Cargo;  //operacion especial
                oCargosRequest.Observaciones = "";  //operacion especial
                // The rebuilt list keeps its leading bar, as in |Cargo_7.jpg.
                oCargosRequest.Archivos_IMG = archdoctxt;  //operacion especial

                oReply = oRequestWA.Send(strDireccion_wa + "api/Cargos/Cargos_pUP", oCargosRequest, "POST");

                if (oReply.result == 0)
                {
                    throw new Exception(oReply.message);
                }

                string resultjson = oReply.data.ToString();

                if (resultjson.Contains("ERROR"))
                {
                    throw new Exception(resultjson);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Updates a Colonia charge with operation UC, keyed by Id_Cnsc_Cargo_mod. It mirrors
        /// Registrar_Colonia but rebuilds the file list from Archivos_IMG_mod. The type still comes
        /// from cbTipo_Cargoadd, so cbTipo_Cargomod is not read.
        /// </summary>
        public bool Actualizar_Colonia(Acceso entrada, bool CajaChica, Cargos cargos)
        {
            RequestWebApi oRequestWA = new RequestWebApi();
            Reply oReply = new Reply();
            EntradaRequest oEntradaRequest = new EntradaRequest();
            CargosRequest oCargosRequest = new CargosRequest();

            try
            {
                string archdoctxt = string.Empty;

                if (cargos.Archivos_IMG_mod != null)
                {
                    archdoctxt = cargos.Archivos_IMG_mod;
                }


                // Same filter as Registrar_Colonia: keep the pieces holding Cargo, reduce each to
                // the name after its last slash, and rejoin them with leading bars.
                string[] strlistaarch = archdoctxt.Split('|');

                archdoctxt = string.Empty;

                foreach (string str in strlistaarch)
                {
                    if (str.Contains("Cargo"))
                    {
                        if (str.Contains("/"))
                        {
                            string[] partes_ruta = str.Split('/');
                            string nombre_fichero = partes_ruta[partes_ruta.Length - 1];

                            archdoctxt = archdoctxt + "|" + nombre_fichero;
                        }
                        else
                        {
                            archdoctxt = archdoctxt + "|" + str;
                        }

                    }
                }

                int wIdTipo_Cargo = GetIdTipo_Cargo(entrada, cargos.cbTipo_Cargoadd);

                if (cargos.Referencia == null) cargos.Referencia = "";

                cargos.Fec_pago = new DateTime(1900, 1, 1);

                string strDireccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntradaRequest.Id_Ambiente = 1;
                oEntradaRequest.Usuario = entrada.Usuario;
                oEntradaRequest.Clave = entrada.Clave;
                oEntradaRequest.Aplicacion = 1;
                oEntradaRequest.Equipo = "WEB";
                oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                oEntradaRequest.Pantalla = "CargosDB.Actualizar_Colonia";

                oCargosRequest.oEntrada = oEntradaRequest;
                oCargosRequest.Id_Usuario = entrada.Id_Usuario;  //operacion especial
                oCargosRequest.Cve_Operacion = "UC";  //operacion especial
                // The key comes from Id_Cnsc_Cargo_mod, which Dato_Cargos_Colonia fills.
                oCargosRequest.Id_Cnsc_Cargo = cargos.Id_Cnsc_Cargo_mod;
                oCargosRequest.Id_Colonia = cargos.Id_Colonia;  //operacion especial
                oCargosRequest.Fec_Movimiento = Convert.ToDateTime(cargos.Fec_Movimiento);  //operacion especial
                oCargosRequest.Imp_Cargo = cargos.Imp_Cargo;  //operacion especial
                oCargosRequest.Bit_Pagado = true;  //operacion especial
                oCargosRequest.Fec_pago = cargos.Fec_pago;  //operacion especial
                oCargosRequest.Bit_CajaChica = CajaChica;  //operacion especial
                oCargosRequest.Referencia = cargos.Referencia;  //operacion especial
                oCargosRequest.Id_Residencia = 0;  //operacion especial
                oCargosRequest.Id_TipoCargo = wIdTipo_Cargo;  //operacion especial
                oCargosRequest.Observaciones = "";  //operacion especial
                oCargosRequest.Archivos_IMG = archdoctxt;  //operacion especial

                oReply = oRequestWA.Send(strDireccion_wa + "api/Cargos/Cargos_pUP", oCargosRequest, "POST");

                if (oReply.result == 0)
                {
                    throw new Exception(oReply.message);
                }

                string resultjson = oReply.data.ToString();

                if (resultjson.Contains("ERROR"))
                {
                    throw new Exception(resultjson);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }


        }

        /// <summary>
        /// Deletes Colonia charge pId with operation DC. Every other field is neutral, and the
        /// method returns true or throws.
        /// </summary>
        public bool Eliminar_Colonia(Acceso entrada, bool CajaChica, int pId)
        {
            RequestWebApi oRequestWA = new RequestWebApi();
            Reply oReply = new Reply();
            EntradaRequest oEntradaRequest = new EntradaRequest();
            CargosRequest oCargosRequest = new CargosRequest();


            try
            {
                string strDireccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntradaRequest.Id_Ambiente = 1;
                oEntradaRequest.Usuario = entrada.Usuario;
                oEntradaRequest.Clave = entrada.Clave;
                oEntradaRequest.Aplicacion = 1;
                oEntradaRequest.Equipo = "WEB";
                oEntradaRequest.Sesion = entrada.Id_Num_cnxSesion;
                oEntradaRequest.Pantalla = "CargosDB.Eliminar_Colonia";

                oCargosRequest.oEntrada = oEntradaRequest;
                oCargosRequest.Id_Usuario = entrada.Id_Usuario;  //operacion especial
                oCargosRequest.Cve_Operacion = "DC";  //operacion especial
                oCargosRequest.Id_Cnsc_Cargo = pId;  //operacion especial
                oCargosRequest.Id_Colonia = 0;  //operacion especial
                oCargosRequest.Fec_Movimiento = DateTime.Now; //operacion especial
                oCargosRequest.Imp_Cargo = 0; //operacion especial
                oCargosRequest.Bit_Pagado = false; //operacion especial
                oCargosRequest.Fec_pago = DateTime.Now; //operacion especial
                // Apart from the user and the id, the CajaChica flag is the only value the caller
                // controls in a DC request.
                oCargosRequest.Bit_CajaChica = CajaChica; //operacion especial
                oCargosRequest.Referencia = ""; //operacion especial
                oCargosRequest.Id_Residencia = 0;  //operacion especial
                oCargosRequest.Id_TipoCargo = 0;  //operacion especial
                oCargosRequest.Observaciones = "";  //operacion especial
                oCargosRequest.Archivos_IMG = "";  //operacion especial

                oReply = oRequestWA.Send(strDireccion_wa + "api/Cargos/Cargos_pUP", oCargosRequest, "POST");

                if (oReply.result == 0)
                {
                    throw new Exception(oReply.message);
                }

                string resultjson = oReply.data.ToString();

                if (resultjson.Contains("ERROR"))
                {
                    throw new Exception(resultjson);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion
    }

}
