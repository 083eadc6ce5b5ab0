/*
 * Sends notice (aviso) operations to a web API, whose base address comes from the "Direccion_wa"
 * app setting, and turns the replies into Aviso objects. Each method builds the same
 * EntradaRequest envelope from the caller's Acceso (user, key, session) plus a screen name, wraps
 * it in an AvisoRequest with an operation code, and posts it. The three read methods send "L" or
 * "LP" and read the reply data as a JSON DataSet: table 0 holds notices and table 1 holds file
 * rows, which are joined to notices by Id_Aviso. The write methods and the seen-marker only check
 * the reply for failure and return true. Any failure is rethrown as a plain Exception that carries
 * only the message.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using zallaza.Clases;
using zallaza.Models.Request;
using zallaza.Models;
using Newtonsoft.Json;

namespace zallaza.DataBase
{
    /// <summary>
    /// Has no fields; each method creates its own RequestWebApi, Reply and request objects on every
    /// call, so nothing carries over between calls.
    /// </summary>
    public class AvisoDB
    {
        /// <summary>
        /// Lists the user's notices with operation "L" and Id_Aviso 0. Request fields this
        /// operation does not use are filled with empty strings, zero and the current time, so
        /// every field carries a value. Titles are cut to 30 characters and dates are shown as
        /// "dd-MMMM-yyyy".
        /// </summary>
        public List<Aviso> Listar(Acceso entrada)
        {
            List<Aviso> Lista_Avisos = new List<Aviso>();

            RequestWebApi webApi = new RequestWebApi();
            Reply webReply = new Reply();

            EntradaRequest dataEntrada = new EntradaRequest();
            AvisoRequest AvisoReq = new AvisoRequest();
            try
            {
                // AppSettings returns null for a missing key, so ToString would throw here and the
                // catch would rethrow it. The value is joined directly to "api/Aviso/...", so it
                // must end with a slash.
                string uriService = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                // Id_Ambiente, Aplicacion and Equipo are fixed values in every method; only
                // Pantalla changes, naming the calling method.
                dataEntrada.Id_Ambiente = 1;
                dataEntrada.Usuario = entrada.Usuario;
                dataEntrada.Clave = entrada.Clave;
                dataEntrada.Aplicacion = 1;
                dataEntrada.Equipo = "WEB";
                dataEntrada.Sesion = entrada.Id_Num_cnxSesion;
                dataEntrada.Pantalla = "AvisoDB.Listar";

                AvisoReq.oEntrada = dataEntrada;
                AvisoReq.Id_Usuario = entrada.Id_Usuario;
                // "L" selects the list operation on the shared Aviso_pUP endpoint; the other
                // methods reach that endpoint with "LP", "I", "U" and "D".
                AvisoReq.Cve_Operacion = "L";
                AvisoReq.Id_Aviso = 0;
                AvisoReq.Titulo_Aviso = "";
                AvisoReq.Desc_Aviso = "";
                AvisoReq.PiePagina_Aviso = "";
                // Placeholder dates; the list operation is sent with no real date range.
                AvisoReq.FEV_Aviso = DateTime.Now;
                AvisoReq.FSV_Aviso = DateTime.Now;
                AvisoReq.Id_Colonia = 0;
                AvisoReq.Archivos_IMG = "";



                webReply = webApi.Send(uriService + "api/Aviso/Aviso_pUP", AvisoReq, "POST");

                // A result of 0 is the failure signal; the service's message becomes the exception
                // text.
                if (webReply.result == 0) { throw new Exception(webReply.message); }

                // If the reply carries no data, ToString throws here and the catch rethrows it.
                string data = webReply.data.ToString();

                // Read methods treat the reply as an error only when it starts with "ERROR". The
                // write methods check for "ERROR" anywhere in the text.
                if (data.StartsWith("ERROR"))
                {
                    throw new Exception(data);
                }

                // Tables[0] and Tables[1] are indexed below, so a reply with fewer than two tables
                // throws an exception.
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(data);

                // This prefix is put in front of each stored Ruta_Archivo to build the file
                // references handed to the caller.
                string uriArchivo = System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow dr1 in ds.Tables[0].Rows)
                {
                    int Id_Aviso = Convert.ToInt32(dr1["Id_Aviso"]);
                    string Archivos = string.Empty;
                    // Every notice scans the whole file table, so the work grows as notices times
                    // files. File rows keep the order of table 1.
                    foreach (DataRow dr2 in ds.Tables[1].Rows)
                    {
                        if (Id_Aviso == Convert.ToInt32(dr2["Id_Aviso"]))
                        {
                            // Each match adds a leading "|". With prefix "P/" and files "a.jpg"
                            // and "b.jpg" the result is "|P/a.jpg|P/b.jpg". A notice with no files
                            // gets an empty string.
                            Archivos = Archivos + "|" + uriArchivo + (dr2["Ruta_Archivo"].ToString());
                        }
                    }


                    String A_Titulo = dr1["Titulo_Aviso"].ToString().Trim();
                    // The title is trimmed, then only its first 30 characters are kept. A
                    // 45-character title keeps characters 0 to 29; a title of 30 characters or
                    // fewer is unchanged.
                    if (A_Titulo.Length > 30) A_Titulo = A_Titulo.Substring(0,30);




                    // The add and mod fields get the same values. "MMMM" writes the month name in
                    // the current culture, so the text depends on the server's language settings.
                    Aviso aviso = new Aviso
                    {
                        Id_Aviso = Convert.ToInt32(dr1["Id_Aviso"]),
                        Titulo_Aviso = A_Titulo,
                        Desc_Aviso = dr1["Desc_Aviso"].ToString(),
                        PiePagina_Aviso = dr1["PiePagina_Aviso"].ToString(),
                        FEV_Aviso = Convert.ToDateTime(dr1["FEV_Aviso"]).ToString("dd-MMMM-yyyy"),
                        FSV_Aviso = Convert.ToDateTime(dr1["FSV_Aviso"]).ToString("dd-MMMM-yyyy"),
                        FEV_Avisomod = Convert.ToDateTime(dr1["FEV_Aviso"]).ToString("dd-MMMM-yyyy"),
                        FSV_Avisomod = Convert.ToDateTime(dr1["FSV_Aviso"]).ToString("dd-MMMM-yyyy"),
                        cbColoniaadd = dr1["Nom_Colonia"].ToString(),
                        cbColoniamod = dr1["Nom_Colonia"].ToString(),
                        Archivos_IMG_add = Archivos,
                        Archivos_IMG_mod = Archivos
                    };
                    Lista_Avisos.Add(aviso);
                }

    
                return Lista_Avisos;
            }
            catch (Exception ex)
            {
                // Wrapping keeps only the message. The original exception type, inner exception
                // and stack trace are lost, including for exceptions raised inside this method.
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Fetches one notice by pId with operation "LP" and returns it in a list, which is empty
        /// if table 0 has no rows. Unlike Listar, the title is not truncated, Id_Aviso_mod is set,
        /// and dates use "yyyy-MM-dd".
        /// </summary>
        public List<Aviso> Dato_Aviso(Acceso entrada, int pId )
        {
            List<Aviso> Lista_Avisos = new List<Aviso>();

            RequestWebApi webApi = new RequestWebApi();
            Reply webReply = new Reply();

            EntradaRequest dataEntrada = new EntradaRequest();
            AvisoRequest AvisoReq = new AvisoRequest();
            try
            {
                string uriService = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                dataEntrada.Id_Ambiente = 1;
                dataEntrada.Usuario = entrada.Usuario;
                dataEntrada.Clave = entrada.Clave;
                dataEntrada.Aplicacion = 1;
                dataEntrada.Equipo = "WEB";
                dataEntrada.Sesion = entrada.Id_Num_cnxSesion;
                dataEntrada.Pantalla = "AvisoDB.Dato_Aviso";

                AvisoReq.oEntrada = dataEntrada;
                AvisoReq.Id_Usuario = entrada.Id_Usuario;
                // "LP" with the given pId asks the service for a single notice and its files.
                AvisoReq.Cve_Operacion = "LP";
                AvisoReq.Id_Aviso = pId;
                AvisoReq.Titulo_Aviso = "";
                AvisoReq.Desc_Aviso = "";
                AvisoReq.PiePagina_Aviso = "";
                AvisoReq.FEV_Aviso = DateTime.Now;
                AvisoReq.FSV_Aviso = DateTime.Now;
                AvisoReq.Id_Colonia = 0;
                AvisoReq.Archivos_IMG = "";



                webReply = webApi.Send(uriService + "api/Aviso/Aviso_pUP", AvisoReq, "POST");

                // Same failure handling as Listar: result 0 throws the service message.
                if (webReply.result == 0) { throw new Exception(webReply.message); }

                string data = webReply.data.ToString();

                if (data.StartsWith("ERROR"))
                {
                    throw new Exception(data);
                }

                DataSet ds = JsonConvert.DeserializeObject<DataSet>(data);
                string uriArchivo = System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
               // Builds the file string the same way as Listar, "|prefix+path" for each matching
               // row of table 1.
               foreach (DataRow dr1 in ds.Tables[0].Rows)
                {

                    int Id_Aviso = Convert.ToInt32(dr1["Id_Aviso"]);
                    string Archivos = string.Empty;
                    foreach (DataRow dr2 in ds.Tables[1].Rows)
                    {
                        if (Id_Aviso == Convert.ToInt32(dr2["Id_Aviso"]))
                        {
                            Archivos = Archivos + "|"+ uriArchivo + (dr2["Ruta_Archivo"].ToString());
                        }
                    }

                    // Id_Aviso_mod is filled here, and Actualizar sends it as the id to update.
                    // Dates use "yyyy-MM-dd"; Actualizar later reads FEV_Avisomod and FSV_Avisomod
                    // back with Convert.ToDateTime.
                    Aviso aviso = new Aviso
                    {
                        Id_Aviso = Convert.ToInt32(dr1["Id_Aviso"]),
                        Id_Aviso_mod = Convert.ToInt32(dr1["Id_Aviso"]),
                        Titulo_Aviso = dr1["Titulo_Aviso"].ToString(),
                        Desc_Aviso = dr1["Desc_Aviso"].ToString(),
                        PiePagina_Aviso = dr1["PiePagina_Aviso"].ToString(),
                        FEV_Aviso = Convert.ToDateTime(dr1["FEV_Aviso"]).ToString("yyyy-MM-dd"),
                        FSV_Aviso = Convert.ToDateTime(dr1["FSV_Aviso"]).ToString("yyyy-MM-dd"),
                        FEV_Avisomod = Convert.ToDateTime(dr1["FEV_Aviso"]).ToString("yyyy-MM-dd"),
                        FSV_Avisomod = Convert.ToDateTime(dr1["FSV_Aviso"]).ToString("yyyy-MM-dd"),
                        cbColoniaadd = dr1["Nom_Colonia"].ToString(),
                        cbColoniamod = dr1["Nom_Colonia"].ToString(),
                        Archivos_IMG_add= Archivos,
                        Archivos_IMG_mod= Archivos

                      
                };
                    Lista_Avisos.Add(aviso);
                }


                return Lista_Avisos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Sends the same "LP" request as Dato_Aviso but formats dates as "dd-MMMM-yyyy" like
        /// Listar. Unlike Listar, the title is not truncated.
        /// </summary>
        public List<Aviso> Dato_Aviso_Consulta(Acceso entrada, int pId)
        {
            List<Aviso> Lista_Avisos = new List<Aviso>();

            RequestWebApi webApi = new RequestWebApi();
            Reply webReply = new Reply();

            EntradaRequest dataEntrada = new EntradaRequest();
            AvisoRequest AvisoReq = new AvisoRequest();
            try
            {
                string uriService = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                dataEntrada.Id_Ambiente = 1;
                dataEntrada.Usuario = entrada.Usuario;
                dataEntrada.Clave = entrada.Clave;
                dataEntrada.Aplicacion = 1;
                dataEntrada.Equipo = "WEB";
                dataEntrada.Sesion = entrada.Id_Num_cnxSesion;
                // Reuses the Dato_Aviso screen name, so the service logs both methods as the same
                // screen.
                dataEntrada.Pantalla = "AvisoDB.Dato_Aviso";

                AvisoReq.oEntrada = dataEntrada;
                AvisoReq.Id_Usuario = entrada.Id_Usuario;
                AvisoReq.Cve_Operacion = "LP";
                AvisoReq.Id_Aviso = pId;
                AvisoReq.Titulo_Aviso = "";
                AvisoReq.Desc_Aviso = "";
                AvisoReq.PiePagina_Aviso = "";
                AvisoReq.FEV_Aviso = DateTime.Now;
                AvisoReq.FSV_Aviso = DateTime.Now;
                AvisoReq.Id_Colonia = 0;
                AvisoReq.Archivos_IMG = "";



                webReply = webApi.Send(uriService + "api/Aviso/Aviso_pUP", AvisoReq, "POST");

                if (webReply.result == 0) { throw new Exception(webReply.message); }

                string data = webReply.data.ToString();

                if (data.StartsWith("ERROR"))
                {
                    throw new Exception(data);
                }

                DataSet ds = JsonConvert.DeserializeObject<DataSet>(data);
                string uriArchivo = System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                // Joins notices and files exactly as in Dato_Aviso; only the date format in the
                // objects differs.
                foreach (DataRow dr1 in ds.Tables[0].Rows)
                {

                    int Id_Aviso = Convert.ToInt32(dr1["Id_Aviso"]);
                    string Archivos = string.Empty;
                    foreach (DataRow dr2 in ds.Tables[1].Rows)
                    {
                        if (Id_Aviso == Convert.ToInt32(dr2["Id_Aviso"]))
                        {
                            Archivos = Archivos + "|" + uriArchivo + (dr2["Ruta_Archivo"].ToString());
                        }
                    }


                    // Month names depend on the current culture. Convert.ToDateTime may not read
                    // these strings back on a server with another culture.
                    Aviso aviso = new Aviso
                    {
                        Id_Aviso = Convert.ToInt32(dr1["Id_Aviso"]),
                        Id_Aviso_mod = Convert.ToInt32(dr1["Id_Aviso"]),
                        Titulo_Aviso = dr1["Titulo_Aviso"].ToString(),
                        Desc_Aviso = dr1["Desc_Aviso"].ToString(),
                        PiePagina_Aviso = dr1["PiePagina_Aviso"].ToString(),
                        FEV_Aviso = Convert.ToDateTime(dr1["FEV_Aviso"]).ToString("dd-MMMM-yyyy"),
                        FSV_Aviso = Convert.ToDateTime(dr1["FSV_Aviso"]).ToString("dd-MMMM-yyyy"),
                        FEV_Avisomod = Convert.ToDateTime(dr1["FEV_Aviso"]).ToString("dd-MMMM-yyyy"),
                        FSV_Avisomod = Convert.ToDateTime(dr1["FSV_Aviso"]).ToString("dd-MMMM-yyyy"),
                        cbColoniaadd = dr1["Nom_Colonia"].ToString(),
                        cbColoniamod = dr1["Nom_Colonia"].ToString(),
                        Archivos_IMG_add = Archivos,
                        Archivos_IMG_mod = Archivos


                    };
                    Lista_Avisos.Add(aviso);
                }


                return Lista_Avisos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// registra un nuevo aviso
        /// </summary>
        public Boolean Registrar(Acceso entrada, Aviso aviso)
        {
            RequestWebApi webApi = new RequestWebApi();
            Reply webReply = new Reply();

            EntradaRequest dataEntrada = new EntradaRequest();
            AvisoRequest AvisoReq = new AvisoRequest();
            try
            {
                // Archivos_IMG_add is a "|"-separated list like the one the read methods build.
                // Null is treated as empty, which gives one empty entry and a final value of "".
                string Archivo_Externos = string.Empty;
                if (aviso.Archivos_IMG_add != null) Archivo_Externos = aviso.Archivos_IMG_add;
                string[] Lista_Archivos = Archivo_Externos.Split('|');
                Archivo_Externos = "";
                foreach (string Archivo in Lista_Archivos)
                {
                    // Only entries containing "Aviso" (case-sensitive) are kept. Others, including
                    // the empty entry before the first "|", are dropped.
                    if (Archivo.Contains("Aviso"))
                    {
                        // Entries with a path keep only the part after the last '/'. Example:
                        // "|P/Aviso_1.jpg|x.png|Aviso_2.jpg" becomes "|Aviso_1.jpg|Aviso_2.jpg".
                        if (Archivo.Contains("/"))
                        {
                            string[] Segmentos = Archivo.Split('/');
                            string Archivo_Final = Segmentos[Segmentos.Length - 1];
                            Archivo_Externos = Archivo_Externos + "|" + Archivo_Final;
                        }
                        else
                        {
                            Archivo_Externos = Archivo_Externos + "|" + Archivo;
                        }
                    }

                }
                // A null footer is sent as an empty string.
                if (aviso.PiePagina_Aviso == null) aviso.PiePagina_Aviso = "";
                // The colonia id is always sent as 0 for inserts.
                int Id_Colonia = 0;
                string uriService = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                dataEntrada.Id_Ambiente = 1;
                dataEntrada.Usuario = entrada.Usuario;
                dataEntrada.Clave = entrada.Clave;
                dataEntrada.Aplicacion = 1;
                dataEntrada.Equipo = "WEB";
                dataEntrada.Sesion = entrada.Id_Num_cnxSesion;
                dataEntrada.Pantalla = "AvisoDB.Registrar";

                AvisoReq.oEntrada = dataEntrada;
                AvisoReq.Id_Usuario = entrada.Id_Usuario;
                // "I" inserts; Id_Aviso 0 because the new id is assigned by the service.
                AvisoReq.Cve_Operacion = "I";
                AvisoReq.Id_Aviso = 0;
                AvisoReq.Titulo_Aviso = aviso.Titulo_Aviso;
                AvisoReq.Desc_Aviso = aviso.Desc_Aviso;
                AvisoReq.PiePagina_Aviso = aviso.PiePagina_Aviso;
                // The date strings are parsed with the current culture. Text that cannot be parsed
                // throws FormatException, which is rethrown. A null string gives
                // DateTime.MinValue.
                AvisoReq.FEV_Aviso = Convert.ToDateTime(aviso.FEV_Aviso);
                AvisoReq.FSV_Aviso = Convert.ToDateTime(aviso.FSV_Aviso);
                AvisoReq.Id_Colonia = Id_Colonia;
                AvisoReq.Archivos_IMG = Archivo_Externos;

                webReply = webApi.Send(uriService + "api/Aviso/Aviso_pUP", AvisoReq, "POST");

                if (webReply.result == 0) { throw new Exception(webReply.message); }

                string data = webReply.data.ToString();

                // Any "ERROR" anywhere in the reply text counts as failure for writes, not only at
                // the start.
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }
                // Success always returns true. Every failure is an exception, so the method never
                // returns false.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Updates a notice with operation "U", using the same file-list filtering as Registrar but
        /// reading the mod fields: Archivos_IMG_mod, Id_Aviso_mod, FEV_Avisomod and FSV_Avisomod.
        /// </summary>
        public Boolean Actualizar(Acceso entrada, Aviso aviso)
        {
            RequestWebApi webApi = new RequestWebApi();
            Reply webReply = new Reply();

            EntradaRequest dataEntrada = new EntradaRequest();
            AvisoRequest AvisoReq = new AvisoRequest();

            try
            {
                // The colonia id is sent as 0 on updates as well.
                int Id_Colonia = 0;
                string Archivo_Externos = string.Empty;
                if (aviso.Archivos_IMG_mod != null) Archivo_Externos = aviso.Archivos_IMG_mod;
                string[] Lista_Archivos = Archivo_Externos.Split('|');
                Archivo_Externos = "";
                foreach (string Archivo in Lista_Archivos)
                {
                    // Same filter as Registrar: keep entries containing "Aviso" and strip any
                    // leading path up to the last '/'.
                    if (Archivo.Contains("Aviso"))
                    {
                        if (Archivo.Contains("/"))
                        {
                            string[] Segmentos = Archivo.Split('/');
                            string Archivo_Final = Segmentos[Segmentos.Length - 1];
                            Archivo_Externos = Archivo_Externos + "|" + Archivo_Final;
                        }
                        else
                        {
                            Archivo_Externos = Archivo_Externos + "|" + Archivo;
                        }
                    }

                }
                if (aviso.PiePagina_Aviso == null) aviso.PiePagina_Aviso = "";
                string uriService = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                dataEntrada.Id_Ambiente = 1;
                dataEntrada.Usuario = entrada.Usuario;
                dataEntrada.Clave = entrada.Clave;
                dataEntrada.Aplicacion = 1;
                dataEntrada.Equipo = "WEB";
                dataEntrada.Sesion = entrada.Id_Num_cnxSesion;
                dataEntrada.Pantalla = "AvisoDB.Actualizar";

                AvisoReq.oEntrada = dataEntrada;
                AvisoReq.Id_Usuario = entrada.Id_Usuario;
                AvisoReq.Cve_Operacion = "U";
                // The id comes from Id_Aviso_mod, which Dato_Aviso fills. If it was never set, its
                // default value is sent as the id.
                AvisoReq.Id_Aviso = aviso.Id_Aviso_mod;
                AvisoReq.Titulo_Aviso = aviso.Titulo_Aviso;
                AvisoReq.Desc_Aviso = aviso.Desc_Aviso;
                AvisoReq.PiePagina_Aviso = aviso.PiePagina_Aviso;
                // The mod date strings are parsed with Convert.ToDateTime. The "yyyy-MM-dd" form
                // produced by Dato_Aviso parses under common cultures.
                AvisoReq.FEV_Aviso = Convert.ToDateTime(aviso.FEV_Avisomod);
                AvisoReq.FSV_Aviso = Convert.ToDateTime(aviso.FSV_Avisomod);
                AvisoReq.Id_Colonia = Id_Colonia;
                AvisoReq.Archivos_IMG = Archivo_Externos;

                webReply = webApi.Send(uriService + "api/Aviso/Aviso_pUP", AvisoReq, "POST");

                if (webReply.result == 0) { throw new Exception(webReply.message); }

                string data = webReply.data.ToString();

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
        /// Eliminar aviso
        /// </summary>
        public Boolean Eliminar(Acceso entrada, int pId)
        {
            // Deletes the notice pId with operation "D"; every other request field is a
            // placeholder.
            RequestWebApi webApi = new RequestWebApi();
            Reply webReply = new Reply();

            EntradaRequest dataEntrada = new EntradaRequest();
            AvisoRequest AvisoReq = new AvisoRequest();
            try
            {
                string uriService = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                dataEntrada.Id_Ambiente = 1;
                dataEntrada.Usuario = entrada.Usuario;
                dataEntrada.Clave = entrada.Clave;
                dataEntrada.Aplicacion = 1;
                dataEntrada.Equipo = "WEB";
                dataEntrada.Sesion = entrada.Id_Num_cnxSesion;
                dataEntrada.Pantalla = "AvisoDB.Eliminar";

                AvisoReq.oEntrada = dataEntrada;
                AvisoReq.Id_Usuario = entrada.Id_Usuario;
                // "D" selects deletion on the same Aviso_pUP endpoint used for reads, inserts and
                // updates.
                AvisoReq.Cve_Operacion = "D";
                AvisoReq.Id_Aviso = pId;
                AvisoReq.Titulo_Aviso = "";
                AvisoReq.Desc_Aviso = "";
                AvisoReq.PiePagina_Aviso = "";
                AvisoReq.FEV_Aviso = DateTime.Now;
                AvisoReq.FSV_Aviso = DateTime.Now;
                AvisoReq.Id_Colonia = 0;
                AvisoReq.Archivos_IMG = "";



                webReply = webApi.Send(uriService + "api/Aviso/Aviso_pUP", AvisoReq, "POST");

                if (webReply.result == 0) { throw new Exception(webReply.message); }

                string data = webReply.data.ToString();

                // The reply data is used only to detect "ERROR"; nothing else is read from it.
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
        /// Marks notice Id_Aviso as seen by posting to a separate endpoint with an empty operation
        /// code. It is the only method that sends the caller's own colonia id.
        /// </summary>
        public Boolean MarcaAvisoVisto(Acceso entrada, int Id_Aviso)
        {
            RequestWebApi webApi = new RequestWebApi();
            Reply webReply = new Reply();

            EntradaRequest dataEntrada = new EntradaRequest();
            AvisoRequest AvisoReq = new AvisoRequest();
            try
            {
                string uriService = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                dataEntrada.Id_Ambiente = 1;
                dataEntrada.Usuario = entrada.Usuario;
                dataEntrada.Clave = entrada.Clave;
                dataEntrada.Aplicacion = 1;
                dataEntrada.Equipo = "WEB";
                dataEntrada.Sesion = entrada.Id_Num_cnxSesion;
                dataEntrada.Pantalla = "AvisoDB.MarcaAvisoVisto";

                AvisoReq.oEntrada = dataEntrada;
                AvisoReq.Id_Usuario = entrada.Id_Usuario;
                // An empty code is sent because AvisoVisto_pUP is a separate endpoint, not one of
                // the operations selected on Aviso_pUP.
                AvisoReq.Cve_Operacion = "";
                AvisoReq.Id_Aviso = Id_Aviso;
                AvisoReq.Titulo_Aviso = "";
                AvisoReq.Desc_Aviso = "";
                AvisoReq.PiePagina_Aviso = "";
                AvisoReq.FEV_Aviso = DateTime.Now;
                AvisoReq.FSV_Aviso = DateTime.Now;
                // The colonia comes from the caller's Acceso, unlike the other methods, which send
                // 0.
                AvisoReq.Id_Colonia = entrada.Id_Colonia;
                AvisoReq.Archivos_IMG = "";



                // Posts to AvisoVisto_pUP rather than Aviso_pUP.
                webReply = webApi.Send(uriService + "api/Aviso/AvisoVisto_pUP", AvisoReq, "POST");

                if (webReply.result == 0) { throw new Exception(webReply.message); }

                string data = webReply.data.ToString();

                if (data.Contains("ERROR"))
                {
                    // Any reply containing "ERROR" throws. Otherwise the method returns true
                    // without reading the data.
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
