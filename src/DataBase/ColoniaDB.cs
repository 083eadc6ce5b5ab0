/*
 * Wraps one web API endpoint, api/Colonia/Colonia_pUP, and uses it to list, read, insert, update
 * and delete colonia records, fetch a directory of contacts, and attach photo file names. Every
 * public method fills an EntradaRequest with the caller's Acceso data and a ColoniaRequest whose
 * Cve_Operacion code picks the operation, POSTs it through RequestWebApi, and checks the Reply in
 * two ways before trusting it. Read methods turn the returned JSON into a DataSet and map its rows
 * to Colonia or Directorio models, joining image rows by Id_Colonia and prefixing paths with the
 * Archivo_Imagen setting. Registrar and Actualizar do the reverse: they strip those prefixes back
 * to bare file names, send the record, then call Foto_Archivo with the photo list, so photos are
 * only sent after the record call has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using zallaza.Clases;
using zallaza.Models;
using zallaza.Models.Request;
using Newtonsoft.Json;

namespace zallaza.DataBase
{
    /// <summary>
    /// Holds no fields; each method builds its own RequestWebApi and request objects, so calls
    /// share no state beyond the two AppSettings keys Direccion_wa and Archivo_Imagen.
    /// </summary>
    public class ColoniaDB
    {
        /// <summary>
        /// Sends operation "L" with all filter fields zeroed or empty and builds one Colonia per
        /// row of the first result table, with image lists gathered from the second and third
        /// tables. Any failure, whether an API error, a missing table or a bad cell, reaches the
        /// caller as a plain Exception carrying only the original message.
        /// </summary>
        public List<Colonia> Listar(Acceso entrada)
        {
            List<Colonia> lista = new List<Colonia>();
            RequestWebApi webservice = new RequestWebApi();
            Reply respuesta = new Reply();
            zallaza.Models.Request.EntradaRequest oEntrada = new zallaza.Models.Request.EntradaRequest();
            zallaza.Models.Request.ColoniaRequest oRequest = new zallaza.Models.Request.ColoniaRequest();
            try
            {

                // Read on each call; if the Direccion_wa key is missing the indexer yields null
                // and ToString throws, which the catch below rewraps.
                String webApiUrl = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                // The header values Id_Ambiente 1, Aplicacion 1 and Equipo "WEB" are fixed in
                // every method here; only the user, key, session and Pantalla label come from the
                // caller or vary by method.
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ColoniaDB.Listar";

                oRequest.oEntrada = oEntrada;
                oRequest.Id_Usuario = entrada.Id_Usuario;
                oRequest.Cve_Operacion = "L";
                oRequest.Id_Colonia = 0;
                oRequest.Id_TipoColonia = 0;
                oRequest.Nom_Colonia = "";
                oRequest.Desc_Colonia = "";
                oRequest.Ciudad_Colonia = "";
                oRequest.Estado_Colonia = "";
                oRequest.Imp_Inicial = 0;
                oRequest.CP_Colonia = 0;
                oRequest.Archivos_IMG = "";

                // The same endpoint serves every operation in this class; only Cve_Operacion and
                // the filled fields differ between methods.
                respuesta = webservice.Send<zallaza.Models.Request.ColoniaRequest>(webApiUrl + "api/Colonia/Colonia_pUP", oRequest, "POST");

                // A result of 0 marks failure at the transport or API level, and its message
                // becomes the exception text.
                if (respuesta.result == 0)
                {
                    throw new Exception(respuesta.message);
                }
                // Even with a nonzero result the payload is scanned as text: if the word ERROR
                // appears anywhere in it, including inside a field value, the whole payload is
                // thrown as the message.
                String sResultado = respuesta.data.ToString();

                if (sResultado.Contains("ERROR"))
                {
                    throw new Exception(sResultado);
                }

                DataSet oDataSet = new DataSet();
                // Newtonsoft maps each top-level JSON property to a DataTable; the loops below
                // index Tables[0], [1] and [2] by position, so the response must carry at least
                // three tables or an IndexOutOfRangeException is raised.
                oDataSet = JsonConvert.DeserializeObject<DataSet>(sResultado);

                // Base prefix joined in front of every Ruta_Archivo value, so the page receives
                // usable image paths rather than bare file names.
                String Con_Archivo = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                // For each colonia row the two inner loops rescan the whole attachment and photo
                // tables, so the cost grows with rows in table 0 times rows in tables 1 and 2.
                foreach (DataRow oReg in oDataSet.Tables[0].Rows)
                {
                    int iIdColonia = Convert.ToInt32(oReg["Id_Colonia"]);
                    String Foto = string.Empty;
                    String Archivos_IMG_add = string.Empty;
                    String Foto_IMG_add = string.Empty;
                    bool Portada = true;
                    // Table 1 holds attachment rows; matching ones are collected into a string
                    // where each entry is preceded by '|'.
                    foreach (DataRow oRegAdj in oDataSet.Tables[1].Rows)
                    {
                        if (iIdColonia == Convert.ToInt32(oRegAdj["Id_Colonia"]))
                        {
                            // Example: with prefix P and two matching rows a.jpg and b.jpg the
                            // result is "|Pa.jpg|Pb.jpg"; the leading '|' gives an empty first
                            // piece when Registrar or Actualizar later split it.
                            Archivos_IMG_add = Archivos_IMG_add + "|" + Con_Archivo + oRegAdj["Ruta_Archivo"].ToString();
                        }
                        
                    }

                    // Table 2 holds photo rows, built the same way as attachments, and the first
                    // matching row in table order also becomes the cover image.
                    foreach (DataRow oRegFoto in oDataSet.Tables[2].Rows)
                    {
                        if (iIdColonia == Convert.ToInt32(oRegFoto["Id_Colonia"]))
                        {
                            Foto_IMG_add = Foto_IMG_add + "|" + Con_Archivo + oRegFoto["Ruta_Archivo"].ToString();
                            // Portada starts true and is cleared after the first match, so later
                            // matches only extend the list and never replace the cover.
                            if (Portada)
                            {
                                Foto = Con_Archivo + oRegFoto["Ruta_Archivo"].ToString();
                                Portada = false;
                            }
                        }

                    }

                    // A colonia with no photo rows still gets a cover path: the prefix plus the
                    // fixed file No_Foto_256.png.
                    if (Foto.Length == 0)
                    {
                        String fFoto = "No_Foto_256.png";
                        Foto = Con_Archivo + fFoto;
                    }

                    // Both the _add and _mod copies get the same values so either form in the page
                    // starts filled; Registrar reads the _add fields and Actualizar the _mod
                    // fields. Convert.ToInt32 and Convert.ToDecimal throw on DBNull, so a null Id,
                    // type, amount or postal code fails the whole list.
                    Colonia item = new Colonia()
                    {
                        Id_Colonia = Convert.ToInt32(oReg["Id_Colonia"]),
                        Id_TipoColonia = Convert.ToInt32(oReg["Id_TipoColonia"]),
                        Desc_TipoColonia = oReg["Desc_TipoColonia"].ToString(),
                        Nom_Colonia = oReg["Nom_Colonia"].ToString(),
                        Desc_Colonia = oReg["Desc_Colonia"].ToString(),
                        Ciudad_Colonia = oReg["Ciudad_Colonia"].ToString(),
                        Estado_Colonia = oReg["Estado_Colonia"].ToString(),
                        Imp_Inicial = Convert.ToDecimal(oReg["Imp_Inicial"]),
                        CP_Colonia = Convert.ToInt32(oReg["CP_Colonia"]),
                        Archivos_IMG_add = Archivos_IMG_add,
                        Archivos_IMG_mod = Archivos_IMG_add,
                        Foto = Foto,
                        foto_IMG_add = Foto_IMG_add,
                        foto_IMG_mod = Foto_IMG_add,
                        cbTipoColoniaadd = oReg["Desc_TipoColonia"].ToString(),
                        cbTipoColoniamod = oReg["Desc_TipoColonia"].ToString(),
                        Id_Colonia_mod = Convert.ToInt32(oReg["Id_Colonia"])

                    };

                    lista.Add(item);
                }

                return lista;
            }
            catch (Exception ex)
            {
                // Rethrows as a base Exception with just the message, so callers see neither the
                // original exception type nor its inner exception.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same mapping as Listar, but sends operation "LP" with pId_Colonia so the service can
        /// narrow the result; the rows still come back as a list, which may be empty if the first
        /// table has no rows.
        /// </summary>
        public List<Colonia> Dato_Colonia(Acceso entrada, int pId_Colonia)
        {
            List<Colonia> lista = new List<Colonia>();
            RequestWebApi webservice = new RequestWebApi();
            Reply respuesta = new Reply();
            zallaza.Models.Request.EntradaRequest oEntrada = new zallaza.Models.Request.EntradaRequest();
            zallaza.Models.Request.ColoniaRequest oRequest = new zallaza.Models.Request.ColoniaRequest();
            try
            {

                String webApiUrl = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ColoniaDB.Dato_Colonia";

                oRequest.oEntrada = oEntrada;
                oRequest.Id_Usuario = entrada.Id_Usuario;
                // Only this code and Id_Colonia differ from the request Listar sends.
                oRequest.Cve_Operacion = "LP";
                oRequest.Id_Colonia = pId_Colonia;
                oRequest.Id_TipoColonia = 0;
                oRequest.Nom_Colonia = "";
                oRequest.Desc_Colonia = "";
                oRequest.Ciudad_Colonia = "";
                oRequest.Estado_Colonia = "";
                oRequest.Imp_Inicial = 0;
                oRequest.CP_Colonia = 0;
                oRequest.Archivos_IMG = "";

                respuesta = webservice.Send<zallaza.Models.Request.ColoniaRequest>(webApiUrl + "api/Colonia/Colonia_pUP", oRequest, "POST");

                if (respuesta.result == 0)
                {
                    throw new Exception(respuesta.message);
                }
                String sResultado = respuesta.data.ToString();

                if (sResultado.Contains("ERROR"))
                {
                    throw new Exception(sResultado);
                }

                DataSet oDataSet = new DataSet();
                oDataSet = JsonConvert.DeserializeObject<DataSet>(sResultado);

                String Con_Archivo = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                // The row loop is the same as in Listar: attachments from table 1, photos from
                // table 2, first matching photo as cover, No_Foto_256.png as fallback.
                foreach (DataRow oReg in oDataSet.Tables[0].Rows)
                {
                    int iIdColonia = Convert.ToInt32(oReg["Id_Colonia"]);
                    String Foto = string.Empty;
                    String Archivos_IMG_add = string.Empty;
                    String Foto_IMG_add = string.Empty;
                    bool Portada = true;
                    foreach (DataRow oRegAdj in oDataSet.Tables[1].Rows)
                    {
                        if (iIdColonia == Convert.ToInt32(oRegAdj["Id_Colonia"]))
                        {
                            Archivos_IMG_add = Archivos_IMG_add + "|" + Con_Archivo + oRegAdj["Ruta_Archivo"].ToString();
                        }
                    }

                    foreach (DataRow oRegFoto in oDataSet.Tables[2].Rows)
                    {
                        if (iIdColonia == Convert.ToInt32(oRegFoto["Id_Colonia"]))
                        {
                            Foto_IMG_add = Foto_IMG_add + "|" + Con_Archivo + oRegFoto["Ruta_Archivo"].ToString();
                            if (Portada)
                            {
                                Foto = Con_Archivo + oRegFoto["Ruta_Archivo"].ToString();
                                Portada = false;
                            }
                        }

                    }

                    if (Foto.Length == 0)
                    {
                        String fFoto = "No_Foto_256.png";
                        Foto = Con_Archivo + fFoto;
                    }

                    Colonia item = new Colonia()
                    {
                        Id_Colonia = Convert.ToInt32(oReg["Id_Colonia"]),
                        Id_TipoColonia = Convert.ToInt32(oReg["Id_TipoColonia"]),
                        Desc_TipoColonia = oReg["Desc_TipoColonia"].ToString(),
                        Nom_Colonia = oReg["Nom_Colonia"].ToString(),
                        Desc_Colonia = oReg["Desc_Colonia"].ToString(),
                        Ciudad_Colonia = oReg["Ciudad_Colonia"].ToString(),
                        Estado_Colonia = oReg["Estado_Colonia"].ToString(),
                        Imp_Inicial = Convert.ToDecimal(oReg["Imp_Inicial"]),
                        CP_Colonia = Convert.ToInt32(oReg["CP_Colonia"]),
                        Archivos_IMG_add = Archivos_IMG_add,
                        Archivos_IMG_mod = Archivos_IMG_add,
                        Foto = Foto,
                        foto_IMG_add = Foto_IMG_add,
                        foto_IMG_mod = Foto_IMG_add,
                        cbTipoColoniaadd = oReg["Desc_TipoColonia"].ToString(),
                        cbTipoColoniamod = oReg["Desc_TipoColonia"].ToString(),
                        Id_Colonia_mod = Convert.ToInt32(oReg["Id_Colonia"])

                    };

                    lista.Add(item);
                }

                return lista;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }


        }

        /// <summary>
        /// Turns a type description chosen in a combo box back into its numeric id by loading the
        /// full list through ComboDB.Listar_Tipo_Colonia on each call.
        /// </summary>
        private int GetIdTipoColonia(Acceso entrada, String DescTipoColonia)
        {
            ComboDB objComboTipoCol = new ComboDB();
            List<Combo> lTipoColonia = objComboTipoCol.Listar_Tipo_Colonia(entrada);

            // Find uses exact, case-sensitive string equality and returns the first match, so a
            // description differing only in case or spacing is not found.
            Combo item = lTipoColonia.Find(x => x.DescCombo == DescTipoColonia);

            // An unmatched or null description gives 0, and that 0 is sent as Id_TipoColonia
            // without further checking.
            if (item != null)
            {
                return Convert.ToInt32(item.IdCombo);
            }
            else
                return 0;
        }

        /// <summary>
        /// Inserts a colonia with operation "I", then registers its photos with Foto_Archivo under
        /// the id the service returns; returns true or throws, never false.
        /// </summary>
        public Boolean Registrar(Acceso entrada, Colonia colonia)
        {
            RequestWebApi webservice = new RequestWebApi();
            Reply respuesta = new Reply();
            zallaza.Models.Request.EntradaRequest oEntrada = new zallaza.Models.Request.EntradaRequest();
            zallaza.Models.Request.ColoniaRequest oRequest = new zallaza.Models.Request.ColoniaRequest();
            try
            {
                String Archivos = string.Empty;
                String Fotografias = string.Empty;
                // Null image fields are treated as empty so the Split calls below always have a
                // string to work on.
                if (colonia.Archivos_IMG_add != null)
                    Archivos = colonia.Archivos_IMG_add;

                if (colonia.foto_IMG_add != null)
                    Fotografias = colonia.foto_IMG_add;

                // When no photo list was given, the attachment list is reused as photo input; only
                // its entries containing "Foto" will survive the filter below.
                if (Fotografias.Length == 0)
                    Fotografias = Archivos;

                // The list starts with '|', so the first piece is empty; it has no "Colonia" in it
                // and is dropped by the filter.
                String[] parts = Archivos.Split('|');
                Archivos = string.Empty;
                foreach (String s in parts)
                {
                    // Only pieces containing "Colonia" (case-sensitive) are kept; any other entry
                    // in the list is dropped silently.
                    if (s.Contains("Colonia"))
                    {
                        if (s.Contains("/"))
                        {
                            // Keeps the text after the last '/', undoing the prefix Listar added.
                            // Example: "|P/Colonia_1.jpg|Colonia_2.jpg" becomes
                            // "|Colonia_1.jpg|Colonia_2.jpg", with the second entry kept as is
                            // because it has no slash.
                            String[] nomparts = s.Split('/');
                            String nomArchivo = nomparts[nomparts.Length - 1];
                            Archivos = Archivos + "|" + nomArchivo;
                        }
                        else
                        {
                            Archivos = Archivos + "|" + s;
                        }

                    }

                }

                // Photo names are cleaned the same way, except that entries are kept only when
                // they contain "Foto".
                String[] FotosParts = Fotografias.Split('|');
                Fotografias = string.Empty;
                foreach (String f in FotosParts)
                {
                    if (f.Contains("Foto"))
                    {
                        if (f.Contains("/"))
                        {
                            String[] nomparts = f.Split('/');
                            String nomArchivo = nomparts[nomparts.Length - 1];
                            Fotografias = Fotografias + "|" + nomArchivo;
                        }
                        else
                        {
                            Fotografias = Fotografias + "|" + f;
                        }

                    }

                }

                // Reads the type from the _add combo field, matching the add form; Actualizar uses
                // the _mod field.
                int Id_Tipo_Colonia = GetIdTipoColonia(entrada, colonia.cbTipoColoniaadd);

                String webApiUrl = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ColoniaDB.Registrar";

                oRequest.oEntrada = oEntrada;
                oRequest.Id_Usuario = entrada.Id_Usuario;
                oRequest.Cve_Operacion = "I";
                // Id 0 is sent for an insert; the service supplies the new id in its response.
                oRequest.Id_Colonia = 0;
                oRequest.Id_TipoColonia = Id_Tipo_Colonia;
                oRequest.Nom_Colonia = colonia.Nom_Colonia;
                oRequest.Desc_Colonia = colonia.Desc_Colonia;
                oRequest.Ciudad_Colonia = colonia.Ciudad_Colonia;
                oRequest.Estado_Colonia = colonia.Estado_Colonia;
                // The model holds a decimal, which the request carries as a double.
                oRequest.Imp_Inicial = Convert.ToDouble(colonia.Imp_Inicial);
                oRequest.CP_Colonia = colonia.CP_Colonia;
                // Only the attachment names go with the record itself; the photo names are sent in
                // a second call.
                oRequest.Archivos_IMG = Archivos;

                respuesta = webservice.Send<zallaza.Models.Request.ColoniaRequest>(webApiUrl + "api/Colonia/Colonia_pUP", oRequest, "POST");

                if (respuesta.result == 0)
                {
                    throw new Exception(respuesta.message);
                }
                String sResultado = respuesta.data.ToString();

                if (sResultado.Contains("ERROR"))
                {
                    throw new Exception(sResultado);
                }

                DataSet oDataSet = new DataSet();
                oDataSet = JsonConvert.DeserializeObject<DataSet>(sResultado);

                // The new id is read from the first row of the first result table; an empty table
                // throws here, after the service has already handled the insert.
                int Id_Colonia = Convert.ToInt32(oDataSet.Tables[0].Rows[0]["Id_Colonia"]);

                // Runs only after the insert call passed both error checks; if this call throws,
                // the exception propagates even though the colonia record already exists.
                Foto_Archivo(entrada, Id_Colonia, Fotografias);

                // Foto_Archivo's own return value is not checked; failure there shows up only as
                // an exception.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            

        }

        /// <summary>
        /// Updates a colonia with operation "U" using the _mod fields, then resends its photo list;
        /// the name cleaning matches Registrar, with the response payload only checked for errors
        /// and not parsed.
        /// </summary>
        public Boolean Actualizar(Acceso entrada, Colonia colonia)
        {
            RequestWebApi webservice = new RequestWebApi();
            Reply respuesta = new Reply();
            zallaza.Models.Request.EntradaRequest oEntrada = new zallaza.Models.Request.EntradaRequest();
            zallaza.Models.Request.ColoniaRequest oRequest = new zallaza.Models.Request.ColoniaRequest();
            try
            {
                String Archivos = string.Empty;
                String Fotografias = string.Empty;
                // Null values are treated as empty strings here, as in Registrar.
                if (colonia.Archivos_IMG_mod != null)
                    Archivos = colonia.Archivos_IMG_mod;

                if (colonia.foto_IMG_mod != null)
                    Fotografias = colonia.foto_IMG_mod;

                if (Fotografias.Length == 0)
                    Fotografias = Archivos;

                String[] parts = Archivos.Split('|');
                Archivos = string.Empty;
                foreach (String s in parts)
                {
                    if (s.Contains("Colonia"))
                    {
                        if (s.Contains("/"))
                        {
                            String[] nomparts = s.Split('/');
                            String nomArchivo = nomparts[nomparts.Length - 1];
                            Archivos = Archivos + "|" + nomArchivo;
                        }
                        else
                        {
                            Archivos = Archivos + "|" + s;
                        }
                        
                    }
                    
                }

                String[] FotosParts = Fotografias.Split('|');
                Fotografias = string.Empty;
                foreach (String f in FotosParts)
                {
                    if (f.Contains("Foto"))
                    {
                        if (f.Contains("/"))
                        {
                            String[] nomparts = f.Split('/');
                            String nomArchivo = nomparts[nomparts.Length - 1];
                            Fotografias = Fotografias + "|" + nomArchivo;
                        }
                        else
                        {
                            Fotografias = Fotografias + "|" + f;
                        }

                    }
                    
                }

                // The type comes from the edit form's combo value and maps to 0 if it is not
                // found.
                int Id_Tipo_Colonia = GetIdTipoColonia(entrada, colonia.cbTipoColoniamod);

                String webApiUrl = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ColoniaDB.Actualizar";

                oRequest.oEntrada = oEntrada;
                oRequest.Id_Usuario = entrada.Id_Usuario;
                oRequest.Cve_Operacion = "U";
                // The target record is picked by Id_Colonia_mod, which Listar sets equal to
                // Id_Colonia, not by Id_Colonia itself.
                oRequest.Id_Colonia = colonia.Id_Colonia_mod;
                oRequest.Id_TipoColonia = Id_Tipo_Colonia;
                oRequest.Nom_Colonia = colonia.Nom_Colonia;
                oRequest.Desc_Colonia = colonia.Desc_Colonia;
                oRequest.Ciudad_Colonia = colonia.Ciudad_Colonia;
                oRequest.Estado_Colonia = colonia.Estado_Colonia;
                oRequest.Imp_Inicial = Convert.ToDouble(colonia.Imp_Inicial);
                oRequest.CP_Colonia = colonia.CP_Colonia;
                oRequest.Archivos_IMG = Archivos;

                respuesta = webservice.Send<zallaza.Models.Request.ColoniaRequest>(webApiUrl + "api/Colonia/Colonia_pUP", oRequest, "POST");

                if (respuesta.result == 0)
                {
                    throw new Exception(respuesta.message);
                }
                String sResultado = respuesta.data.ToString();

                if (sResultado.Contains("ERROR"))
                {
                    throw new Exception(sResultado);
                }


                // The photo list is sent even when empty, so an update with no photos still makes
                // the "FF" call with an empty string.
                Foto_Archivo(entrada, colonia.Id_Colonia_mod, Fotografias);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }


        }

        /// <summary>
        /// Sends operation "D" with only the colonia id filled; returns true once both error checks
        /// pass and throws otherwise.
        /// </summary>
        public Boolean Eliminar(Acceso entrada, int pId_Colonia)
        {
            RequestWebApi webservice = new RequestWebApi();
            Reply respuesta = new Reply();
            zallaza.Models.Request.EntradaRequest oEntrada = new zallaza.Models.Request.EntradaRequest();
            zallaza.Models.Request.ColoniaRequest oRequest = new zallaza.Models.Request.ColoniaRequest();
            try
            {

                String webApiUrl = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ColoniaDB.Eliminar";

                oRequest.oEntrada = oEntrada;
                oRequest.Id_Usuario = entrada.Id_Usuario;
                // Nothing from the response is read beyond the error checks.
                oRequest.Cve_Operacion = "D";
                oRequest.Id_Colonia = pId_Colonia;
                oRequest.Id_TipoColonia = 0;
                oRequest.Nom_Colonia = "";
                oRequest.Desc_Colonia = "";
                oRequest.Ciudad_Colonia = "";
                oRequest.Estado_Colonia = "";
                oRequest.Imp_Inicial = 0;
                oRequest.CP_Colonia = 0;
                oRequest.Archivos_IMG = "";

                respuesta = webservice.Send<zallaza.Models.Request.ColoniaRequest>(webApiUrl + "api/Colonia/Colonia_pUP", oRequest, "POST");

                if (respuesta.result == 0)
                {
                    throw new Exception(respuesta.message);
                }
                String sResultado = respuesta.data.ToString();

                if (sResultado.Contains("ERROR"))
                {
                    throw new Exception(sResultado);
                }

                // Reached only when no exception was thrown, so false is never returned.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends operation "DIR" and maps each row of the first table to a Directorio contact
        /// entry; unlike the colonia reads it uses only one table and adds no image prefix.
        /// </summary>
        public List<Directorio> Directorio(Acceso entrada)
        {
            List<Directorio> lista = new List<Directorio>();
            RequestWebApi webservice = new RequestWebApi();
            Reply respuesta = new Reply();
            zallaza.Models.Request.EntradaRequest oEntrada = new zallaza.Models.Request.EntradaRequest();
            zallaza.Models.Request.ColoniaRequest oRequest = new zallaza.Models.Request.ColoniaRequest();
            try
            {

                String webApiUrl = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ColoniaDB.Listar";

                oRequest.oEntrada = oEntrada;
                oRequest.Id_Usuario = entrada.Id_Usuario;
                // All colonia fields are blank, so the request selects by operation code and the
                // caller's user and session only.
                oRequest.Cve_Operacion = "DIR";
                oRequest.Id_Colonia = 0;
                oRequest.Id_TipoColonia = 0;
                oRequest.Nom_Colonia = "";
                oRequest.Desc_Colonia = "";
                oRequest.Ciudad_Colonia = "";
                oRequest.Estado_Colonia = "";
                oRequest.Imp_Inicial = 0;
                oRequest.CP_Colonia = 0;
                oRequest.Archivos_IMG = "";

                respuesta = webservice.Send<zallaza.Models.Request.ColoniaRequest>(webApiUrl + "api/Colonia/Colonia_pUP", oRequest, "POST");

                if (respuesta.result == 0)
                {
                    throw new Exception(respuesta.message);
                }
                String sResultado = respuesta.data.ToString();

                if (sResultado.Contains("ERROR"))
                {
                    throw new Exception(sResultado);
                }

                DataSet oDataSet = new DataSet();
                oDataSet = JsonConvert.DeserializeObject<DataSet>(sResultado);
                
                // The string columns go through ToString, so a null cell becomes an empty string,
                // while a null Id_TipoColonia throws in Convert.ToInt32.
                foreach (DataRow oReg in oDataSet.Tables[0].Rows)
                {
                    
                    Directorio item = new Directorio()
                    {
                        Id_TipoColonia = Convert.ToInt32(oReg["Id_TipoColonia"]),
                        Calle = oReg["Calle"].ToString(),
                        No_Interno = oReg["No_Interno"].ToString(),
                        No_Externo = oReg["No_Externo"].ToString(),
                        No_Piso = oReg["No_Piso"].ToString(),
                        No_Dpto = oReg["No_Dpto"].ToString(),
                        Nombre = oReg["Nombre"].ToString(),
                        eMail = oReg["eMail"].ToString(),
                        Telefono_Fijo = oReg["Telefono_Fijo"].ToString(),
                        Telefono_Celular = oReg["Telefono_Celular"].ToString()

                    };

                    lista.Add(item);
                }

                return lista;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends a '|'-joined list of photo file names for one colonia with operation "FF";
        /// Registrar and Actualizar call it last, and as a public method it can also be called
        /// directly with an already cleaned list.
        /// </summary>
        public Boolean Foto_Archivo(Acceso entrada, int pId_Colonia, String Archivo)
        {
            RequestWebApi webservice = new RequestWebApi();
            Reply respuesta = new Reply();
            zallaza.Models.Request.EntradaRequest oEntrada = new zallaza.Models.Request.EntradaRequest();
            zallaza.Models.Request.ColoniaRequest oRequest = new zallaza.Models.Request.ColoniaRequest();
            try
            {

                String webApiUrl = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ColoniaDB.Listar";

                oRequest.oEntrada = oEntrada;
                oRequest.Id_Usuario = entrada.Id_Usuario;
                // The whole list travels in Archivos_IMG; which names are added or removed on the
                // server is not decided here.
                oRequest.Cve_Operacion = "FF";
                oRequest.Id_Colonia = pId_Colonia;
                oRequest.Id_TipoColonia = 0;
                oRequest.Nom_Colonia = "";
                oRequest.Desc_Colonia = "";
                oRequest.Ciudad_Colonia = "";
                oRequest.Estado_Colonia = "";
                oRequest.Imp_Inicial = 0;
                oRequest.CP_Colonia = 0;
                // Archivo is expected in the cleaned form built by Registrar or Actualizar, for
                // example "|Foto_1.jpg|Foto_2.jpg", without the Archivo_Imagen prefix.
                oRequest.Archivos_IMG = Archivo;

                respuesta = webservice.Send<zallaza.Models.Request.ColoniaRequest>(webApiUrl + "api/Colonia/Colonia_pUP", oRequest, "POST");

                if (respuesta.result == 0)
                {
                    throw new Exception(respuesta.message);
                }
                String sResultado = respuesta.data.ToString();

                if (sResultado.Contains("ERROR"))
                {
                    throw new Exception(sResultado);
                }


                // Like the other write methods, returns true or throws; no response content is
                // read.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
