/*
 * Wraps one web API endpoint, api/Etiqueta/Etiqueta_pUP, to list, fetch, insert, update and delete
 * label records, with the Cve_Operacion code choosing the action: "L", "LP", "I", "U" or "D". Each
 * method fills an EntradaRequest with the caller's credentials and session from Acceso plus a
 * screen name, wraps it in an EtiquetaRequest, POSTs it, and turns a zero result or an "ERROR"
 * payload into an exception. The two read methods deserialize a two-table DataSet and join image
 * rows to label rows by Id_Etiqueta, building a pipe-separated list of image URLs. The two write
 * methods do the reverse: they cut those URLs back to bare file names and resolve the category
 * description to an id through ComboDB.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using zallaza.Clases;
using zallaza.Models;
using Newtonsoft.Json;

namespace zallaza.DataBase
{
    /// <summary>
    /// Holds no fields, so calls share no state; each method creates its own request objects and
    /// reads Direccion_wa from app settings on every call.
    /// </summary>
    public class EtiquetaDB
    {
        /// <summary>
        /// Lists every label with operation "L"; Id_Etiqueta 0 and empty strings fill the fields
        /// that operation does not use. Returns one Etiqueta per row of the first result table.
        /// </summary>
        public List<Etiqueta> Listar(Acceso entrada)
        {
            List<Etiqueta> data = new List<Etiqueta>();
            RequestWebApi request = new RequestWebApi();
            Reply response = new Reply();

            Models.Request.EntradaRequest entradaWA = new Models.Request.EntradaRequest();
            Models.Request.EtiquetaRequest requestWA = new Models.Request.EtiquetaRequest();

            try
            {
                // If the key is absent the indexer returns null and ToString throws; that surfaces
                // through the catch below as a plain Exception carrying the same message.
                string direccion = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Parámetro entrada
                entradaWA.Id_Ambiente   = 1;
                // User, password and session come from the Acceso of the current login and are
                // sent with every operation.
                entradaWA.Usuario       = entrada.Usuario;
                entradaWA.Clave         = entrada.Clave;
                entradaWA.Aplicacion    = 1;
                entradaWA.Equipo        = "WEB";
                entradaWA.Sesion        = entrada.Id_Num_cnxSesion;
                // Pantalla names the calling method, so the API receives which operation issued
                // the request.
                entradaWA.Pantalla      = "EtiquetaDB.Listar";

                requestWA.oEntrada      = entradaWA;
                requestWA.Id_Usuario    = entrada.Id_Usuario;
                requestWA.Cve_Operacion = "L";
                requestWA.Id_Etiqueta   = 0;
                requestWA.Desc_Etiqueta = "";
                requestWA.Abrev_Etiqueta= "";
                requestWA.Color_Etiqueta= "";
                requestWA.Id_Categoria  = 0;
                requestWA.Archivos_IMG  = "";

                // All five methods post to this same address; only Cve_Operacion and the filled
                // fields differ.
                response = request.Send<Models.Request.EtiquetaRequest>(direccion + "api/Etiqueta/Etiqueta_pUP", requestWA, "POST");
                // A result of 0 marks failure, and the API's message becomes the exception text.
                if (response.result == 0)
                {
                    throw new Exception(response.message);
                }

                // The payload is JSON text for a DataSet; an error can also come back here as text
                // starting with "ERROR", which the read methods check only as a prefix.
                var datos = response.data.ToString();
                if (datos.StartsWith("ERROR"))
                {
                    throw new Exception(datos);
                }

                // Tables[0] must hold label rows with Id_Etiqueta, Desc_Etiqueta, Abrev_Etiqueta,
                // Color_Etiqueta and Desc_Categoria, and Tables[1] image rows with Id_Etiqueta and
                // Ruta_Archivo; a payload with fewer than two tables throws on the index.
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(datos);
                String url_imagen = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    int idEtiqueta = Convert.ToInt32(row["Id_Etiqueta"]);

                    String url = String.Empty;

                    // Scans every image row for each label, so the cost grows with labels times
                    // images.
                    foreach (DataRow img in ds.Tables[1].Rows)
                    {
                        if (idEtiqueta == Convert.ToInt32(img["Id_Etiqueta"]))
                        {
                            // Example with prefix "P/": two image rows "Etiqueta/a.png" and
                            // "Etiqueta/b.png" for label 5 give
                            // "|P/Etiqueta/a.png|P/Etiqueta/b.png". The string always starts with
                            // "|" when an image matches and stays empty when none does.
                            url = url + "|" + url_imagen + img["Ruta_Archivo"].ToString();
                        }
                    }

                    // The same values go into both the add and mod fields so either form shows the
                    // record; the category travels as its description, not its id.
                    Etiqueta registro = new Etiqueta
                    {
                        Id_Etiqueta         = Convert.ToInt32(row["Id_Etiqueta"]),
                        Desc_Etiqueta       = row["Desc_Etiqueta"].ToString(),
                        Abrev_Etiqueta      = row["Abrev_Etiqueta"].ToString(),
                        Color_Etiqueta      = row["Color_Etiqueta"].ToString(),
                        cbCategoriaadd      = row["Desc_Categoria"].ToString(),
                        cbCategoriamod      = row["Desc_Categoria"].ToString(),
                        Archivos_IMG_add    = url,
                        Archivos_IMG_mod    = url
                    };
                    data.Add(registro);
                }

                return data;
            }
            catch (Exception ex)
            {
                // Only the message is kept when rethrowing, so callers see a plain Exception
                // whatever the original type was.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Fetches the label with id pId using operation "LP", parsed the same way as Listar. It
        /// also fills Id_Etiqueta_mod, which Actualizar later sends as the record id. The list is
        /// empty when no row comes back.
        /// </summary>
        public List<Etiqueta> Dato_Etiqueta(Acceso entrada, int pId)
        {
            List<Etiqueta> data = new List<Etiqueta>();
            RequestWebApi request = new RequestWebApi();
            Reply response = new Reply();

            Models.Request.EntradaRequest entradaWA = new Models.Request.EntradaRequest();
            Models.Request.EtiquetaRequest requestWA = new Models.Request.EtiquetaRequest();

            try
            {
                string direccion = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Parámetro entrada
                entradaWA.Id_Ambiente   = 1;
                entradaWA.Usuario       = entrada.Usuario;
                entradaWA.Clave         = entrada.Clave;
                entradaWA.Aplicacion    = 1;
                entradaWA.Equipo        = "WEB";
                entradaWA.Sesion        = entrada.Id_Num_cnxSesion;
                entradaWA.Pantalla      = "EtiquetaDB.Dato_Etiqueta";

                requestWA.oEntrada      = entradaWA;
                requestWA.Id_Usuario    = entrada.Id_Usuario;
                requestWA.Cve_Operacion = "LP";
                requestWA.Id_Etiqueta   = pId;
                requestWA.Desc_Etiqueta   = "";
                requestWA.Abrev_Etiqueta = "";
                requestWA.Color_Etiqueta = "";
                requestWA.Id_Categoria  = 0;
                requestWA.Archivos_IMG = "";

                response = request.Send<Models.Request.EtiquetaRequest>(direccion + "api/Etiqueta/Etiqueta_pUP", requestWA, "POST");
                if (response.result == 0)
                {
                    throw new Exception(response.message);
                }

                var datos = response.data.ToString();
                if (datos.StartsWith("ERROR"))
                {
                    throw new Exception(datos);
                }

                DataSet ds = JsonConvert.DeserializeObject<DataSet>(datos);
                String url_imagen = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    int idEtiqueta = Convert.ToInt32(row["Id_Etiqueta"]);

                    String url = String.Empty;

                    foreach (DataRow img in ds.Tables[1].Rows)
                    {
                        if (idEtiqueta == Convert.ToInt32(img["Id_Etiqueta"]))
                        {
                            url = url + "|" + url_imagen + img["Ruta_Archivo"].ToString();
                        }
                    }

                    Etiqueta registro = new Etiqueta
                    {
                        Id_Etiqueta         = Convert.ToInt32(row["Id_Etiqueta"]),
                        Id_Etiqueta_mod     = Convert.ToInt32(row["Id_Etiqueta"]),
                        Desc_Etiqueta       = row["Desc_Etiqueta"].ToString(),
                        Abrev_Etiqueta      = row["Abrev_Etiqueta"].ToString(),
                        Color_Etiqueta      = row["Color_Etiqueta"].ToString(),
                        cbCategoriaadd      = row["Desc_Categoria"].ToString(),
                        cbCategoriamod      = row["Desc_Categoria"].ToString(),
                        Archivos_IMG_add    = url,
                        Archivos_IMG_mod    = url
                    };
                    data.Add(registro);
                }

                return data;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Loads the whole category list through ComboDB on each call and takes the first entry
        /// whose description equals the given text exactly, which is case-sensitive. Returns 0 when
        /// nothing matches, including a null description.
        /// </summary>
        private int GetIdCategoria(Acceso entrada, String Desc_Categoria)
        {
           ComboDB combo = new ComboDB();
           List<Combo> oCategoria = combo.Listar_Categoria(entrada);

           Combo oCombo = oCategoria.Find(x => x.DescCombo == Desc_Categoria);
           if (oCombo != null)
           {
               return Convert.ToInt32(oCombo.IdCombo);
           }
           else
               return 0;
        }
        /// <summary>
        /// Inserts a new label with operation "I" and Id_Etiqueta 0, taking the description,
        /// abbreviation, colour, category and images from the add fields.
        /// </summary>
        public bool Registrar(Acceso entrada, Etiqueta etiqueta)
        {
            RequestWebApi request = new RequestWebApi();
            Reply response = new Reply();

            Models.Request.EntradaRequest entradaWA = new Models.Request.EntradaRequest();
            Models.Request.EtiquetaRequest requestWA = new Models.Request.EtiquetaRequest();

            try
            {
                string Archivos_IMG = String.Empty;
                // A null image list is treated as empty.
                if (etiqueta.Archivos_IMG_add != null)
                    Archivos_IMG = etiqueta.Archivos_IMG_add;

                // Splitting an empty string yields one empty item, which the "Etiqueta" test below
                // drops, so Archivos_IMG stays empty.
                String[] filelist = Archivos_IMG.Split('|');
                Archivos_IMG = String.Empty;

                foreach (string item in filelist)
                {
                    // Only entries containing "Etiqueta" are kept; any other entry is dropped
                    // without error.
                    if (item.Contains("Etiqueta"))
                    {
                        // Example: "|P/Etiqueta/a.png|x.png" splits into "", "P/Etiqueta/a.png"
                        // and "x.png"; only the second is kept and cut to its last segment, so the
                        // result is "|a.png". An entry such as "Etiqueta_c.png" with no slash is
                        // kept whole.
                        if (item.Contains("/"))
                        {
                            String[] segments = item.Split('/');
                            String file = segments[segments.Length - 1];
                            Archivos_IMG = Archivos_IMG + "|" + file;
                        }
                        else
                        {
                            Archivos_IMG = Archivos_IMG + "|" + item;
                        }
                    }
                }

                // An unmatched category description is sent as id 0.
                int idCategoria = GetIdCategoria(entrada, etiqueta.cbCategoriaadd);

                string direccion = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Parámetro entrada
                entradaWA.Id_Ambiente   = 1;
                entradaWA.Usuario       = entrada.Usuario;
                entradaWA.Clave         = entrada.Clave;
                entradaWA.Aplicacion    = 1;
                entradaWA.Equipo        = "WEB";
                entradaWA.Sesion        = entrada.Id_Num_cnxSesion;
                entradaWA.Pantalla      = "EtiquetaDB.Registrar";

                requestWA.oEntrada      = entradaWA;
                requestWA.Id_Usuario    = entrada.Id_Usuario;
                requestWA.Cve_Operacion = "I";
                requestWA.Id_Etiqueta = 0;
                requestWA.Desc_Etiqueta = etiqueta.Desc_Etiqueta;
                requestWA.Abrev_Etiqueta = etiqueta.Abrev_Etiqueta;
                requestWA.Color_Etiqueta = etiqueta.Color_Etiqueta;
                requestWA.Id_Categoria  = idCategoria;
                requestWA.Archivos_IMG = Archivos_IMG;

                response = request.Send<Models.Request.EtiquetaRequest>(direccion + "api/Etiqueta/Etiqueta_pUP", requestWA, "POST");
                if (response.result == 0)
                {
                    throw new Exception(response.message);
                }

                var datos = response.data.ToString();
                // Uses Contains here, so "ERROR" anywhere in the payload fails the call, unlike
                // the prefix check in the read methods.
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }
                
                // Returns true on success; every failure throws instead, so false is never
                // returned.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Updates a label with operation "U", reading the category and images from the mod fields
        /// and the target id from Id_Etiqueta_mod.
        /// </summary>
        public bool Actualizar(Acceso entrada, Etiqueta etiqueta)
        {
            RequestWebApi request = new RequestWebApi();
            Reply response = new Reply();

            Models.Request.EntradaRequest entradaWA = new Models.Request.EntradaRequest();
            Models.Request.EtiquetaRequest requestWA = new Models.Request.EtiquetaRequest();

            try
            {
                // The category is resolved before the files; the two steps are independent, so
                // their order does not change the request.
                int idCategoria = GetIdCategoria(entrada, etiqueta.cbCategoriamod);

                String Archivos_IMG = String.Empty;
                if (etiqueta.Archivos_IMG_mod != null)
                    Archivos_IMG = etiqueta.Archivos_IMG_mod;

                // Same reduction as in Registrar: kept entries become "|"-prefixed bare file
                // names, and everything else is dropped.
                String[] filelist = Archivos_IMG.Split('|');
                Archivos_IMG = String.Empty;

                foreach (string item in filelist)
                {
                    if (item.Contains("Etiqueta"))
                    {
                        if (item.Contains("/"))
                        {
                            String[] segments = item.Split('/');
                            String file = segments[segments.Length - 1];
                            Archivos_IMG = Archivos_IMG + "|" + file;
                        }
                        else
                        {
                            Archivos_IMG = Archivos_IMG + "|" + item;
                        }
                    }
                }

                string direccion = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Parámetro entrada
                entradaWA.Id_Ambiente = 1;
                entradaWA.Usuario = entrada.Usuario;
                entradaWA.Clave = entrada.Clave;
                entradaWA.Aplicacion = 1;
                entradaWA.Equipo = "WEB";
                entradaWA.Sesion = entrada.Id_Num_cnxSesion;
                entradaWA.Pantalla = "EtiquetaDB.Actualizar";

                requestWA.oEntrada = entradaWA;
                requestWA.Id_Usuario = entrada.Id_Usuario;
                requestWA.Cve_Operacion = "U";
                // Id_Etiqueta_mod is 0 unless it was set, for example by Dato_Etiqueta, so it must
                // carry the id of the record being edited.
                requestWA.Id_Etiqueta = etiqueta.Id_Etiqueta_mod;
                requestWA.Desc_Etiqueta = etiqueta.Desc_Etiqueta;
                requestWA.Abrev_Etiqueta = etiqueta.Abrev_Etiqueta;
                requestWA.Color_Etiqueta = etiqueta.Color_Etiqueta;
                requestWA.Id_Categoria = idCategoria;
                requestWA.Archivos_IMG = Archivos_IMG;

                response = request.Send<Models.Request.EtiquetaRequest>(direccion + "api/Etiqueta/Etiqueta_pUP", requestWA, "POST");
                if (response.result == 0)
                {
                    throw new Exception(response.message);
                }

                var datos = response.data.ToString();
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
        /// <summary>
        /// Deletes the label with id pId using operation "D"; only the id and the login data
        /// matter, and the other fields are sent empty or 0.
        /// </summary>
        public Boolean Eliminar(Acceso entrada, int pId)
        {
            RequestWebApi request = new RequestWebApi();
            Reply response = new Reply();

            Models.Request.EntradaRequest entradaWA = new Models.Request.EntradaRequest();
            Models.Request.EtiquetaRequest requestWA = new Models.Request.EtiquetaRequest();

            try
            {
                string direccion = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Parámetro entrada
                entradaWA.Id_Ambiente   = 1;
                entradaWA.Usuario       = entrada.Usuario;
                entradaWA.Clave         = entrada.Clave;
                entradaWA.Aplicacion    = 1;
                entradaWA.Equipo        = "WEB";
                entradaWA.Sesion        = entrada.Id_Num_cnxSesion;
                entradaWA.Pantalla      = "EtiquetaDB.Eliminar";

                requestWA.oEntrada      = entradaWA;
                requestWA.Id_Usuario    = entrada.Id_Usuario;
                requestWA.Cve_Operacion = "D";
                requestWA.Id_Etiqueta   = pId;
                requestWA.Desc_Etiqueta = "";
                requestWA.Abrev_Etiqueta = "";
                requestWA.Color_Etiqueta = "";
                requestWA.Id_Categoria  = 0;
                requestWA.Archivos_IMG  = "";

                response = request.Send<Models.Request.EtiquetaRequest>(direccion + "api/Etiqueta/Etiqueta_pUP", requestWA, "POST");
                // As in the other methods, a zero result or a payload containing "ERROR" throws;
                // otherwise the method returns true.
                if (response.result == 0)
                {
                    throw new Exception(response.message);
                }

                var datos = response.data.ToString();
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
