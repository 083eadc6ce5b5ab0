/*
 * Wraps a remote web API for announcements (anuncios), so callers work with Anuncio objects and
 * never build HTTP requests themselves. Every public method fills a fresh EntradaRequest with the
 * caller's credentials and session, attaches it to an AnuncioRequest whose Cve_Operacion picks the
 * action, POSTs it, and turns a failed Reply or an "ERROR" payload into an exception. Reads
 * deserialize the payload into a DataSet, where table 0 holds announcements and table 1 holds
 * image paths, and join the two on Id_Anuncio. Writes first turn the category description back
 * into its id and reduce image paths to bare file names. Nothing is kept between calls, so methods
 * can be called in any order.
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
    /// Holds no fields; each method builds its own request objects, so one instance can be reused
    /// or discarded freely.
    /// </summary>
    public class AnuncioDB
    {
        /// <summary>
        /// Returns every announcement the API lists for the user, with titles shortened for display
        /// and dates in month-name form.
        /// </summary>
        public List<Anuncio> Listar(Acceso entrada)
        {
            List<Anuncio> lista = new List<Anuncio>();
            RequestWebApi oRequestWebApi = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AnuncioRequest oAnuncio = new AnuncioRequest();
            try
            {
                // Base address from the Direccion_wa app setting; it is joined to
                // "api/Anuncio/..." by plain concatenation, so the setting must already end with a
                // path separator.
                string direccion = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                // Fixed header values shared by all methods here; only Usuario, Clave and Sesion
                // come from the caller's Acceso, and Pantalla names the calling method.
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AnuncioDB.Listar";

                oAnuncio.oEntrada = oEntrada;

                oAnuncio.Id_Usuario = entrada.Id_Usuario;
                // Operation "L" lists; the remaining fields are neutral placeholders because the
                // request type is shared with insert, update and delete.
                oAnuncio.Cve_Operacion = "L";
                oAnuncio.Id_Anuncio = 0;
                oAnuncio.Id_Colonia = 0;
                oAnuncio.Id_Residente = 0;
                oAnuncio.Titulo_Anuncio = "";
                oAnuncio.Desc_Anuncio = "";
                oAnuncio.PiePagina_Anuncio = "";
                // The date fields take a DateTime rather than a string, so the current time fills
                // them even though a list ignores their value on this side.
                oAnuncio.FEV_Anuncio = DateTime.Now;
                oAnuncio.FSV_Anuncio = DateTime.Now;
                oAnuncio.Telefono_Contacto = "";
                oAnuncio.eMail_Contacto = "";
                oAnuncio.Id_Categoria = 0;
                oAnuncio.Archivos_IMG = "";

                result = oRequestWebApi.Send(direccion + "api/Anuncio/Anuncio_pUP", oAnuncio, "POST");

                // A result of 0 means the call failed, and its message becomes the exception text.
                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                // A successful call can still carry an error text in data; only a payload that
                // begins with "ERROR" is treated as a failure here.
                string data = result.data.ToString();
                if (data.StartsWith("ERROR"))
                {
                    throw new Exception(data);
                }

                // The JSON must describe at least two tables: table 0 is read by column name
                // below, and table 1 is indexed only if table 0 has a row.
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(data);

                // Prefix placed before each stored Ruta_Archivo so the resulting image entries are
                // full paths.
                string RutaArchivoImagen = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                //recorro registros
                foreach (DataRow r in ds.Tables[0].Rows)
                {
                    // Every column read from these rows must hold a value, because Convert.ToInt32
                    // and Convert.ToDateTime throw on DBNull.
                    int id = Convert.ToInt32(r["Id_Anuncio"]);
                    string archivos_IMG = string.Empty;
                    // Scans all image rows for each announcement, so the cost grows with the
                    // product of the two row counts.
                    foreach (DataRow ra in ds.Tables[1].Rows)
                    {
                        if (id == Convert.ToInt32(ra["Id_Anuncio"]))
                        {
                            // Each match adds a leading "|", so two images a.jpg and b.jpg under
                            // prefix P give "|Pa.jpg|Pb.jpg", and an announcement with no images
                            // keeps an empty string.
                            archivos_IMG = archivos_IMG + "|" + RutaArchivoImagen + ra["Ruta_Archivo"].ToString();
                        }
                    }

                    string titulo_anuncio = r["Titulo_Anuncio"].ToString().Trim();
                    // Trims first, then keeps at most 30 characters: a 45-character title becomes
                    // its first 30, while a 12-character title is left as it is.
                    if (titulo_anuncio.Length > 30)
                        titulo_anuncio = titulo_anuncio.Substring(0, 30);
                    // The same values fill both the add and mod properties; dates use day, full
                    // month name and year, with the month name following the current culture.
                    Anuncio anuncio = new Anuncio
                    {
                        Id_Anuncio = Convert.ToInt32(r["Id_Anuncio"]),
                        Id_Colonia = Convert.ToInt32(r["Id_Colonia"]),
                        Id_Residente = Convert.ToInt32(r["Id_Residente"]),
                        Titulo_Anuncio = titulo_anuncio,
                        Desc_Anuncio = r["Desc_Anuncio"].ToString(),
                        PiePagina_Anuncio = r["PiePagina_Anuncio"].ToString(),
                        FEV_Anuncio = Convert.ToDateTime(r["FEV_Anuncio"]).ToString("dd-MMMM-yyyy"),
                        FSV_Anuncio = Convert.ToDateTime(r["FSV_Anuncio"]).ToString("dd-MMMM-yyyy"),
                        FEV_Anunciomod = Convert.ToDateTime(r["FEV_Anuncio"]).ToString("dd-MMMM-yyyy"),
                        FSV_Anunciomod = Convert.ToDateTime(r["FSV_Anuncio"]).ToString("dd-MMMM-yyyy"),
                        Telefono_Contacto = r["Telefono_Contacto"].ToString(),
                        eMail_Contacto = r["eMail_Contacto"].ToString(),
                        cbCategoriaadd = r["Desc_Categoria"].ToString(),
                        cbCategoriamod = r["Desc_Categoria"].ToString(),
                        Archivos_IMG_add = archivos_IMG,
                        Archivos_IMG_mod = archivos_IMG,
                    };
                    lista.Add(anuncio);
                }

                // An empty table 0 yields an empty list, not an exception.
                return lista;
            }
            catch (Exception e)
            {
                // Callers receive a plain Exception carrying only the message; the original
                // exception type and stack trace are not kept.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Fetches the announcement with id pId and formats it for editing, so Id_Anuncio_mod is
        /// filled and dates are numeric.
        /// </summary>
        public List<Anuncio> Dato_Anuncio(Acceso entrada, int pId)
        {
            List<Anuncio> lista = new List<Anuncio>();
            RequestWebApi oRequestWebApi = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AnuncioRequest oAnuncio = new AnuncioRequest();
            try
            {
                string direccion = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AnuncioDB.Dato_Anuncio";

                oAnuncio.oEntrada = oEntrada;

                oAnuncio.Id_Usuario = entrada.Id_Usuario;
                // Operation "LP" with the requested id; the response has the same two-table shape
                // that Listar reads, so the same join is used.
                oAnuncio.Cve_Operacion = "LP";
                oAnuncio.Id_Anuncio = pId;
                oAnuncio.Id_Colonia = 0;
                oAnuncio.Id_Residente = 0;
                oAnuncio.Titulo_Anuncio = "";
                oAnuncio.Desc_Anuncio = "";
                oAnuncio.PiePagina_Anuncio = "";
                oAnuncio.FEV_Anuncio = DateTime.Now;
                oAnuncio.FSV_Anuncio = DateTime.Now;
                oAnuncio.Telefono_Contacto = "";
                oAnuncio.eMail_Contacto = "";
                oAnuncio.Id_Categoria = 0;
                oAnuncio.Archivos_IMG = "";

                result = oRequestWebApi.Send(direccion + "api/Anuncio/Anuncio_pUP", oAnuncio, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                string data = result.data.ToString();
                if (data.StartsWith("ERROR"))
                {
                    throw new Exception(data);
                }

                DataSet ds = JsonConvert.DeserializeObject<DataSet>(data);

                string RutaArchivoImagen = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                //recorro registros
                foreach (DataRow r in ds.Tables[0].Rows)
                {
                    int id = Convert.ToInt32(r["Id_Anuncio"]);
                    string archivos_IMG = string.Empty;
                    foreach (DataRow ra in ds.Tables[1].Rows)
                    {
                        if (id == Convert.ToInt32(ra["Id_Anuncio"]))
                        {
                            archivos_IMG = archivos_IMG + "|" + RutaArchivoImagen + ra["Ruta_Archivo"].ToString();
                        }
                    }

                    // Unlike Listar, the title is not trimmed or shortened, and dates use the
                    // numeric year-month-day form instead of month names.
                    Anuncio anuncio = new Anuncio
                    {
                        Id_Anuncio = Convert.ToInt32(r["Id_Anuncio"]),
                        Id_Anuncio_mod = Convert.ToInt32(r["Id_Anuncio"]),
                        Id_Colonia = Convert.ToInt32(r["Id_Colonia"]),
                        Id_Residente = Convert.ToInt32(r["Id_Residente"]),
                        Titulo_Anuncio = r["Titulo_Anuncio"].ToString(),
                        Desc_Anuncio = r["Desc_Anuncio"].ToString(),
                        PiePagina_Anuncio = r["PiePagina_Anuncio"].ToString(),
                        FEV_Anuncio = Convert.ToDateTime(r["FEV_Anuncio"]).ToString("yyyy-MM-dd"),
                        FSV_Anuncio = Convert.ToDateTime(r["FSV_Anuncio"]).ToString("yyyy-MM-dd"),
                        FEV_Anunciomod = Convert.ToDateTime(r["FEV_Anuncio"]).ToString("yyyy-MM-dd"),
                        FSV_Anunciomod = Convert.ToDateTime(r["FSV_Anuncio"]).ToString("yyyy-MM-dd"),
                        Telefono_Contacto = r["Telefono_Contacto"].ToString(),
                        eMail_Contacto = r["eMail_Contacto"].ToString(),
                        cbCategoriaadd = r["Desc_Categoria"].ToString(),
                        cbCategoriamod = r["Desc_Categoria"].ToString(),
                        Archivos_IMG_add = archivos_IMG,
                        Archivos_IMG_mod = archivos_IMG,
                    };
                    lista.Add(anuncio);
                }

                return lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Sends the same "LP" request as Dato_Anuncio; the result differs only in using the
        /// month-name date format for read-only display.
        /// </summary>
        public List<Anuncio> Dato_Anuncio_Consulta(Acceso entrada, int pId)
        {
            List<Anuncio> lista = new List<Anuncio>();
            RequestWebApi oRequestWebApi = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AnuncioRequest oAnuncio = new AnuncioRequest();
            try
            {
                string direccion = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                // Reports the same Pantalla text as Dato_Anuncio, so the API cannot tell these two
                // methods apart from the header.
                oEntrada.Pantalla = "AnuncioDB.Dato_Anuncio";

                oAnuncio.oEntrada = oEntrada;

                oAnuncio.Id_Usuario = entrada.Id_Usuario;
                oAnuncio.Cve_Operacion = "LP";
                oAnuncio.Id_Anuncio = pId;
                oAnuncio.Id_Colonia = 0;
                oAnuncio.Id_Residente = 0;
                oAnuncio.Titulo_Anuncio = "";
                oAnuncio.Desc_Anuncio = "";
                oAnuncio.PiePagina_Anuncio = "";
                oAnuncio.FEV_Anuncio = DateTime.Now;
                oAnuncio.FSV_Anuncio = DateTime.Now;
                oAnuncio.Telefono_Contacto = "";
                oAnuncio.eMail_Contacto = "";
                oAnuncio.Id_Categoria = 0;
                oAnuncio.Archivos_IMG = "";

                result = oRequestWebApi.Send(direccion + "api/Anuncio/Anuncio_pUP", oAnuncio, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                string data = result.data.ToString();
                if (data.StartsWith("ERROR"))
                {
                    throw new Exception(data);
                }

                DataSet ds = JsonConvert.DeserializeObject<DataSet>(data);

                string RutaArchivoImagen = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                //recorro registros
                foreach (DataRow r in ds.Tables[0].Rows)
                {
                    int id = Convert.ToInt32(r["Id_Anuncio"]);
                    string archivos_IMG = string.Empty;
                    foreach (DataRow ra in ds.Tables[1].Rows)
                    {
                        if (id == Convert.ToInt32(ra["Id_Anuncio"]))
                        {
                            archivos_IMG = archivos_IMG + "|" + RutaArchivoImagen + ra["Ruta_Archivo"].ToString();
                        }
                    }

                    // Id_Anuncio_mod is filled as in Dato_Anuncio, but the dates use the day,
                    // month name and year form that Listar uses.
                    Anuncio anuncio = new Anuncio
                    {
                        Id_Anuncio = Convert.ToInt32(r["Id_Anuncio"]),
                        Id_Anuncio_mod = Convert.ToInt32(r["Id_Anuncio"]),
                        Id_Colonia = Convert.ToInt32(r["Id_Colonia"]),
                        Id_Residente = Convert.ToInt32(r["Id_Residente"]),
                        Titulo_Anuncio = r["Titulo_Anuncio"].ToString(),
                        Desc_Anuncio = r["Desc_Anuncio"].ToString(),
                        PiePagina_Anuncio = r["PiePagina_Anuncio"].ToString(),
                        FEV_Anuncio = Convert.ToDateTime(r["FEV_Anuncio"]).ToString("dd-MMMM-yyyy"),
                        FSV_Anuncio = Convert.ToDateTime(r["FSV_Anuncio"]).ToString("dd-MMMM-yyyy"),
                        FEV_Anunciomod = Convert.ToDateTime(r["FEV_Anuncio"]).ToString("dd-MMMM-yyyy"),
                        FSV_Anunciomod = Convert.ToDateTime(r["FSV_Anuncio"]).ToString("dd-MMMM-yyyy"),
                        Telefono_Contacto = r["Telefono_Contacto"].ToString(),
                        eMail_Contacto = r["eMail_Contacto"].ToString(),
                        cbCategoriaadd = r["Desc_Categoria"].ToString(),
                        cbCategoriamod = r["Desc_Categoria"].ToString(),
                        Archivos_IMG_add = archivos_IMG,
                        Archivos_IMG_mod = archivos_IMG,
                    };
                    lista.Add(anuncio);
                }

                return lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Turns a category description into its id by downloading the whole category list with
        /// ComboDB.Listar_Categoria on every call.
        /// </summary>
        private int GetIdCategoria(Acceso entrada, string Desc_Categoria)
        {
            ComboDB oCategoriaDB = new ComboDB();
            List<Combo> listacategoria = oCategoriaDB.Listar_Categoria(entrada);
            // Exact, case-sensitive match on DescCombo; the first match wins, and a null or
            // unknown description gives 0 rather than an exception.
            Combo categoria = listacategoria.Find(x => x.DescCombo == Desc_Categoria);
            if (categoria != null)
            {
                return Convert.ToInt32(categoria.IdCombo);
            }
            else
                return 0;
        }

        /// <summary>
        /// Inserts a new announcement; it returns true on success and throws on every failure, so
        /// it never returns false.
        /// </summary>
        public bool Registrar(Acceso entrada, Anuncio anuncio)
        {
            RequestWebApi oRequestWebApi = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AnuncioRequest oAnuncio = new AnuncioRequest();
            try
            {
                string archivoImagen = string.Empty;
                // A null image string becomes empty; splitting "" gives a single empty entry,
                // which the filter below drops, so no images are sent.
                if (anuncio.Archivos_IMG_add != null)
                    archivoImagen = anuncio.Archivos_IMG_add;

                // Entries come in the "|"-joined form that the read methods build, which includes
                // a leading empty entry.
                string[] listaImagen = archivoImagen.Split('|');

                archivoImagen = string.Empty;
                foreach (string laImg in listaImagen)
                {
                    // Keeps only entries whose text contains "Anuncio" (case-sensitive) anywhere
                    // in the path, and of those keeps only the part after the last "/":
                    // "|img/Anuncio1.jpg|x.png" becomes "|Anuncio1.jpg".
                    if (laImg.Contains("Anuncio"))
                    {
                        if (laImg.Contains("/"))
                        {
                            string[] rutaImg = laImg.Split('/');
                            string nombreImg = rutaImg[rutaImg.Length - 1];
                            archivoImagen = archivoImagen + "|" + nombreImg;
                        }
                        else
                        {
                            archivoImagen = archivoImagen + "|" + laImg;
                        }
                    }
                }

                // Uses the add-form category text; a description that has no match sends category
                // 0.
                int idcategoria = GetIdCategoria(entrada, anuncio.cbCategoriaadd);

                string direccion = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                // A missing footer is sent as an empty string; the other text fields are passed
                // through as they are.
                if (anuncio.PiePagina_Anuncio == null)
                    anuncio.PiePagina_Anuncio = "";

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AnuncioDB.Registrar";

                oAnuncio.oEntrada = oEntrada;

                oAnuncio.Id_Usuario = entrada.Id_Usuario;
                oAnuncio.Cve_Operacion = "I";
                // Id_Anuncio is 0 on insert; the request relies on operation "I" instead.
                oAnuncio.Id_Anuncio = 0;
                oAnuncio.Id_Colonia = anuncio.Id_Colonia;
                oAnuncio.Id_Residente = anuncio.Id_Residente;
                oAnuncio.Titulo_Anuncio = anuncio.Titulo_Anuncio;
                oAnuncio.Desc_Anuncio = anuncio.Desc_Anuncio;
                oAnuncio.PiePagina_Anuncio = anuncio.PiePagina_Anuncio;
                // Date strings are parsed with the current culture; text that cannot be parsed
                // throws FormatException, which the catch rewraps, and a null string becomes
                // DateTime.MinValue.
                oAnuncio.FEV_Anuncio = Convert.ToDateTime(anuncio.FEV_Anuncio);
                oAnuncio.FSV_Anuncio = Convert.ToDateTime(anuncio.FSV_Anuncio);
                oAnuncio.Telefono_Contacto = anuncio.Telefono_Contacto;
                oAnuncio.eMail_Contacto = anuncio.eMail_Contacto;
                oAnuncio.Id_Categoria = idcategoria;
                oAnuncio.Archivos_IMG = archivoImagen;

                result = oRequestWebApi.Send(direccion + "api/Anuncio/Anuncio_pUP", oAnuncio, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                string data = result.data.ToString();
                // Write operations fail if "ERROR" appears anywhere in data, a wider test than the
                // prefix check used by the reads.
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                return true;

            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Updates an existing announcement using the edit-form properties (the mod fields) instead
        /// of those used for insert; it returns true or throws.
        /// </summary>
        public bool Actualizar(Acceso entrada, Anuncio anuncio)
        {
            RequestWebApi oRequestWebApi = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AnuncioRequest oAnuncio = new AnuncioRequest();
            try
            {
                // The category lookup runs first and makes its own API call before any other work,
                // so a failure there stops the update early.
                int idcategoria = GetIdCategoria(entrada, anuncio.cbCategoriamod);
                string archivoImagen = string.Empty;
                if (anuncio.Archivos_IMG_mod != null)
                    archivoImagen = anuncio.Archivos_IMG_mod;

                string[] listaImagen = archivoImagen.Split('|');
                archivoImagen = string.Empty;
                foreach (string laImg in listaImagen)
                {
                    if (laImg.Contains("Anuncio"))
                    {
                        if (laImg.Contains("/"))
                        {
                            string[] rutaImg = laImg.Split('/');
                            string nombreImg = rutaImg[rutaImg.Length - 1];
                            archivoImagen = archivoImagen + "|" + nombreImg;
                        }
                        else
                        {
                            archivoImagen = archivoImagen + "|" + laImg;
                        }
                    }
                }

                string direccion = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                if (anuncio.PiePagina_Anuncio == null)
                    anuncio.PiePagina_Anuncio = "";

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AnuncioDB.Actualizar";

                oAnuncio.oEntrada = oEntrada;

                oAnuncio.Id_Usuario = entrada.Id_Usuario;
                oAnuncio.Cve_Operacion = "U";
                // The key comes from Id_Anuncio_mod, not Id_Anuncio; an object that never had the
                // mod id set sends 0.
                oAnuncio.Id_Anuncio = anuncio.Id_Anuncio_mod;
                oAnuncio.Id_Colonia = anuncio.Id_Colonia;
                oAnuncio.Id_Residente = anuncio.Id_Residente;
                oAnuncio.Titulo_Anuncio = anuncio.Titulo_Anuncio;
                oAnuncio.Desc_Anuncio = anuncio.Desc_Anuncio;
                oAnuncio.PiePagina_Anuncio = anuncio.PiePagina_Anuncio;
                // Dates come from the mod fields, which Dato_Anuncio fills in numeric
                // year-month-day form.
                oAnuncio.FEV_Anuncio = Convert.ToDateTime(anuncio.FEV_Anunciomod);
                oAnuncio.FSV_Anuncio = Convert.ToDateTime(anuncio.FSV_Anunciomod);
                oAnuncio.Telefono_Contacto = anuncio.Telefono_Contacto;
                oAnuncio.eMail_Contacto = anuncio.eMail_Contacto;
                oAnuncio.Id_Categoria = idcategoria;
                oAnuncio.Archivos_IMG = archivoImagen;

                result = oRequestWebApi.Send(direccion + "api/Anuncio/Anuncio_pUP", oAnuncio, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                string data = result.data.ToString();
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                return true;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Deletes the announcement pId; only the id and operation "D" carry meaning, and the other
        /// fields are placeholders.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {
            RequestWebApi oRequestWebApi = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AnuncioRequest oAnuncio = new AnuncioRequest();
            try
            {
                string direccion = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AnuncioDB.Eliminar";

                oAnuncio.oEntrada = oEntrada;

                oAnuncio.Id_Usuario = entrada.Id_Usuario;
                // Operation "D"; the response is checked with the same Contains("ERROR") rule as
                // the other writes.
                oAnuncio.Cve_Operacion = "D";
                oAnuncio.Id_Anuncio = pId;
                oAnuncio.Id_Colonia = 0;
                oAnuncio.Id_Residente = 0;
                oAnuncio.Titulo_Anuncio = "";
                oAnuncio.Desc_Anuncio = "";
                oAnuncio.PiePagina_Anuncio = "";
                oAnuncio.FEV_Anuncio = DateTime.Now;
                oAnuncio.FSV_Anuncio = DateTime.Now;
                oAnuncio.Telefono_Contacto = "";
                oAnuncio.eMail_Contacto = "";
                oAnuncio.Id_Categoria = 0;
                oAnuncio.Archivos_IMG = "";

                result = oRequestWebApi.Send(direccion + "api/Anuncio/Anuncio_pUP", oAnuncio, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                string data = result.data.ToString();
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                return true;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Records that the user has seen announcement Id_Anuncio through a separate endpoint; it
        /// returns true or throws.
        /// </summary>
        public bool MarcaAnuncioVisto(Acceso entrada, int Id_Anuncio)
        {
            RequestWebApi oRequestWebApi = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AnuncioRequest oAnuncio = new AnuncioRequest();
            try
            {
                string direccion = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AnuncioDB.MarcaAnuncioVisto";

                oAnuncio.oEntrada = oEntrada;

                oAnuncio.Id_Usuario = entrada.Id_Usuario;
                // The operation code is empty because this endpoint differs from Anuncio_pUP;
                // Id_Residente, Telefono_Contacto, eMail_Contacto and Id_Categoria are never
                // assigned, so they keep their AnuncioRequest defaults.
                oAnuncio.Cve_Operacion = "";
                oAnuncio.Id_Anuncio = Id_Anuncio;
                oAnuncio.Titulo_Anuncio = "";
                oAnuncio.Desc_Anuncio = "";
                oAnuncio.PiePagina_Anuncio = "";
                oAnuncio.FEV_Anuncio = DateTime.Now;
                oAnuncio.FSV_Anuncio = DateTime.Now;
                // The colony comes from the caller's Acceso and not from the announcement, unlike
                // the insert and update methods.
                oAnuncio.Id_Colonia = entrada.Id_Colonia;
                oAnuncio.Archivos_IMG = "";

                result = oRequestWebApi.Send(direccion + "api/Anuncio/AnuncioVisto_pUP", oAnuncio, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }

                string data = result.data.ToString();
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                return true;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
