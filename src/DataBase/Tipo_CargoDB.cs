/*
 * Lists, fetches, creates, updates and deletes Tipo_Cargo records by POSTing a Tipo_CargoRequest
 * to the api/Tipo_Cargo/Tipo_Cargo_pUP route, using the base address in the Direccion_wa setting.
 * Each method fills an EntradaRequest envelope from the caller's Acceso and sets its own operation
 * code and record fields. A call fails with an exception when the Reply's result is 0 or its data
 * text contains ERROR. Each record also carries an automatic flag. Reads turn Bit_Automatico into
 * two booleans and a Si/No label, and writes turn a posted checkbox string into a boolean and then
 * into the integer Bit_Aut.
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
    /// Holds no fields, so every call builds its own request and reply objects and one instance can
    /// be reused freely.
    /// </summary>
    public class Tipo_CargoDB
    {
        /// <summary>
        /// Returns every Tipo_Cargo row the API sends back, each with its flag shown as booleans
        /// and as the Si/No text. The result is an empty list when the first table has no rows, and
        /// any failure ends in an exception.
        /// </summary>
        public List<Tipo_Cargo> Listar(Acceso entrada)
        {
            List<Tipo_Cargo> olist = new List<Tipo_Cargo>();

            RequestWebApi rsenvio = new RequestWebApi();
            Reply outreply = new Reply();
            EntradaRequest Entrada = new EntradaRequest();
            Tipo_CargoRequest Tipo_CargoSolicitud = new Tipo_CargoRequest();

            try
            {
                // The setting is joined directly to the route, so it needs a trailing slash: base/
                // gives base/api/Tipo_Cargo/Tipo_Cargo_pUP. A missing key makes ToString throw,
                // and the catch rewraps that error.
                string direccionIp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                // Id_Ambiente and Aplicacion are fixed at 1 and Equipo at WEB. Usuario, Clave and
                // Sesion come from Acceso, and Pantalla carries the name of the sending method.
                Entrada.Id_Ambiente = 1;
                Entrada.Usuario = entrada.Usuario;
                Entrada.Clave = entrada.Clave;
                Entrada.Aplicacion = 1;
                Entrada.Equipo = "WEB";
                Entrada.Sesion = entrada.Id_Num_cnxSesion;
                Entrada.Pantalla = "Tipo_CargoDB.Listar";

                Tipo_CargoSolicitud.oEntrada = Entrada;

                Tipo_CargoSolicitud.Id_Usuario = entrada.Id_Usuario;
                Tipo_CargoSolicitud.Cve_Operacion = "L";
                Tipo_CargoSolicitud.Id_TipoCargo = 0;
                Tipo_CargoSolicitud.Desc_TipoCargo = "";
                Tipo_CargoSolicitud.Abrev_TipoCargo = "";
                // Bit_Aut is an int on the request. Reads and deletes send 0, while Registrar and
                // Actualizar send 0 or 1 from the model's flag.
                Tipo_CargoSolicitud.Bit_Aut = 0;

                outreply = rsenvio.Send<Tipo_CargoRequest>(direccionIp + "api/Tipo_Cargo/Tipo_Cargo_pUP", Tipo_CargoSolicitud, "POST");
                // A result of 0 counts as failure, and the Reply's message becomes the exception
                // text.
                if (outreply.result == 0)
                {
                    throw new Exception(outreply.message);
                }

                string _body = outreply.data.ToString();
                // Any occurrence of the substring ERROR in the body fails the call, even one
                // inside a returned description.
                if (_body.Contains("ERROR"))
                {
                    throw new Exception(_body);
                }

                // Only Tables[0] of the parsed DataSet is read, and indexing it throws if the
                // DataSet has no tables.
                var _objLista = JsonConvert.DeserializeObject<DataSet>(_body);
                foreach (DataRow dr in _objLista.Tables[0].Rows)
                {
                    // The display text is Si when Bit_Automatico converts to true and No
                    // otherwise. A DBNull in that column makes Convert.ToBoolean throw, and the
                    // catch rewraps the error.
                    string Automatico = string.Empty;
                    if ( (Convert.ToBoolean(dr["Bit_Automatico"])))
                        Automatico = "Si";
                    else
                        Automatico = "No";

                    // Bit_Aut_add and Bit_Aut_mod both receive the stored flag, so either field
                    // starts from the current value.
                    Tipo_Cargo tipo_cargo = new Tipo_Cargo
                    {
                        Id_TipoCargo = Convert.ToInt32(dr["Id_TipoCargo"]),
                        Desc_TipoCargo = dr["Desc_TipoCargo"].ToString(),
                        Abrev_TipoCargo = dr["Abrev_TipoCargo"].ToString(),
                        Bit_Aut_add = Convert.ToBoolean(dr["Bit_Automatico"]),
                        Bit_Aut_mod = Convert.ToBoolean(dr["Bit_Automatico"]),
                        Automatico = Automatico

                    };
                    olist.Add(tipo_cargo);
                }

                return olist;
            }
            catch (Exception e)
            {

                // Every failure is rethrown as a plain Exception that keeps only the original
                // message.
                throw new Exception(e.Message);
            }

        }

        /// <summary>
        /// Fetches the row or rows for one id, pId, in the same shape as Listar, and also fills
        /// Id_TipoCargo_mod. An id with no match gives an empty list.
        /// </summary>
        public List<Tipo_Cargo> Dato_Tipo_Cargo(Acceso entrada, int pId)
        {
            List<Tipo_Cargo> olist = new List<Tipo_Cargo>();

            RequestWebApi rsenvio = new RequestWebApi();
            Reply outreply = new Reply();
            EntradaRequest Entrada = new EntradaRequest();
            Tipo_CargoRequest Tipo_CargoSolicitud = new Tipo_CargoRequest();

            try
            {
                string direccionIp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                Entrada.Id_Ambiente = 1;
                Entrada.Usuario = entrada.Usuario;
                Entrada.Clave = entrada.Clave;
                Entrada.Aplicacion = 1;
                Entrada.Equipo = "WEB";
                Entrada.Sesion = entrada.Id_Num_cnxSesion;
                Entrada.Pantalla = "Tipo_CargoDB.Dato_Tipo_Cargo";

                Tipo_CargoSolicitud.oEntrada = Entrada;

                Tipo_CargoSolicitud.Id_Usuario = entrada.Id_Usuario;
                Tipo_CargoSolicitud.Cve_Operacion = "LP";
                // pId and the operation code are the only request values that differ from Listar.
                Tipo_CargoSolicitud.Id_TipoCargo = pId;
                Tipo_CargoSolicitud.Desc_TipoCargo = "";
                Tipo_CargoSolicitud.Abrev_TipoCargo = "";
                Tipo_CargoSolicitud.Bit_Aut = 0;

                outreply = rsenvio.Send<Tipo_CargoRequest>(direccionIp + "api/Tipo_Cargo/Tipo_Cargo_pUP", Tipo_CargoSolicitud, "POST");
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
                    string Automatico = string.Empty;
                    if ((Convert.ToBoolean(dr["Bit_Automatico"])))
                        Automatico = "Si";
                    else
                        Automatico = "No";

                    // Id_TipoCargo_mod copies the id because Actualizar reads the target id from
                    // that field, not from Id_TipoCargo.
                    Tipo_Cargo tipo_cargo = new Tipo_Cargo
                    {
                        Id_TipoCargo = Convert.ToInt32(dr["Id_TipoCargo"]),
                        Id_TipoCargo_mod = Convert.ToInt32(dr["Id_TipoCargo"]),
                        Desc_TipoCargo = dr["Desc_TipoCargo"].ToString(),
                        Abrev_TipoCargo = dr["Abrev_TipoCargo"].ToString(),
                        Bit_Aut_add = Convert.ToBoolean(dr["Bit_Automatico"]),
                        Bit_Aut_mod = Convert.ToBoolean(dr["Bit_Automatico"]),
                        Automatico = Automatico
                    };
                    olist.Add(tipo_cargo);
                }

                return olist;
            }
            catch (Exception e)
            {

                throw new Exception(e.Message);
            }

        }

        /// <summary>
        /// Turns the posted checkbox into a flag and sends the new description, abbreviation and
        /// flag with Id 0. It returns true on success and throws otherwise.
        /// </summary>
        public bool Registrar(Acceso entrada, Tipo_Cargo tipo_cargo)
        {

            RequestWebApi rsenvio = new RequestWebApi();
            Reply outreply = new Reply();
            EntradaRequest Entrada = new EntradaRequest();
            Tipo_CargoRequest Tipo_CargoSolicitud = new Tipo_CargoRequest();

            try
            {
                // chkBit_Aut_add holds the checkbox text. Null sets the flag to false and "1" sets
                // it to true, while any other string leaves Bit_Aut_add as the model already had
                // it. For example, "1" gives true here and then Bit_Aut 1 below.
                if (tipo_cargo.chkBit_Aut_add == null)
                    tipo_cargo.Bit_Aut_add = false;
                if (tipo_cargo.chkBit_Aut_add =="1")
                    tipo_cargo.Bit_Aut_add = true;

                string direccionIp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                Entrada.Id_Ambiente = 1;
                Entrada.Usuario = entrada.Usuario;
                Entrada.Clave = entrada.Clave;
                Entrada.Aplicacion = 1;
                Entrada.Equipo = "WEB";
                Entrada.Sesion = entrada.Id_Num_cnxSesion;
                Entrada.Pantalla = "Tipo_CargoDB.Registrar";

                Tipo_CargoSolicitud.oEntrada = Entrada;

                Tipo_CargoSolicitud.Id_Usuario = entrada.Id_Usuario;
                Tipo_CargoSolicitud.Cve_Operacion = "I";
                // The id is sent as 0 whatever tipo_cargo.Id_TipoCargo holds.
                Tipo_CargoSolicitud.Id_TipoCargo = 0;
                Tipo_CargoSolicitud.Desc_TipoCargo = tipo_cargo.Desc_TipoCargo;
                Tipo_CargoSolicitud.Abrev_TipoCargo = tipo_cargo.Abrev_TipoCargo;
                // Convert.ToInt32 maps true to 1 and false to 0.
                Tipo_CargoSolicitud.Bit_Aut = Convert.ToInt32(tipo_cargo.Bit_Aut_add);

                outreply = rsenvio.Send<Tipo_CargoRequest>(direccionIp + "api/Tipo_Cargo/Tipo_Cargo_pUP", Tipo_CargoSolicitud, "POST");
                if (outreply.result == 0)
                {
                    throw new Exception(outreply.message);
                }

                string _body = outreply.data.ToString();
                if (_body.Contains("ERROR"))
                {
                    throw new Exception(_body);
                }


                // Nothing from the reply body is returned, and only its ERROR check matters.
                return true;
            }
            catch (Exception e)
            {

                throw new Exception(e.Message);
            }

        }

        /// <summary>
        /// Turns the edit form's checkbox into a flag and sends the new texts and flag for the
        /// record named by Id_TipoCargo_mod.
        /// </summary>
        public bool Actualizar(Acceso entrada, Tipo_Cargo tipo_cargo)
        {
            RequestWebApi rsenvio = new RequestWebApi();
            Reply outreply = new Reply();
            EntradaRequest Entrada = new EntradaRequest();
            Tipo_CargoRequest Tipo_CargoSolicitud = new Tipo_CargoRequest();

            try
            {
                // This works like Registrar but on chkBit_Aut_mod and Bit_Aut_mod. Null clears the
                // flag and "1" sets it, while any other value keeps the value the model carried,
                // such as the one Dato_Tipo_Cargo loaded.
                if (tipo_cargo.chkBit_Aut_mod == null)
                    tipo_cargo.Bit_Aut_mod = false;
                if (tipo_cargo.chkBit_Aut_mod =="1")
                    tipo_cargo.Bit_Aut_mod = true;

                string direccionIp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                Entrada.Id_Ambiente = 1;
                Entrada.Usuario = entrada.Usuario;
                Entrada.Clave = entrada.Clave;
                Entrada.Aplicacion = 1;
                Entrada.Equipo = "WEB";
                Entrada.Sesion = entrada.Id_Num_cnxSesion;
                Entrada.Pantalla = "Tipo_CargoDB.Actualizar";

                Tipo_CargoSolicitud.oEntrada = Entrada;

                Tipo_CargoSolicitud.Id_Usuario =entrada.Id_Usuario;
                Tipo_CargoSolicitud.Cve_Operacion = "U";
                // Id_TipoCargo_mod, not Id_TipoCargo, chooses the record, so the caller must have
                // filled it.
                Tipo_CargoSolicitud.Id_TipoCargo = tipo_cargo.Id_TipoCargo_mod;
                Tipo_CargoSolicitud.Desc_TipoCargo = tipo_cargo.Desc_TipoCargo;
                Tipo_CargoSolicitud.Abrev_TipoCargo = tipo_cargo.Abrev_TipoCargo;
                // A Bit_Aut_mod of true is sent as 1 and false as 0.
                Tipo_CargoSolicitud.Bit_Aut = Convert.ToInt32(tipo_cargo.Bit_Aut_mod);

                outreply = rsenvio.Send<Tipo_CargoRequest>(direccionIp + "api/Tipo_Cargo/Tipo_Cargo_pUP", Tipo_CargoSolicitud, "POST");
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
        /// Sends pId with empty texts and Bit_Aut 0, and returns true once the reply passes both
        /// checks.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {

            RequestWebApi rsenvio = new RequestWebApi();
            Reply outreply = new Reply();
            EntradaRequest Entrada = new EntradaRequest();
            Tipo_CargoRequest Tipo_CargoSolicitud = new Tipo_CargoRequest();

            try
            {
                string direccionIp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                Entrada.Id_Ambiente = 1;
                Entrada.Usuario = entrada.Usuario;
                Entrada.Clave = entrada.Clave;
                Entrada.Aplicacion = 1;
                Entrada.Equipo = "WEB";
                Entrada.Sesion = entrada.Id_Num_cnxSesion;
                Entrada.Pantalla = "Tipo_CargoDB.Eliminar";

                Tipo_CargoSolicitud.oEntrada = Entrada;

                Tipo_CargoSolicitud.Id_Usuario = entrada.Id_Usuario;
                Tipo_CargoSolicitud.Cve_Operacion = "D";
                Tipo_CargoSolicitud.Id_TipoCargo = pId;
                Tipo_CargoSolicitud.Desc_TipoCargo = "";
                Tipo_CargoSolicitud.Abrev_TipoCargo = "";
                // The flag is not taken from any model here and is always sent as 0.
                Tipo_CargoSolicitud.Bit_Aut = 0;

                outreply = rsenvio.Send<Tipo_CargoRequest>(direccionIp + "api/Tipo_Cargo/Tipo_Cargo_pUP", Tipo_CargoSolicitud, "POST");
                if (outreply.result == 0)
                {
                    throw new Exception(outreply.message);
                }

                string _body = outreply.data.ToString();
                if (_body.Contains("ERROR"))
                {
                    throw new Exception(_body);
                }



                // Success returns true, and every failure leaves the method through the exception
                // path instead.
                return true;
            }
            catch (Exception e)
            {

                throw new Exception(e.Message);
            }

        }

    }
}
