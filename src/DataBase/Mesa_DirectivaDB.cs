/*
 * Wraps each operation on Mesa_Directiva records as a POST to one web API endpoint,
 * api/Mesa_Directiva/Mesa_Directiva_pUP, and the Cve_Operacion code in the request tells the calls
 * apart. Each method builds an EntradaRequest from the caller's Acceso credentials and session and
 * sends it through RequestWebApi.Send. A zero result, or any "ERROR" text in the returned data,
 * counts as failure. The two read methods deserialize the data into a DataSet: table 0 holds one
 * row per record and table 1 holds file rows, joined by Id_PuestoDirectivo into a pipe-delimited
 * path string. Registrar and Actualizar reverse this, reducing that string to file names and
 * resolving the position description to an id through ComboDB.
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
    /// Has no fields: every method creates its own RequestWebApi and request objects and reads the
    /// base URL from the Direccion_wa app setting on each call.
    /// </summary>
    public class Mesa_DirectivaDB
    {

        /// <summary>
        /// Sends operation "L" with Id_PuestoDirectivo 0 and empty text fields, then maps each row
        /// of the first result table into a Mesa_Directiva with its file paths attached. Any
        /// failure from configuration, the API or parsing reaches the caller as a new Exception.
        /// </summary>
        public List<Mesa_Directiva> Listar(Acceso entrada)
        {
            List<Mesa_Directiva> tabladatos = new List<Mesa_Directiva>();
            RequestWebApi objws = new RequestWebApi();
            zallaza.Clases.Reply ObjRespuesta = new zallaza.Clases.Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            Mesa_DirectivaRequest r = new Mesa_DirectivaRequest();


            try
            {

                // A missing Direccion_wa setting makes the indexer return null, and ToString then
                // throws; the catch below rethrows it. The URL is joined directly with "api/...",
                // so the setting must end with a slash.
                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();




                // Id_Ambiente, Aplicacion and Equipo are fixed in every method of this class; only
                // Usuario, Clave, Sesion and the Pantalla tag vary.
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                // Pantalla carries the class and method name, so each request identifies which
                // method sent it.
                oEntrada.Pantalla = "Mesa_DirectivaDB.Listar";

                r.oEntrada = oEntrada;
                r.Id_Usuario = entrada.Id_Usuario;
                // Every operation sends the same request shape; fields this operation does not use
                // are sent as 0 or empty strings rather than left null.
                r.Cve_Operacion = "L";
                r.Id_PuestoDirectivo = 0;
                r.Id_Colonia = 0;
                r.Nombre_Completo = "";
                r.Telefono_Fijo = "";
                r.Telefono_Celular = "";
                r.eMail = "";
                r.Archivos_IMG = "";



                // Every method in this class posts to this same endpoint; the reply supplies
                // result, message and data.
                ObjRespuesta = objws.Send(url + "api/Mesa_Directiva/Mesa_Directiva_pUP", r, "POST");



                // A result of 0 counts as failure, and the reply's message becomes the exception
                // text.
                if (ObjRespuesta.result == 0)
                {
                    throw new Exception(ObjRespuesta.message);
                }

                string Contenido = ObjRespuesta.data.ToString();

                // This is a case-sensitive substring test over the whole payload, so any
                // occurrence of "ERROR", even inside a stored name or e-mail, aborts the call.
                if (Contenido.Contains("ERROR"))
                {
                    throw new Exception(Contenido);
                }

                // The payload must deserialize as a DataSet with at least two tables. Table 0
                // needs the record columns read below, and table 1 needs Id_PuestoDirectivo and
                // Ruta_Archivo. A missing table or column throws.
                DataSet resultado = JsonConvert.DeserializeObject<DataSet>(Contenido);

                // This prefix is put in front of every Ruta_Archivo value, so the caller receives
                // prefixed paths rather than the stored values.
                string Archivo_Imagen = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow rows in resultado.Tables[0].Rows)
                {
                    int id_puesto_directivo = Convert.ToInt32(rows["Id_PuestoDirectivo"]);


                    string documento_identidad = string.Empty;
                    // Scans all of table 1 for every row of table 0, so the work grows with rows
                    // times files.
                    foreach (DataRow rows2 in resultado.Tables[1].Rows)
                    {
                        if (id_puesto_directivo == Convert.ToInt32(rows2["Id_PuestoDirectivo"]))
                        {
                            // The string starts with a separator. With prefix "img/" and matching
                            // paths "a.jpg" and "b.jpg", it becomes "|img/a.jpg|img/b.jpg". A row
                            // with no files keeps an empty string.
                            documento_identidad = documento_identidad + "|" + Archivo_Imagen + rows2["Ruta_Archivo"].ToString();
                        }
                    }

                    // The add and mod properties get identical values, and Id_PuestoDirectivo_mod
                    // copies the id, so either set of properties reads the same data.
                    Mesa_Directiva temporal = new Mesa_Directiva
                    {
                        Id_PuestoDirectivo = Convert.ToInt32(rows["Id_PuestoDirectivo"]),
                        Id_PuestoDirectivo_mod = Convert.ToInt32(rows["Id_PuestoDirectivo"]),
                        Nombre_Completo = rows["Nombre_Completo"].ToString(),
                        Telefono_Celular = rows["Telefono_Celular"].ToString(),
                        Telefono_Fijo = rows["Telefono_Fijo"].ToString(),
                        eMail = rows["eMail"].ToString(),
                        cbPuesto_Directivoadd = rows["Desc_PuestoDirectivo"].ToString(),
                        cbPuesto_Directivomod = rows["Desc_PuestoDirectivo"].ToString(),
                        Archivos_IMG_add = documento_identidad,
                        Archivos_IMG_mod = documento_identidad,
                    };

                    tabladatos.Add(temporal);


                }

                // An empty first table yields an empty list, not null.
                return tabladatos;

            }
            catch (Exception ex)
            {
                // Only the message text is kept; the original exception type and stack trace are
                // not passed on.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Maps exactly as Listar does but sends operation "LP" with pId as Id_PuestoDirectivo. The
        /// API's reply decides which rows come back, so the list may be empty or hold several
        /// entries.
        /// </summary>
        public List<Mesa_Directiva> Dato_Mesa_Directiva(Acceso entrada, int pId)
        {
            List<Mesa_Directiva> tabladatos = new List<Mesa_Directiva>();
            RequestWebApi objws = new RequestWebApi();
            zallaza.Clases.Reply ObjRespuesta = new zallaza.Clases.Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            Mesa_DirectivaRequest r = new Mesa_DirectivaRequest();



            try
            {

                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();




                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "Mesa_DirectivaDB.Dato_Mesa_Directiva";

                r.oEntrada = oEntrada;
                r.Id_Usuario = entrada.Id_Usuario;
                // Besides the Pantalla tag, the operation code and the id are the only request
                // fields that differ from Listar.
                r.Cve_Operacion = "LP";
                r.Id_PuestoDirectivo = pId;
                r.Id_Colonia = 0;
                r.Nombre_Completo = "";
                r.Telefono_Fijo = "";
                r.Telefono_Celular = "";
                r.eMail = "";
                r.Archivos_IMG = "";


                ObjRespuesta = objws.Send(url + "api/Mesa_Directiva/Mesa_Directiva_pUP", r, "POST");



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
                string Archivo_Imagen = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow rows in resultado.Tables[0].Rows)
                {
                    int id_puesto_directivo = Convert.ToInt32(rows["Id_PuestoDirectivo"]);


                    string documento_identidad = string.Empty;
                    // Builds the same "|"-prefixed string of prefixed paths as Listar, one segment
                    // per matching file row.
                    foreach (DataRow rows2 in resultado.Tables[1].Rows)
                    {
                        if (id_puesto_directivo == Convert.ToInt32(rows2["Id_PuestoDirectivo"]))
                        {
                            documento_identidad = documento_identidad + "|" + Archivo_Imagen + rows2["Ruta_Archivo"].ToString();
                        }
                    }

                    Mesa_Directiva temporal = new Mesa_Directiva
                    {
                        Id_PuestoDirectivo = Convert.ToInt32(rows["Id_PuestoDirectivo"]),
                        Id_PuestoDirectivo_mod = Convert.ToInt32(rows["Id_PuestoDirectivo"]),
                        Nombre_Completo = rows["Nombre_Completo"].ToString(),
                        Telefono_Celular = rows["Telefono_Celular"].ToString(),
                        Telefono_Fijo = rows["Telefono_Fijo"].ToString(),
                        eMail = rows["eMail"].ToString(),
                        cbPuesto_Directivoadd = rows["Desc_PuestoDirectivo"].ToString(),
                        cbPuesto_Directivomod = rows["Desc_PuestoDirectivo"].ToString(),
                        Archivos_IMG_add = documento_identidad,
                        Archivos_IMG_mod = documento_identidad,
                    };

                    tabladatos.Add(temporal);


                }

                // Same error handling as Listar: failures are rethrown with only their message.
                return tabladatos;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Loads the full position list through ComboDB.Listar_Puesto_Directivo and returns the
        /// IdCombo of the first entry whose DescCombo equals the text exactly (case-sensitive, no
        /// trimming). Returns 0 when nothing matches, and each caller decides what 0 means. Every
        /// call repeats the list fetch.
        /// </summary>
        private int GetIdPuesto_Directivo(Acceso entrada, string Desc_PuestoDirectivo)
        {
            ComboDB busca = new ComboDB();
            List<Combo> combo = busca.Listar_Puesto_Directivo(entrada);
            Combo item_seleccionado_combo = combo.Find(x => x.DescCombo == Desc_PuestoDirectivo);

            if (item_seleccionado_combo != null)
            {
                return Convert.ToInt32(item_seleccionado_combo.IdCombo);
            }
            else
                return 0;
        }

        /// <summary>
        /// Sends operation "I" with the record's form fields, after reducing the image list to file
        /// names and resolving the position id. Returns true on success; every failure throws, so
        /// false is never returned.
        /// </summary>
        public bool Registrar(Acceso entrada, Mesa_Directiva mesa_directiva)
        {
            RequestWebApi objws = new RequestWebApi();
            Clases.Reply ObjRespuesta = new Clases.Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            Mesa_DirectivaRequest r = new Mesa_DirectivaRequest();

            try
            {
                string Archivos_IMG_recupera = string.Empty;

                // A null image list becomes empty; Split then yields one empty segment, which the
                // filter below drops.
                if (mesa_directiva.Archivos_IMG_add != null) Archivos_IMG_recupera = mesa_directiva.Archivos_IMG_add;
                string[] archivosIMG_AddSeparados = Archivos_IMG_recupera.Split('|');
                Archivos_IMG_recupera = string.Empty;
                // Keeps only segments containing "Mesa" (case-sensitive) and drops everything up
                // to the last '/'. Example: "|img/Mesa_1.jpg|x.png" splits into "",
                // "img/Mesa_1.jpg" and "x.png". Only the middle one passes and becomes
                // "Mesa_1.jpg", giving "|Mesa_1.jpg" with the same leading separator Listar
                // produces.
                foreach (string i in archivosIMG_AddSeparados)
                {
                    if (i.Contains("Mesa"))
                    {
                        if (i.Contains("/"))
                        {
                            string[] nombres = i.Split('/');
                            string nombre = nombres[nombres.Length - 1];
                            Archivos_IMG_recupera = Archivos_IMG_recupera + "|" + nombre;
                        }
                        else
                        {
                            Archivos_IMG_recupera = Archivos_IMG_recupera + "|" + i;
                        }
                    }

                }

                // Unlike Actualizar, there is no fallback here: a description with no exact match
                // sends 0 as the position id.
                int Id_Puesto_Directivo = GetIdPuesto_Directivo(entrada, mesa_directiva.cbPuesto_Directivoadd);



                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "Mesa_DirectivaDB.Registrar";

                r.oEntrada = oEntrada;
                r.Id_Usuario = entrada.Id_Usuario;
                r.Cve_Operacion = "I";
                r.Id_PuestoDirectivo = Id_Puesto_Directivo;
                r.Id_Colonia = 0;
                r.Nombre_Completo = mesa_directiva.Nombre_Completo;
                r.Telefono_Fijo = mesa_directiva.Telefono_Fijo;
                r.Telefono_Celular = mesa_directiva.Telefono_Celular;
                r.eMail = mesa_directiva.eMail;
                // The rebuilt list, not the raw Archivos_IMG_add value, is sent.
                r.Archivos_IMG = Archivos_IMG_recupera;


                ObjRespuesta = objws.Send(url + "api/Mesa_Directiva/Mesa_Directiva_pUP", r, "POST");



                if (ObjRespuesta.result == 0)
                {
                    throw new Exception(ObjRespuesta.message);
                }

                string Contenido = ObjRespuesta.data.ToString();

                if (Contenido.Contains("ERROR"))
                {
                    throw new Exception(Contenido);
                }

                // Reaching this line means the reply passed both failure checks; the returned data
                // is not parsed.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends operation "U". The position id comes from the mod description. When that lookup
        /// returns 0, it falls back to Id_PuestoDirectivo_mod, so an unknown description keeps the
        /// id already loaded into the object.
        /// </summary>
        public bool Actualizar(Acceso entrada, Mesa_Directiva mesa_directiva)
        {
            RequestWebApi objws = new RequestWebApi();
            Clases.Reply ObjRespuesta = new Clases.Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            Mesa_DirectivaRequest r = new Mesa_DirectivaRequest();
            try
            {
                int Id_Puesto_Directivo = GetIdPuesto_Directivo(entrada, mesa_directiva.cbPuesto_Directivomod);
                // Covers descriptions with no exact match in the combo list, for example text that
                // differs only in case or spacing.
                if (Id_Puesto_Directivo == 0) Id_Puesto_Directivo = mesa_directiva.Id_PuestoDirectivo_mod;

                string Archivos_IMG_recupera = string.Empty;

                if (mesa_directiva.Archivos_IMG_mod != null) Archivos_IMG_recupera = mesa_directiva.Archivos_IMG_mod;
                string[] archivosIMG_ModSeparados = Archivos_IMG_recupera.Split('|');
                Archivos_IMG_recupera = string.Empty;

                // Same filter as in Registrar. Prefixed paths returned by Dato_Mesa_Directiva are
                // reduced to the text after their last '/', and segments without "Mesa" are
                // dropped.
                foreach (string i in archivosIMG_ModSeparados)
                {
                    if (i.Contains("Mesa"))
                    {
                        if (i.Contains("/"))
                        {
                            string[] nombres = i.Split('/');
                            string nombre = nombres[nombres.Length - 1];
                            Archivos_IMG_recupera = Archivos_IMG_recupera + "|" + nombre;
                        }
                        else
                        {
                            Archivos_IMG_recupera = Archivos_IMG_recupera + "|" + i;
                        }

                    }

                }

                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "Mesa_DirectivaDB.Actualizar";

                r.oEntrada = oEntrada;
                r.Id_Usuario = entrada.Id_Usuario;
                r.Cve_Operacion = "U";
                // The resolved id is the only record identifier taken from the input object here.
                r.Id_PuestoDirectivo = Id_Puesto_Directivo;
                r.Id_Colonia = 0;
                r.Nombre_Completo = mesa_directiva.Nombre_Completo;
                r.Telefono_Fijo = mesa_directiva.Telefono_Fijo;
                r.Telefono_Celular = mesa_directiva.Telefono_Celular;
                r.eMail = mesa_directiva.eMail;
                r.Archivos_IMG = Archivos_IMG_recupera;


                ObjRespuesta = objws.Send(url + "api/Mesa_Directiva/Mesa_Directiva_pUP", r, "POST");



                if (ObjRespuesta.result == 0)
                {
                    throw new Exception(ObjRespuesta.message);
                }

                string Contenido = ObjRespuesta.data.ToString();

                if (Contenido.Contains("ERROR"))
                {
                    throw new Exception(Contenido);
                }

                // Returns true or throws; false is never returned.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends operation "D" with pId as Id_PuestoDirectivo and empty text fields. The returned
        /// data is only checked for "ERROR" and is not parsed. Returns true or throws.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {
            RequestWebApi objws = new RequestWebApi();
            zallaza.Clases.Reply ObjRespuesta = new zallaza.Clases.Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            Mesa_DirectivaRequest r = new Mesa_DirectivaRequest();



            try
            {

                string url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();




                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "Mesa_DirectivaDB.Eliminar";

                r.oEntrada = oEntrada;
                r.Id_Usuario = entrada.Id_Usuario;
                r.Cve_Operacion = "D";
                r.Id_PuestoDirectivo = pId;
                r.Id_Colonia = 0;
                r.Nombre_Completo = "";
                r.Telefono_Fijo = "";
                r.Telefono_Celular = "";
                r.eMail = "";
                r.Archivos_IMG = "";



                ObjRespuesta = objws.Send(url + "api/Mesa_Directiva/Mesa_Directiva_pUP", r, "POST");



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
