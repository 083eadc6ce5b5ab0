/*
 * Wraps the endpoint api/Categoria/Categoria_pUP for categories and their images, using the same
 * request header, L/LP/I/U/D codes and error handling as the charge wrapper. The read methods
 * receive two tables, categories and image rows keyed by Id_Categoria. They join each category's
 * images into one pipe-delimited string of URLs, each prefixed with the Archivo_Imagen setting.
 * The write methods take such a string back, keep only the entries containing "Categoria", cut
 * URLs down to their file names and send the result. The read methods test the reply with
 * StartsWith("ERROR"), while the write methods use Contains.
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
    /// Keeps no state between calls; every method builds and sends its own request.
    /// </summary>
    public class CategoriaDB
    {
        //==============================================================================================
        // << LISTAR | Categoria >>
        //===============================================================================================
        public List<Categoria> Listar(Acceso entrada)
        {
            // Starts empty, so no category rows give an empty list.
            List<Categoria> lst = new List<Categoria>();
            RequestWebApi REQ = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest EN = new EntradaRequest();
            CategoriaRequest Parametros = new CategoriaRequest();

            try
            {
                // A missing Direccion_wa key yields null here and fails on ToString; the catch
                // rethrows it as a plain Exception.
                var oApi = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //===================================================================
                // PARAMETROS DEL SP A EJECUTAR > {pOPERACION}
                EN.Id_Ambiente = 1;
                EN.Usuario = entrada.Usuario;
                EN.Clave = entrada.Clave;
                EN.Aplicacion = 1;
                EN.Equipo = "WEB";
                EN.Sesion = entrada.Id_Num_cnxSesion;
                // Pantalla carries the calling method's name in every request.
                EN.Pantalla = "CategoriaDB.Listar";

                Parametros.oEntrada = EN;
                Parametros.Id_Usuario = entrada.Id_Usuario;
                // Operation "L" lists every category; the id and text fields below are empty
                // placeholders.
                Parametros.Cve_Operacion = "L";

                Parametros.Id_Categoria = 0;
                Parametros.Desc_Categoria = "";
                Parametros.Abrev_Categoria = "";
                Parametros.Archivos_IMG = "";

                //==========================================================================
                reply = REQ.Send(oApi + "api/Categoria/Categoria_pUP", Parametros, "POST");
                // A result of 0 means the API reported failure; its message becomes the exception
                // text.
                if (reply.result == 0)
                { throw new Exception(reply.message); }

                string sRpt = reply.data.ToString();
                // Only a reply that begins with "ERROR" is rejected here, a narrower test than the
                // Contains check the write methods use.
                if (sRpt.StartsWith("ERROR"))
                { throw new Exception(sRpt); }
                //==========================================================================
                var oJsonDs = JsonConvert.DeserializeObject<DataSet>(sRpt);
                // The image prefix is read once per call and prepended to every stored file path.
                var sUrl_Archivo = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                // For each category row, every row of the second table is scanned, so the work
                // grows with categories times images.
                foreach (DataRow dr in oJsonDs.Tables[0].Rows)
                {
                    int iIdCategoria = Convert.ToInt32(dr["Id_Categoria"]);
                    string sFotos = string.Empty;
                    //== Recorrer imagenes

                    foreach (DataRow dr2 in oJsonDs.Tables[1].Rows)
                    {
                        // Images are matched to their category by comparing Id_Categoria values in
                        // the two tables.
                        if (iIdCategoria == Convert.ToInt32(dr2["Id_Categoria"]))
                        {
                            // Each image adds "|" plus prefix plus path, so the string starts with
                            // "|"; with prefix P and paths a.png and b.png it becomes
                            // "|Pa.png|Pb.png", and with no images it stays empty.
                            sFotos = sFotos + "|" + sUrl_Archivo + dr2["Ruta_Archivo"].ToString();
                        }
                    }

                    //== Cargar datos del listado
                    lst.Add(new Categoria
                    {
                        Id_Categoria = Convert.ToInt32(dr["Id_Categoria"]),
                        Desc_Categoria = dr["Desc_Categoria"].ToString(),
                        Abrev_Categoria = dr["Abrev_Categoria"].ToString(),
                        Archivos_IMG_add = sFotos,
                        Archivos_IMG_mod = sFotos
                    });
                }
                // Both image fields get the same string, so the add and edit inputs start with the
                // same images.
                return lst;
            }
            catch (Exception ex)
            {
                // Keeps only the message: the exception type and stack trace are dropped.
                throw new Exception(ex.Message);
            }
        }
        //==============================================================================================
        // << DATO | Categoria >>
        //===============================================================================================
        public List<Categoria> Dato_Categoria(Acceso entrada, int pId)
        {
            // Returns a list even for one id; it is empty when no category matches.
            List<Categoria> lst = new List<Categoria>();
            RequestWebApi REQ = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest EN = new EntradaRequest();
            CategoriaRequest Parametros = new CategoriaRequest();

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
                EN.Pantalla = "CategoriaDB.Dato_Categoria";

                Parametros.oEntrada = EN;
                Parametros.Id_Usuario = entrada.Id_Usuario;
                // Operation "LP" filters by Id_Categoria, the only real value in this request.
                Parametros.Cve_Operacion = "LP";

                Parametros.Id_Categoria = pId;
                Parametros.Desc_Categoria = "";
                Parametros.Abrev_Categoria = "";
                Parametros.Archivos_IMG = "";

                //==========================================================================
                reply = REQ.Send(oApi + "api/Categoria/Categoria_pUP", Parametros, "POST");
                if (reply.result == 0)
                { throw new Exception(reply.message); }

                string sRpt = reply.data.ToString();
                // As in Listar, only a reply starting with "ERROR" is treated as an error.
                if (sRpt.StartsWith("ERROR"))
                { throw new Exception(sRpt); }
                //==========================================================================
                var oJsonDs = JsonConvert.DeserializeObject<DataSet>(sRpt);
                var sUrl_Archivo = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow dr in oJsonDs.Tables[0].Rows)
                {
                    int iIdCategoria = Convert.ToInt32(dr["Id_Categoria"]);
                    string sFotos = string.Empty;
                    //== Recorrer imagenes

                    foreach (DataRow dr2 in oJsonDs.Tables[1].Rows)
                    {
                        if (iIdCategoria == Convert.ToInt32(dr2["Id_Categoria"]))
                        {
                            // Builds the same leading-"|" URL list as Listar, limited to the
                            // requested category.
                            sFotos = sFotos + "|" + sUrl_Archivo + dr2["Ruta_Archivo"].ToString();
                        }
                    }

                    //== Cargar datos del listado
                    lst.Add(new Categoria
                    {
                        Id_Categoria = Convert.ToInt32(dr["Id_Categoria"]),
                        Id_Categoria_mod = Convert.ToInt32(dr["Id_Categoria"]),
                        Desc_Categoria = dr["Desc_Categoria"].ToString(),
                        Abrev_Categoria = dr["Abrev_Categoria"].ToString(),
                        Archivos_IMG_add = sFotos,
                        Archivos_IMG_mod = sFotos
                    });
                }
                // Id_Categoria_mod is filled here and not in Listar; Actualizar sends it as the
                // record id.
                return lst;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        //==============================================================================================
        // << REGISTRAR | Categoria >>
        //===============================================================================================
        public bool Registrar(Acceso entrada, Categoria categoria)
        {
            // Returns true or throws; false is never returned.
            RequestWebApi REQ = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest EN = new EntradaRequest();
            CategoriaRequest Parametros = new CategoriaRequest();
            try
            {
                string sIMG_Add = string.Empty;
                // A null image field becomes an empty string, so the Split below always has input.
                if (categoria.Archivos_IMG_add != null)
                { sIMG_Add = categoria.Archivos_IMG_add; }
                // Splitting the leading-"|" string yields an empty first element, which fails the
                // filter below and is dropped.
                var split = sIMG_Add.Split('|');
                sIMG_Add = string.Empty;
                foreach (var item in split)
                {
                    // The filter is case-sensitive: an entry without "Categoria" anywhere in it,
                    // whether a URL or a file name, is left out of the request.
                    if (item.Contains("Categoria"))
                    {
                        if (item.Contains("/"))
                        {
                            // A URL is reduced to its last segment; for example
                            // "img/Categoria/x.png" becomes "x.png".
                            var partes = item.Split('/');
                            var nomArchivo = partes[partes.Length - 1];
                            sIMG_Add = sIMG_Add + "|" + nomArchivo;
                        }
                        else
                        {
                            // An entry with no "/" is kept whole, as in "Categoria_1.png".
                            sIMG_Add = sIMG_Add + "|" + item;
                        }
                    }
                }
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
                EN.Pantalla = "CategoriaDB.Registrar";

                Parametros.oEntrada = EN;
                Parametros.Id_Usuario = entrada.Id_Usuario;
                // Operation "I" inserts; the id is 0 because the new record has none yet.
                Parametros.Cve_Operacion = "I";

                Parametros.Id_Categoria = 0;
                Parametros.Desc_Categoria = categoria.Desc_Categoria;
                Parametros.Abrev_Categoria = categoria.Abrev_Categoria;
                // The cleaned list again begins with "|", or is empty when no entry passed the
                // filter.
                Parametros.Archivos_IMG = sIMG_Add;

                //==========================================================================
                reply = REQ.Send(oApi + "api/Categoria/Categoria_pUP", Parametros, "POST");
                if (reply.result == 0)
                { throw new Exception(reply.message); }

                string sRpt = reply.data.ToString();
                // Write replies are rejected if "ERROR" appears anywhere in them, not only at the
                // start.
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
        // << ACTUALIZAR | Categoria >>
        //===============================================================================================
        public bool Actualizar(Acceso entrada, Categoria categoria)
        {
            // Like Registrar it returns true on success and throws otherwise.
            RequestWebApi REQ = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest EN = new EntradaRequest();
            CategoriaRequest Parametros = new CategoriaRequest();
            try
            {
                string sIMG_Mod = string.Empty;
                // Reads the edit-side image field; null is treated as no images.
                if (categoria.Archivos_IMG_mod != null)
                { sIMG_Mod = categoria.Archivos_IMG_mod; }
                var split = sIMG_Mod.Split('|');
                sIMG_Mod = string.Empty;
                foreach (var item in split)
                {
                    // The same "Categoria" filter as in Registrar: entries without that text are
                    // dropped from the update.
                    if (item.Contains("Categoria"))
                    {
                        if (item.Contains("/"))
                        {
                            // URLs built by the read methods are cut back to the file name before
                            // sending.
                            var partes = item.Split('/');
                            var nomArchivo = partes[partes.Length - 1];
                            sIMG_Mod = sIMG_Mod + "|" + nomArchivo;
                        }
                        else
                        {
                            sIMG_Mod = sIMG_Mod + "|" + item;
                        }
                    }
                }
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
                EN.Pantalla = "CategoriaDB.Actualizar";

                Parametros.oEntrada = EN;
                Parametros.Id_Usuario = entrada.Id_Usuario;
                // Operation "U" updates the category named by Id_Categoria below.
                Parametros.Cve_Operacion = "U";

                // Uses Id_Categoria_mod, which only Dato_Categoria fills, so the record must have
                // been loaded through it.
                Parametros.Id_Categoria = categoria.Id_Categoria_mod;
                Parametros.Desc_Categoria = categoria.Desc_Categoria;
                Parametros.Abrev_Categoria = categoria.Abrev_Categoria;
                // The whole image list is sent with every update, built from the edit field alone.
                Parametros.Archivos_IMG = sIMG_Mod;

                //==========================================================================
                reply = REQ.Send(oApi + "api/Categoria/Categoria_pUP", Parametros, "POST");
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
        // << ELIMINAR | Categoria >>
        //===============================================================================================
        public bool Eliminar(Acceso entrada, int pId)
        {
            // Deletes by id alone, so a single request is sent and no image handling is done.
            RequestWebApi REQ = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest EN = new EntradaRequest();
            CategoriaRequest Parametros = new CategoriaRequest();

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
                EN.Pantalla = "CategoriaDB.Eliminar";

                Parametros.oEntrada = EN;
                Parametros.Id_Usuario = entrada.Id_Usuario;
                // Operation "D" needs only Id_Categoria; the text fields are sent empty.
                Parametros.Cve_Operacion = "D";
                Parametros.Id_Categoria = pId;
                Parametros.Desc_Categoria = "";
                Parametros.Abrev_Categoria = "";
                Parametros.Archivos_IMG = "";

                //==========================================================================
                reply = REQ.Send(oApi + "api/Categoria/Categoria_pUP", Parametros, "POST");
                if (reply.result == 0)
                { throw new Exception(reply.message); }

                string sRpt = reply.data.ToString();
                // Failure is judged by the reply text alone, the same substring check used on the
                // other write replies.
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
