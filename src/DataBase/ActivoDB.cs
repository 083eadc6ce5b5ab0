/*
 * Reads and changes Activo records through the single Activo_pUP endpoint, each method sending its
 * own Cve_Operacion code ("L", "LP", "I", "U", "D") and zeroing or blanking the fields it does not
 * use. Every method wraps the caller's Acceso credentials and session number in an EntradaRequest
 * with Id_Ambiente 1, and throws when the reply's result is 0 or its data reports ERROR. Listar
 * and Dato_Activo join each activo row with its image rows and build a '|'-prefixed list of paths
 * under the Archivo_Imagen setting. Registrar and Actualizar reduce such a list back to bare file
 * names before sending it. Dato_Activo also fills Id_Activo_mod and Archivos_IMG_mod, the fields
 * Actualizar sends.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using zallaza.Clases;
using zallaza.Models;
using zallaza.Models.Request;
using Newtonsoft.Json;

namespace zallaza.DataBase
{
    /// <summary>
    /// Holds no state; each call builds its own request and reply objects.
    /// </summary>
    public class ActivoDB
    {
        /// <summary>
        /// Sends the "L" code with zero ids and empty text, and returns one Activo per row of the
        /// reply's first table, or an empty list if that table has no rows.
        /// </summary>
        public List<Activo> Listar(Acceso entrada)
        {
            List<Activo> resp_Activos = new List<Activo>(); 
            RequestWebApi wa_opera = new RequestWebApi();
            Reply resp_reply = new Reply();
            EntradaRequest entBase = new EntradaRequest();
            ActivoRequest request = new ActivoRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                entBase.Id_Ambiente = 1;
                entBase.Usuario = entrada.Usuario;
                entBase.Clave = entrada.Clave;
                entBase.Aplicacion = 1;
                entBase.Equipo = "WEB";
                entBase.Sesion = entrada.Id_Num_cnxSesion;
                entBase.Pantalla = "ActivoDB.Listar";

                request.oEntrada = entBase;
                // --------------------------------------------
                request.Id_Usuario = entrada.Id_Usuario;
                request.Cve_Operacion = "L"; 
                request.Id_Activo = 0;
                request.Id_Colonia = 0;
                request.Desc_Activo = "";
                request.Archivos_IMG = "";
                // --------------------------------------------

                resp_reply = wa_opera.Send<ActivoRequest>(url + "api/Activo/Activo_pUP", request, "POST");


                if (resp_reply.result == 0)
                {
                    throw new Exception(resp_reply.message);
                }


                var datos = resp_reply.data.ToString();
                // The read methods fail only when the text starts with "ERROR", while the write
                // methods fail when it appears anywhere, so JSON that merely contains the word in
                // a description still parses here.
                if (datos.StartsWith("ERROR"))
                {
                    throw new Exception(datos);
                }


                DataSet ds = JsonConvert.DeserializeObject<DataSet>(datos);

                // The setting is prepended verbatim to each Ruta_Archivo, so it must supply any
                // separator the stored paths lack; a missing key throws here, after the reply has
                // already been received.
                string ruta_app_img = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                // Image rows in the second table are matched by Id_Activo with a full scan per
                // activo, so the work grows with activos times images; once any activo row exists,
                // a reply without a second table makes Tables[1] throw.
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    int pId = Convert.ToInt32(dr["Id_Activo"]);
                    string Archivos_rutaIMG = string.Empty;
                    foreach (DataRow dr_img in ds.Tables[1].Rows)
                    {
                        if (pId == Convert.ToInt32(dr_img["Id_Activo"])) {
                            // Each match appends '|' and then the full path, so the string starts
                            // with a separator. With prefix "/img/" and files "a.jpg" and "b.jpg",
                            // the result is "|/img/a.jpg|/img/b.jpg"; an activo with no images
                            // gets an empty string.
                            Archivos_rutaIMG = Archivos_rutaIMG + "|" + ruta_app_img + dr_img["Ruta_Archivo"].ToString();
                        }
                    }

                    // The same image string goes into both Archivos_IMG_add and Archivos_IMG_mod,
                    // so the add and mod fields both start from the current images.
                    Activo oActivo = new Activo
                    {
                        Id_Activo = Convert.ToInt32(dr["Id_Activo"]),
                        Id_Colonia = Convert.ToInt32(dr["Id_Colonia"]),
                        Desc_Activo = dr["Desc_Activo"].ToString(),
                        Archivos_IMG_add = Archivos_rutaIMG,
                        Archivos_IMG_mod = Archivos_rutaIMG
                    };
                    resp_Activos.Add(oActivo);
                }

                return resp_Activos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }    
        /// <summary>
        /// Fetches pId with the "LP" code and maps rows exactly as Listar does, also copying
        /// Id_Activo into Id_Activo_mod, the id Actualizar sends. The result is a list, empty when
        /// the first table has no rows.
        /// </summary>
        public List<Activo> Dato_Activo(Acceso entrada,int pId)
        {
            List<Activo> resp_Activos = new List<Activo>(); 
            RequestWebApi wa_opera = new RequestWebApi();
            Reply resp_reply = new Reply();
            EntradaRequest entBase = new EntradaRequest();
            ActivoRequest request = new ActivoRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                entBase.Id_Ambiente = 1;
                entBase.Usuario = entrada.Usuario;
                entBase.Clave = entrada.Clave;
                entBase.Aplicacion = 1;
                entBase.Equipo = "WEB";
                entBase.Sesion = entrada.Id_Num_cnxSesion;
                entBase.Pantalla = "ActivoDB.Dato_Activo";

                request.oEntrada = entBase;
                // --------------------------------------------
                request.Id_Usuario = entrada.Id_Usuario;
                request.Cve_Operacion = "LP"; 
                request.Id_Activo = pId;
                request.Id_Colonia = 0;
                request.Desc_Activo = "";
                request.Archivos_IMG = "";
                // --------------------------------------------

                resp_reply = wa_opera.Send<ActivoRequest>(url + "api/Activo/Activo_pUP", request, "POST");


                if (resp_reply.result == 0)
                {
                    throw new Exception(resp_reply.message);
                }


                var datos = resp_reply.data.ToString();
                if (datos.StartsWith("ERROR"))
                {
                    throw new Exception(datos);
                }


                DataSet ds = JsonConvert.DeserializeObject<DataSet>(datos);

                string ruta_app_img = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    int pId_Activo = Convert.ToInt32(dr["Id_Activo"]);
                    string Archivos_rutaIMG = string.Empty;
                    foreach (DataRow dr_img in ds.Tables[1].Rows)
                    {
                        if (pId_Activo == Convert.ToInt32(dr_img["Id_Activo"])) {
                            Archivos_rutaIMG = Archivos_rutaIMG + "|" + ruta_app_img + dr_img["Ruta_Archivo"].ToString();
                        }
                    }

                    Activo oActivo = new Activo
                    {
                        Id_Activo = Convert.ToInt32(dr["Id_Activo"]),
                        Id_Activo_mod = Convert.ToInt32(dr["Id_Activo"]),
                        Id_Colonia = Convert.ToInt32(dr["Id_Colonia"]),
                        Desc_Activo = dr["Desc_Activo"].ToString(),
                        Archivos_IMG_add = Archivos_rutaIMG,
                        Archivos_IMG_mod = Archivos_rutaIMG
                    };
                    resp_Activos.Add(oActivo);
                }

                return resp_Activos;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends activo's colonia, description and image list with the "I" code; it returns true or
        /// throws, never false.
        /// </summary>
        public Boolean Registrar(Acceso entrada, Activo activo)
        {
            RequestWebApi wa_opera = new RequestWebApi();
            Reply resp_reply = new Reply();
            EntradaRequest entBase = new EntradaRequest();
            ActivoRequest request = new ActivoRequest();

            try
            {
                String Archivos_rutaIMG = string.Empty;

                // A null Archivos_IMG_add is treated as no images and produces an empty
                // Archivos_IMG.
                if (activo.Archivos_IMG_add != null) Archivos_rutaIMG = activo.Archivos_IMG_add;
                // Only segments containing "Activo" (case-sensitive) are kept, and the test covers
                // the whole segment including any directory part; the empty piece before a leading
                // '|' is dropped. Segments with '/' are cut to the text after the last '/'.
                // Example: "|/img/Activo_7_a.jpg|Activo_7_b.jpg|otro.png" becomes
                // "|Activo_7_a.jpg|Activo_7_b.jpg".
                string[] cadenas = Archivos_rutaIMG.Split(new char[] { '|' });
                Archivos_rutaIMG = string.Empty;
                foreach (string cadena in cadenas)
                {
                    if (cadena.Contains("Activo"))
                    {
                        if (cadena.Contains("/"))
                        {
                            String[] segmentos = cadena.Split(new char[] { '/' });
                            String nombre_archivo = segmentos[segmentos.Length - 1]; 
                            Archivos_rutaIMG = Archivos_rutaIMG + "|" + nombre_archivo;
                        }
                        else
                        {
                            Archivos_rutaIMG = Archivos_rutaIMG + "|" + cadena;
                        }
                    }
                }

                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                entBase.Id_Ambiente = 1;
                entBase.Usuario = entrada.Usuario;
                entBase.Clave = entrada.Clave;
                entBase.Aplicacion = 1;
                entBase.Equipo = "WEB";
                entBase.Sesion = entrada.Id_Num_cnxSesion;
                entBase.Pantalla = "ActivoDB.Registrar";

                request.oEntrada = entBase;
                // --------------------------------------------
                request.Id_Usuario = entrada.Id_Usuario;
                request.Cve_Operacion = "I"; 
                // Id_Activo is sent as 0; activo.Id_Activo is not read by this method.
                request.Id_Activo = 0;
                request.Id_Colonia = activo.Id_Colonia;
                request.Desc_Activo = activo.Desc_Activo; 
                request.Archivos_IMG = Archivos_rutaIMG;
                // --------------------------------------------

                resp_reply = wa_opera.Send<ActivoRequest>(url + "api/Activo/Activo_pUP", request, "POST");


                if (resp_reply.result == 0)
                {
                    throw new Exception(resp_reply.message);
                }


                var datos = resp_reply.data.ToString();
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
        /// Same path stripping and envelope as Registrar but with the "U" code, reading
        /// Archivos_IMG_mod instead of Archivos_IMG_add and Id_Activo_mod instead of Id_Activo, so
        /// the object needs Id_Activo_mod set, as Dato_Activo does.
        /// </summary>
        public Boolean Actualizar(Acceso entrada, Activo activo)
        {
            RequestWebApi wa_opera = new RequestWebApi();
            Reply resp_reply = new Reply();
            EntradaRequest entBase = new EntradaRequest();
            ActivoRequest request = new ActivoRequest();

            try
            {

                String Archivos_rutaIMG = string.Empty; 

                // A null Archivos_IMG_mod sends an empty list, which is also the result when no
                // segment contains "Activo".
                if (activo.Archivos_IMG_mod != null) Archivos_rutaIMG = activo.Archivos_IMG_mod;
                string[] cadenas = Archivos_rutaIMG.Split(new char[] { '|' });
                Archivos_rutaIMG = string.Empty;
                foreach (string cadena in cadenas)
                {
                    if (cadena.Contains("Activo"))
                    {
                        if (cadena.Contains("/"))
                        {
                            String[] segmentos = cadena.Split(new char[] { '/' });
                            String nombre_archivo = segmentos[segmentos.Length - 1]; 
                            Archivos_rutaIMG = Archivos_rutaIMG + "|" + nombre_archivo;
                        }
                        else
                        {
                            Archivos_rutaIMG = Archivos_rutaIMG + "|" + cadena;
                        }
                    }
                }


                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                entBase.Id_Ambiente = 1;
                entBase.Usuario = entrada.Usuario;
                entBase.Clave = entrada.Clave;
                entBase.Aplicacion = 1;
                entBase.Equipo = "WEB";
                entBase.Sesion = entrada.Id_Num_cnxSesion;
                entBase.Pantalla = "ActivoDB.Actualizar";

                request.oEntrada = entBase;
                // --------------------------------------------
                request.Id_Usuario = entrada.Id_Usuario;
                request.Cve_Operacion = "U"; 
                // Id_Activo_mod, not Id_Activo, selects the record to change.
                request.Id_Activo = activo.Id_Activo_mod;
                request.Id_Colonia = activo.Id_Colonia;
                request.Desc_Activo = activo.Desc_Activo; 
                request.Archivos_IMG = Archivos_rutaIMG;
                // --------------------------------------------

                resp_reply = wa_opera.Send<ActivoRequest>(url + "api/Activo/Activo_pUP", request, "POST");


                if (resp_reply.result == 0)
                {
                    throw new Exception(resp_reply.message);
                }


                var datos = resp_reply.data.ToString();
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
        /// Sends only pId with the "D" code, blanking the other fields; it returns true or throws.
        /// </summary>
        public Boolean Eliminar(Acceso entrada, int pId)
        {
            RequestWebApi wa_opera = new RequestWebApi();
            Reply resp_reply = new Reply();
            EntradaRequest entBase = new EntradaRequest();
            ActivoRequest request = new ActivoRequest();

            try
            {
                String url = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                entBase.Id_Ambiente = 1;
                entBase.Usuario = entrada.Usuario;
                entBase.Clave = entrada.Clave;
                entBase.Aplicacion = 1;
                entBase.Equipo = "WEB";
                entBase.Sesion = entrada.Id_Num_cnxSesion;
                entBase.Pantalla = "ActivoDB.Eliminar";

                request.oEntrada = entBase;
                // --------------------------------------------
                request.Id_Usuario = entrada.Id_Usuario;
                request.Cve_Operacion = "D";
                request.Id_Activo = pId;
                request.Id_Colonia = 0;
                request.Desc_Activo = "";
                request.Archivos_IMG = "";
                // --------------------------------------------

                resp_reply = wa_opera.Send<ActivoRequest>(url + "api/Activo/Activo_pUP", request, "POST");


                if (resp_reply.result == 0)
                {
                    throw new Exception(resp_reply.message);
                }


                var datos = resp_reply.data.ToString();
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
