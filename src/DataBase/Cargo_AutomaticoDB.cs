/*
 * Wraps one web API endpoint, api/Cargo_Automatico/Cargo_Automatico_pUP, for automatic charge
 * records. Every public method builds the same EntradaRequest header from the caller's Acceso and
 * fills a Cargo_AutomaticoRequest with an operation code: L, LP, I, U or D. It then posts the
 * request to the address in the Direccion_wa app setting. A reply with result 0, or a data string
 * containing "ERROR", becomes an exception. The two read methods deserialize the payload into a
 * DataSet and map its first table, while the insert and update methods first turn combo
 * descriptions into ids through ComboDB.
 */
using zallaza.Clases;
using zallaza.Models;
using zallaza.Models.Request;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;

namespace zallaza.DataBase
{
    /// <summary>
    /// Keeps no fields: each call builds its own request objects, so one instance can serve any
    /// number of calls in any order.
    /// </summary>
    public class Cargo_AutomaticoDB
    {
        //==============================================================================================
        // << LISTAR | Cargo_Automatico >>
        //===============================================================================================
        public List<Cargo_Automatico> Listar(Acceso entrada, ref int Bit_Actual, ref int Bit_Futura)
        {
            // The list starts empty, so a reply whose first table has no rows yields an empty list
            // rather than null.
            List<Cargo_Automatico> lst = new List<Cargo_Automatico>();
            RequestWebApi REQ = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest EN = new EntradaRequest();
            Cargo_AutomaticoRequest Parametros = new Cargo_AutomaticoRequest();

            try
            {
                // AppSettings returns null for a missing key, so a missing Direccion_wa setting
                // fails here on ToString and surfaces through the catch below as a plain
                // Exception.
                var oApi = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //===================================================================
                // PARAMETROS DEL SP A EJECUTAR > {pOPERACION}
                EN.Id_Ambiente = 1;
                // Credentials and session id are copied from the caller's Acceso on every request;
                // nothing is cached between calls.
                EN.Usuario = entrada.Usuario;
                EN.Clave = entrada.Clave;
                EN.Aplicacion = 1;
                EN.Equipo = "WEB";
                EN.Sesion = entrada.Id_Num_cnxSesion;
                // Pantalla names the calling method, so each operation identifies itself to the
                // API.
                EN.Pantalla = "Cargo_AutomaticoDB.Listar";

                Parametros.oEntrada = EN;
                Parametros.Id_Usuario = entrada.Id_Usuario;
                // Operation "L" returns every record, so the filter fields below carry zeros and
                // the current time only because the request always has them.
                Parametros.Cve_Operacion = "L";

                Parametros.Id_TipoCargo = 0;
                Parametros.Id_FEV_Cargo = DateTime.Now;
                Parametros.FSV_Cargo = DateTime.Now;
                Parametros.Id_Calendario = 0;
                Parametros.Imp_Cargo = 0;
                Parametros.Id_CargoAuto = 0;

                //==========================================================================
                reply = REQ.Send(oApi + "api/Cargo_Automatico/Cargo_Automatico_pUP", Parametros, "POST");
                // A result of 0 marks a failed call; the API's message becomes the exception text.
                if (reply.result == 0)
                    { throw new Exception(reply.message); }

                string sRpt = reply.data.ToString();
                // This is a substring test, so any payload with "ERROR" anywhere in its text is
                // treated as a failure, not only one that starts with it.
                if (sRpt.Contains("ERROR"))
                    { throw new Exception(sRpt); }
                //==========================================================================
                var oJsonDs = JsonConvert.DeserializeObject<DataSet>(sRpt);

                // Only the first table is read; rows map one-to-one onto list items in the order
                // the API returns them.
                foreach (DataRow dr in oJsonDs.Tables[0].Rows)
                {
                    //== Actualiza datos de sesion

                    Bit_Actual = Convert.ToInt32(dr["Bit_Actual"]);
                    // Both ref values are overwritten on every row, so the last row's values win;
                    // with no rows the caller's values are left unchanged.
                    Bit_Futura = Convert.ToInt32(dr["Bit_Futura"]);

                    //== Cargar datos del listado
                    lst.Add(new Cargo_Automatico
                    {
                        Id_CargoAuto = Convert.ToInt32(dr["Id_CargoAuto"]),
                        Id_FEV_Cargo = Convert.ToDateTime(dr["Id_FEV_Cargo"]),
                        Id_FEV_CargoMod = Convert.ToDateTime(dr["Id_FEV_Cargo"]),
                        FSV_Cargo = Convert.ToDateTime(dr["FSV_Cargo"]),
                        FSV_CargoMod = Convert.ToDateTime(dr["FSV_Cargo"]),
                        Id_TipoCargo = Convert.ToInt32(dr["Id_TipoCargo"]),
                        Id_Calendario = Convert.ToInt32(dr["Id_Calendario"]),
                        Imp_Cargo = Convert.ToDecimal(dr["Imp_Cargo"]),
                        cbTipoCargoadd = dr["Desc_TipoCargo"].ToString(),
                        cbTipoCargomod = dr["Desc_TipoCargo"].ToString(),
                        cbCalendarioadd = dr["Nom_Calendario"].ToString(),
                        cbCalendariomod = dr["Nom_Calendario"].ToString(),
                        Bit_Editable = Convert.ToInt32(dr["Bit_Editable"])
                    });
                }
                // The add and edit copies (Id_FEV_CargoMod, FSV_CargoMod, cb*add, cb*mod) are
                // filled from the same columns, so both form sides start with identical values.
                return lst;
            }
            catch (Exception ex)
            {
                // Only the message is kept: the original exception type and stack trace are lost,
                // and the caller always receives a plain Exception.
                throw new Exception(ex.Message);
            }
        }

