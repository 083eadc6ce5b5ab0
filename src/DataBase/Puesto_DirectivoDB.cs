/*
 * Wraps Puesto_Directivo operations as POSTs to one endpoint,
 * api/Puesto_Directivo/Puesto_Directivo_pUP, and Cve_Operacion selects what each request asks for.
 * Credentials and session from Acceso go into an EntradaRequest, and a zero result or any "ERROR"
 * text in the reply data counts as failure. The read methods deserialize the data into a DataSet
 * and map the Id_PuestoDirectivo, Desc_PuestoDirectivo and Abrev_PuestoDirectivo columns of table
 * 0. Only Dato_Puesto_Directivo fills the _mod properties, and Actualizar sends exactly those, so
 * an object to update must have them populated, as a record loaded by Dato_Puesto_Directivo does.
 */
using zallaza.Clases;
using zallaza.Models;
using zallaza.Models.Request;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;

namespace zallaza.DataBase
{
    /// <summary>
    /// Has no fields: every method builds its own request objects and reads the Direccion_wa
    /// setting again on each call.
    /// </summary>
    public class Puesto_DirectivoDB
    {
        /// <summary>
        /// Sends operation "L" with id 0 and an empty description and abbreviation, then maps each
        /// table 0 row to a Puesto_Directivo. The _mod properties keep their defaults, so these
        /// objects are not ready for Actualizar.
        /// </summary>
        public List<Puesto_Directivo> Listar(Acceso entrada)
        {
            List<Puesto_Directivo> tabladatos = new List<Puesto_Directivo>();
            RequestWebApi objws = new RequestWebApi();
            zallaza.Clases.Reply ObjRespuesta = new zallaza.Clases.Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            Puesto_DirectivoRequest r = new Puesto_DirectivoRequest();


            try
            {

                // A missing setting throws when ToString runs on null. The value is joined
                // directly with "api/...", so it must end with a slash.
                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                // Id_Ambiente, Aplicacion and Equipo are fixed in every method; only Usuario,
                // Clave, Sesion and Pantalla vary.
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "Puesto_DirectivoDB.Listar";

                r.oEntrada = oEntrada;
                r.Id_Usuario = entrada.Id_Usuario;
                r.Cve_Operacion = "L";
                r.Id_PuestoDirectivo = 0;
                r.Desc_PuestoDirectivo = "";
                r.Abrev_PuestoDirectivo = "";

                // Every method of this class posts to this same endpoint.
                ObjRespuesta = objws.Send(url + "api/Puesto_Directivo/Puesto_Directivo_pUP", r, "POST");

                // A result of 0 counts as failure, and the reply's message becomes the exception
                // text.
                if (ObjRespuesta.result == 0)
                {
                    throw new Exception(ObjRespuesta.message);
                }

                string Contenido = ObjRespuesta.data.ToString();

                // Case-sensitive substring test over the whole payload, so a description or
                // abbreviation containing "ERROR" also aborts the call.
                if (Contenido.Contains("ERROR"))
                {
                    throw new Exception(Contenido);
                }

                // Only table 0 is read; a missing table or column throws and is rethrown below.
                DataSet resultado = JsonConvert.DeserializeObject<DataSet>(Contenido);

                foreach (DataRow rows in resultado.Tables[0].Rows)
                {
                    Puesto_Directivo temporal = new Puesto_Directivo
                    {
                        Id_PuestoDirectivo = Convert.ToInt32(rows["Id_PuestoDirectivo"]),
                        Desc_PuestoDirectivo = rows["Desc_PuestoDirectivo"].ToString(),
                        Abrev_PuestoDirectivo = rows["Abrev_PuestoDirectivo"].ToString(),
                    };

                    tabladatos.Add(temporal);


                }

                // An empty table yields an empty list, not null.
                return tabladatos;

            }
            catch (Exception ex)
            {
                // The rethrown exception keeps only the message, not the original type or stack
                // trace.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends operation "LP" with pId and copies every column into both the base and the _mod
        /// properties. The returned object can therefore go to Actualizar directly or after its
        /// _mod values are edited. The list may be empty or hold several rows.
        /// </summary>
        public List<Puesto_Directivo> Dato_Puesto_Directivo(Acceso entrada, int pId)
        {
            List<Puesto_Directivo> tabladatos = new List<Puesto_Directivo>();
            RequestWebApi objws = new RequestWebApi();
            zallaza.Clases.Reply ObjRespuesta = new zallaza.Clases.Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            Puesto_DirectivoRequest r = new Puesto_DirectivoRequest();


            try
            {

                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();




                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "Puesto_DirectivoDB.Dato_Puesto_Directivo";

                r.oEntrada = oEntrada;
                r.Id_Usuario = entrada.Id_Usuario;
                r.Cve_Operacion = "LP";
                r.Id_PuestoDirectivo = pId;
                r.Desc_PuestoDirectivo = "";
                r.Abrev_PuestoDirectivo = "";

                ObjRespuesta = objws.Send(url + "api/Puesto_Directivo/Puesto_Directivo_pUP", r, "POST");

                if (ObjRespuesta.result == 0)
                {
                    throw new Exception(ObjRespuesta.message);
                }

                string Contenido = ObjRespuesta.data.ToString();

                if (Contenido.Contains("ERROR"))
                {
                    throw new Exception(Contenido);
                }

                DataSet resultado = JsonConvert.DeserializeObject<DataSet>(Contenido);

                foreach (DataRow rows in resultado.Tables[0].Rows)
                {
                    Puesto_Directivo temporal = new Puesto_Directivo
                    {
                        Id_PuestoDirectivo = Convert.ToInt32(rows["Id_PuestoDirectivo"]),
                        Id_PuestoDirectivo_mod = Convert.ToInt32(rows["Id_PuestoDirectivo"]),
                        Desc_PuestoDirectivo = rows["Desc_PuestoDirectivo"].ToString(),
                        Desc_PuestoDirectivo_mod = rows["Desc_PuestoDirectivo"].ToString(),
                        Abrev_PuestoDirectivo = rows["Abrev_PuestoDirectivo"].ToString(),
                        Abrev_PuestoDirectivo_mod = rows["Abrev_PuestoDirectivo"].ToString()


                    };

                    tabladatos.Add(temporal);


                }

                // Returns whatever rows the API sent back; nothing here checks that the row count
                // is exactly one.
                return tabladatos;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends operation "I" built from the base properties, including the caller's
        /// Id_PuestoDirectivo. The _mod properties are ignored. Returns true or throws.
        /// </summary>
        public bool Registrar(Acceso entrada, Puesto_Directivo puesto_directivo)
        {
            RequestWebApi objws = new RequestWebApi();
            Clases.Reply ObjRespuesta = new Clases.Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            Puesto_DirectivoRequest r = new Puesto_DirectivoRequest();

            try
            {
                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "Puesto_DirectivoDB.Registrar";

                r.oEntrada = oEntrada;
                r.Id_Usuario = entrada.Id_Usuario;
                r.Cve_Operacion = "I";
                r.Id_PuestoDirectivo = puesto_directivo.Id_PuestoDirectivo;
                r.Desc_PuestoDirectivo = puesto_directivo.Desc_PuestoDirectivo;
                // No trimming or validation happens here; the API receives the values as given.
                r.Abrev_PuestoDirectivo = puesto_directivo.Abrev_PuestoDirectivo;


                ObjRespuesta = objws.Send(url + "api/Puesto_Directivo/Puesto_Directivo_pUP", r, "POST");

                if (ObjRespuesta.result == 0)
                {
                    throw new Exception(ObjRespuesta.message);
                }

                string Contenido = ObjRespuesta.data.ToString();

                if (Contenido.Contains("ERROR"))
                {
                    throw new Exception(Contenido);
                }

                // The reply data is only checked for "ERROR" and is not parsed.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends operation "U" using only the _mod properties. Edits written to
        /// Desc_PuestoDirectivo or Abrev_PuestoDirectivo instead of the _mod versions never reach
        /// the API. Returns true or throws.
        /// </summary>
        public bool Actualizar(Acceso entrada, Puesto_Directivo puesto_directivo)
        {
            RequestWebApi objws = new RequestWebApi();
            Clases.Reply ObjRespuesta = new Clases.Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            Puesto_DirectivoRequest r = new Puesto_DirectivoRequest();
            try
            {
                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "Puesto_DirectivoDB.Actualizar";

                r.oEntrada = oEntrada;
                r.Id_Usuario = entrada.Id_Usuario;
                r.Cve_Operacion = "U";
                // Id_PuestoDirectivo_mod is the id sent with the update.
                r.Id_PuestoDirectivo = puesto_directivo.Id_PuestoDirectivo_mod;
                r.Desc_PuestoDirectivo = puesto_directivo.Desc_PuestoDirectivo_mod;
                r.Abrev_PuestoDirectivo = puesto_directivo.Abrev_PuestoDirectivo_mod;

                ObjRespuesta = objws.Send(url + "api/Puesto_Directivo/Puesto_Directivo_pUP", r, "POST");

                if (ObjRespuesta.result == 0)
                {
                    throw new Exception(ObjRespuesta.message);
                }

                string Contenido = ObjRespuesta.data.ToString();

                if (Contenido.Contains("ERROR"))
                {
                    throw new Exception(Contenido);
                }

                // Reaching here means both failure checks passed.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends operation "D" with pId and empty text fields; the reply data is only checked for
        /// "ERROR". Returns true or throws.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {
            RequestWebApi objws = new RequestWebApi();
            zallaza.Clases.Reply ObjRespuesta = new zallaza.Clases.Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            Puesto_DirectivoRequest r = new Puesto_DirectivoRequest();

            try
            {

                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "Puesto_DirectivoDB.Eliminar";

                r.oEntrada = oEntrada;
                r.Id_Usuario = entrada.Id_Usuario;
                r.Cve_Operacion = "D";
                r.Id_PuestoDirectivo = pId;
                r.Desc_PuestoDirectivo = "";
                r.Abrev_PuestoDirectivo = "";

                ObjRespuesta = objws.Send(url + "api/Puesto_Directivo/Puesto_Directivo_pUP", r, "POST");

                if (ObjRespuesta.result == 0)
                {
                    throw new Exception(ObjRespuesta.message);
                }

                string Contenido = ObjRespuesta.data.ToString();

                if (Contenido.Contains("ERROR"))
                {
                    throw new Exception(Contenido);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Only the message of the underlying failure reaches the caller.
                throw new Exception(ex.Message);
            }

        }
    }
}