        //==============================================================================================
        // << DATO | Cargo_Automatico >>
        //===============================================================================================
        public List<Cargo_Automatico> Dato_Cargo_Automatico(Acceso entrada, int pId, ref int Bit_Actual, ref int Bit_Futura)
        {
            // Same flow as Listar, but asks for a single record by id; the result is still a list,
            // empty when the id matches nothing.
            List<Cargo_Automatico> lst = new List<Cargo_Automatico>();
            RequestWebApi REQ = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest EN = new EntradaRequest();
            Cargo_AutomaticoRequest Parametros = new Cargo_AutomaticoRequest();
            try
            {
                var oApi = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //===================================================================
                // PARAMETROS DEL SP A EJECUTAR > {pOPERACION}
                EN.Id_Ambiente = 1;
                EN.Usuario = entrada.Usuario;
                EN.Clave = entrada.Clave;
                EN.Aplicacion = 1;
                EN.Equipo = "WEB";
                EN.Sesion = entrada.Id_Num_cnxSesion;
                EN.Pantalla = "Cargo_AutomaticoDB.Dato_Cargo_Automatico";

                Parametros.oEntrada = EN;
                Parametros.Id_Usuario = entrada.Id_Usuario;
                // Operation "LP" selects by Id_CargoAuto, the only filter field given a real value
                // here.
                Parametros.Cve_Operacion = "LP";

                Parametros.Id_TipoCargo = 0;
                Parametros.Id_FEV_Cargo = DateTime.Now;
                Parametros.FSV_Cargo = DateTime.Now;
                Parametros.Id_Calendario = 0;
                Parametros.Imp_Cargo = 0;
                // pId is passed unchecked; a zero or unknown id simply comes back as an empty
                // result set.
                Parametros.Id_CargoAuto = pId;

                //==========================================================================
                reply = REQ.Send(oApi + "api/Cargo_Automatico/Cargo_Automatico_pUP", Parametros, "POST");
                if (reply.result == 0)
                { throw new Exception(reply.message); }

                string sRpt = reply.data.ToString();
                if (sRpt.Contains("ERROR"))
                { throw new Exception(sRpt); }
                //==========================================================================
                var oJsonDs = JsonConvert.DeserializeObject<DataSet>(sRpt);

                foreach (DataRow dr in oJsonDs.Tables[0].Rows)
                {
                    //== Actualiza datos de sesion

                    Bit_Actual = Convert.ToInt32(dr["Bit_Actual"]);
                    // As in Listar, the session values follow the last row returned, or stay as
                    // passed in when no row comes back.
                    Bit_Futura = Convert.ToInt32(dr["Bit_Futura"]);

                    //== Cargar datos del listado
                    lst.Add(new Cargo_Automatico
                    {
                        Id_CargoAuto = Convert.ToInt32(dr["Id_CargoAuto"]),
                        Id_CargoAuto_mod = Convert.ToInt32(dr["Id_CargoAuto"]),
                        Id_FEV_Cargo = Convert.ToDateTime(dr["Id_FEV_Cargo"]),
                        Id_FEV_CargoMod = Convert.ToDateTime(dr["Id_FEV_Cargo"]),
                        FSV_Cargo = Convert.ToDateTime(dr["FSV_Cargo"]),
                        FSV_CargoMod = Convert.ToDateTime(dr["FSV_Cargo"]),
                        Id_TipoCargo = Convert.ToInt32(dr["Id_TipoCargo"]),
                        Id_Calendario = Convert.ToInt32(dr["Id_Calendario"]),
                        Imp_Cargo = Convert.ToDecimal(dr["Imp_Cargo"]),
                        cbTipoCargoadd = dr["Desc_TipoCargo"].ToString(),
                        cbTipoCargomod = dr["Desc_TipoCargo"].ToString(),
                        cbCalendarioadd = dr["Nom_Calendario"].ToString(),
                        cbCalendariomod = dr["Nom_Calendario"].ToString(),
                        Bit_Editable = Convert.ToInt32(dr["Bit_Editable"])
                    });
                }
                // Id_CargoAuto_mod is filled here and not in Listar; Actualizar sends that field
                // as the record id, so an edit needs a record loaded by this method.
                return lst;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        //==============================================================================================
        // << GetIdTipoCargoAut >>
        //===============================================================================================
        private int GetIdTipoCargoAut(Acceso entrada, string Desc_TipoCargo)
        {
            // Downloads the whole charge-type list on every call and searches it locally; nothing
            // is cached.
            ComboDB comboDB = new ComboDB();
            List<Combo> lista = comboDB.Listar_Tipo_Cargo(entrada);
            // The match is an exact, case-sensitive comparison of the description; with duplicate
            // descriptions the first one in list order wins.
            Combo dato = lista.Find(x => x.DescCombo == Desc_TipoCargo);
            // An unknown or null description gives 0, which is sent to the API as the id.
            if (dato != null)
            { return Convert.ToInt32(dato.IdCombo); }
            else
            { return 0; }
        }
        //==============================================================================================
        // << GetIdCalendario >>
        //===============================================================================================
        private int GetIdCalendario(Acceso entrada, string Desc_Calendario)
        {
            // Same lookup as GetIdTipoCargoAut, against the calendar list instead.
            ComboDB comboDB = new ComboDB();
            List<Combo> lista = comboDB.Listar_Calendario(entrada);
            Combo dato = lista.Find(x => x.DescCombo == Desc_Calendario);
            // An unknown or null calendar name also gives 0 rather than an error.
            if (dato != null)
            { return Convert.ToInt32(dato.IdCombo); }
            else
            { return 0; }
        }
        //==============================================================================================
        // << REGISTRAR | Cargo_Automatico >>
        //===============================================================================================
        public bool Registrar(Acceso entrada, Cargo_Automatico cargo_automatico)
        {
            // Returns true on success and throws on any failure, so it never returns false.
            RequestWebApi REQ = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest EN = new EntradaRequest();
            Cargo_AutomaticoRequest Parametros = new Cargo_AutomaticoRequest();
            try
            {
                // The form sends descriptions, not ids, so the two lookups here add two list
                // requests before the insert is posted.
                int iIdTipoCargo  = GetIdTipoCargoAut(entrada, cargo_automatico.cbTipoCargoadd);
                int iIdCalendario = GetIdCalendario(entrada, cargo_automatico.cbCalendarioadd);
                //============================================================
                var oApi = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //===================================================================
                // PARAMETROS DEL SP A EJECUTAR > {pOPERACION}
                EN.Id_Ambiente = 1;
                EN.Usuario = entrada.Usuario;
                EN.Clave = entrada.Clave;
                EN.Aplicacion = 1;
                EN.Equipo = "WEB";
                EN.Sesion = entrada.Id_Num_cnxSesion;
                // The header is built only after both lookups succeed; a failed lookup throws
                // before any insert is sent.
                EN.Pantalla = "Cargo_AutomaticoDB.Registrar";

                Parametros.oEntrada = EN;
                Parametros.Id_Usuario = entrada.Id_Usuario;
                // Operation "I" inserts; the id is 0 because the new record has none yet.
                Parametros.Cve_Operacion = "I";

                Parametros.Id_TipoCargo = iIdTipoCargo;
                // The start date is one day after the call with the same time of day; for example,
                // a call at 15:30 gives 15:30 the next day.
                Parametros.Id_FEV_Cargo = DateTime.Now.AddDays(1);
                // The end date is a fixed far-future date, so a new charge has no practical expiry
                // unless it is changed later.
                Parametros.FSV_Cargo = new DateTime(2100, 1, 1);
                // A calendar name that matched nothing arrives here as 0.
                Parametros.Id_Calendario =iIdCalendario;
                Parametros.Imp_Cargo = cargo_automatico.Imp_Cargo;
                // The amount is passed through as entered; no range check is made here.
                Parametros.Id_CargoAuto = 0;

                //==========================================================================
                reply = REQ.Send(oApi + "api/Cargo_Automatico/Cargo_Automatico_pUP", Parametros, "POST");
                if (reply.result == 0)
                { throw new Exception(reply.message); }

                string sRpt = reply.data.ToString();
                if (sRpt.Contains("ERROR"))
                { throw new Exception(sRpt); }
                //==========================================================================
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        //==============================================================================================
        // << ACTUALIZAR | Cargo_Automatico >>
        //===============================================================================================
        public bool Actualizar(Acceso entrada, Cargo_Automatico cargo_automatico)
        {
            // Like Registrar it returns true or throws, never false.
            RequestWebApi REQ = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest EN = new EntradaRequest();
            Cargo_AutomaticoRequest Parametros = new Cargo_AutomaticoRequest();
            try
            {
                // Reads the *mod fields, the edit side of the form, unlike Registrar, which reads
                // the *add fields.
                int iIdTipoCargo = GetIdTipoCargoAut(entrada, cargo_automatico.cbTipoCargomod);
                int iIdCalendario = GetIdCalendario(entrada, cargo_automatico.cbCalendariomod);
                //============================================================
                var oApi = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //===================================================================
                // PARAMETROS DEL SP A EJECUTAR > {pOPERACION}
                EN.Id_Ambiente = 1;
                EN.Usuario = entrada.Usuario;
                EN.Clave = entrada.Clave;
                EN.Aplicacion = 1;
                EN.Equipo = "WEB";
                EN.Sesion = entrada.Id_Num_cnxSesion;
                EN.Pantalla = "Cargo_AutomaticoDB.Actualizar";

                Parametros.oEntrada = EN;
                Parametros.Id_Usuario = entrada.Id_Usuario;
                // Operation "U" updates the record named by Id_CargoAuto below.
                Parametros.Cve_Operacion = "U";

                Parametros.Id_TipoCargo = iIdTipoCargo;
                // Both dates are sent as the current time, not taken from the record being edited.
                Parametros.Id_FEV_Cargo = DateTime.Now;
                Parametros.FSV_Cargo = DateTime.Now;
                Parametros.Id_Calendario = iIdCalendario;
                Parametros.Imp_Cargo = cargo_automatico.Imp_Cargo;
                // The id comes from Id_CargoAuto_mod, which only Dato_Cargo_Automatico fills; if
                // it was never loaded it carries the model's default.
                Parametros.Id_CargoAuto = cargo_automatico.Id_CargoAuto_mod;

                //==========================================================================
                reply = REQ.Send(oApi + "api/Cargo_Automatico/Cargo_Automatico_pUP", Parametros, "POST");
                if (reply.result == 0)
                { throw new Exception(reply.message); }

                string sRpt = reply.data.ToString();
                // The same substring "ERROR" check as the other operations, applied to the update
                // reply.
                if (sRpt.Contains("ERROR"))
                { throw new Exception(sRpt); }
                //==========================================================================
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        //==============================================================================================
        // << ELIMINAR | Cargo_Automatico >>
        //===============================================================================================
        public bool Eliminar(Acceso entrada, int pId)
        {
            // Deletes by id alone; no lookups are needed, so only one request is made.
            RequestWebApi REQ = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest EN = new EntradaRequest();
            Cargo_AutomaticoRequest Parametros = new Cargo_AutomaticoRequest();

            try
            {
                var oApi = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //===================================================================
                // PARAMETROS DEL SP A EJECUTAR > {pOPERACION}
                EN.Id_Ambiente = 1;
                EN.Usuario = entrada.Usuario;
                EN.Clave = entrada.Clave;
                EN.Aplicacion = 1;
                EN.Equipo = "WEB";
                EN.Sesion = entrada.Id_Num_cnxSesion;
                EN.Pantalla = "Cargo_AutomaticoDB.Eliminar";

                Parametros.oEntrada = EN;
                Parametros.Id_Usuario = entrada.Id_Usuario;
                // Operation "D" uses only Id_CargoAuto; every other field is a placeholder.
                Parametros.Cve_Operacion = "D";

                Parametros.Id_TipoCargo = 0;
                Parametros.Id_FEV_Cargo = DateTime.Now;
                Parametros.FSV_Cargo = DateTime.Now;
                Parametros.Id_Calendario = 0;
                Parametros.Imp_Cargo = 0;
                // pId is not checked here; whether an unknown id counts as an error is decided by
                // the API's reply.
                Parametros.Id_CargoAuto = pId;

                //==========================================================================
                reply = REQ.Send(oApi + "api/Cargo_Automatico/Cargo_Automatico_pUP", Parametros, "POST");
                if (reply.result == 0)
                { throw new Exception(reply.message); }

                string sRpt = reply.data.ToString();
                // Success is judged by the absence of "ERROR" in the reply text; nothing in the
                // data is checked beyond that.
                if (sRpt.Contains("ERROR"))
                { throw new Exception(sRpt); }
                //==========================================================================
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }




    }
}
