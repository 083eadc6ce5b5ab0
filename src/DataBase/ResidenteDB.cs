/*
 * Wraps one web API endpoint, api/Residente/Residente_pUP, which serves every resident operation;
 * the value of Cve_Operacion picks the operation. Each public method builds an EntradaRequest
 * envelope from the caller's Acceso (user, key, session), adds a ResidenteRequest, posts it
 * through RequestWebApi, and fails when the reply's result is 0 or its data text contains "ERROR".
 * Reads turn the data into a DataSet and map it to Residente objects, matching image rows to
 * residents by Id_Residente. Writes cut image URLs back to file names, then call Foto_Archivo as a
 * second request. No state is kept between calls; the base address and image prefix come from app
 * settings on each call.
 */
using Encriptar_DesEncriptar;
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
    /// Holds no fields, so instances can be created per call. Every method repeats the same
    /// envelope, post and error-check sequence and differs only in the operation code, the request
    /// fields it fills and how it reads the reply.
    /// </summary>
    public class ResidenteDB
    {
        /// <summary>
        /// Returns the single count the service sends for operation "LPAC". The count is the first
        /// cell of the first row of the first table, with only the calling user's Id_Usuario as
        /// input.
        /// </summary>
        public int Cantidad_Pendientes(Acceso entrada)
        {
            RequestWebApi requestWebApi = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenteRequest req = new ResidenteRequest();

            try
            {
                

                // The service base address is read on every call and joined to the endpoint path.
                // The setting must end with a separator for the concatenation to form a valid URL.
                // If the key is missing, ToString on null throws, and the catch below rewraps that
                // exception.
                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();


                // Id_Ambiente and Aplicacion are fixed at 1 and Equipo at "WEB" in every method
                // here. Only Usuario, Clave and Sesion vary, and they are copied from the caller's
                // Acceso.
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenteDB.Listar_Pendientes";

                req.oEntrada = oEntrada;
                req.Id_Usuario = entrada.Id_Usuario;
                req.Cve_Operacion = "LPAC";
                // Fields the operation does not use are sent as empty strings or 0 rather than
                // left null. Only Id_Usuario and the operation code carry real input for this
                // call.
                req.Desc_Residencia = "";
                req.Codigo_Residencia = "";
                req.Id_Residencia = 0;
                req.Id_Residente = 0;
                req.Login_Usuario = "";
                req.Clave_Usuario = "";
                req.Nombre = "";
                req.Ap_Paterno = "";
                req.Ap_Materno = "";
                req.eMail = "";
                req.Telefono_Fijo = "";
                req.Telefono_Celular = "";
                req.Archivos_IMG = "";
                req.Bit_Renta = 0;
                req.Bit_Datos = 0;

                // The request is posted synchronously, so the calling thread waits for the service
                // reply.
                reply = requestWebApi.Send(direccion_wa + "api/Residente/Residente_pUP", req, "POST");
                // A result of 0 marks a failed call. The service's message becomes the exception
                // text that callers finally see.
                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }

                // A successful reply carries its payload in data. If data is null, ToString
                // throws, and the catch turns that into a plain Exception.
                string data = reply.data.ToString();

                // This is a second failure channel. The check is a case-sensitive substring test
                // over the whole payload text, so the uppercase word anywhere in it, even inside a
                // field value, fails the call.
                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                // Newtonsoft reads a JSON object whose properties are table names, each holding an
                // array of row objects, into a DataSet. Tables are then reached by position, not
                // by name.
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(data);

                // An empty first table throws IndexOutOfRangeException here. A null cell makes
                // Convert.ToInt32 return 0.
                int cantidad = Convert.ToInt32(ds.Tables[0].Rows[0][0]);

                return cantidad;
            }
            catch (Exception ex)
            {
                // Every failure, including the service errors thrown above, is rethrown as a new
                // plain Exception that carries only the original message. Callers cannot tell
                // failure kinds apart by type.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists every resident for operation "L". It expects three tables: residents, then
        /// Residente files, then Foto files, with each file row keyed by Id_Residente. Each
        /// resident is joined to its files to build pipe-separated URL lists and one main photo
        /// URL.
        /// </summary>
        public List<Residente> Listar(Acceso entrada)
        {
            // This engine is created but not called in this method. The stored key is passed
            // through as received.
            CCryptorEngine cCryptorEngine = new CCryptorEngine();
            List<Residente> lista = new List<Residente>();
            RequestWebApi requestWebApi = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenteRequest req = new ResidenteRequest();

            try
            {
                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenteDB.Listar";

                req.oEntrada = oEntrada;
                req.Id_Usuario = entrada.Id_Usuario;
                req.Cve_Operacion = "L";
                req.Desc_Residencia = "";
                req.Codigo_Residencia = "";
                req.Id_Residencia = 0;
                req.Id_Residente = 0;
                req.Login_Usuario = "";
                req.Clave_Usuario = "";
                req.Nombre = "";
                req.Ap_Paterno = "";
                req.Ap_Materno = "";
                req.eMail = "";
                req.Telefono_Fijo = "";
                req.Telefono_Celular = "";
                req.Archivos_IMG = "";
                req.Bit_Renta = 0;
                req.Bit_Datos = 0;

                reply = requestWebApi.Send(direccion_wa + "api/Residente/Residente_pUP", req, "POST");
                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }

                string data = reply.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                DataSet ds = JsonConvert.DeserializeObject<DataSet>(data);

                // This image base prefix is placed before every stored Ruta_Archivo, so the lists
                // hold full addresses that the page can display.
                string direccion_archivo = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                // One Residente is built per row of the first table, in the order the service
                // returns them.
                foreach (DataRow dtrow in ds.Tables[0].Rows)
                {
                    // These are per-resident accumulators, reset for each row. frv stays true
                    // until the first matching photo row has been taken as the main photo.
                    int Id_Residente_Tabla = Convert.ToInt32(dtrow["Id_Residente"]);
                    string foto = string.Empty;
                    string Archivos_IMG = string.Empty;
                    string foto_IMG = string.Empty;
                    bool frv = true;

                    // Every file row is scanned for every resident, so the work grows with
                    // residents times files. Matching rows are kept in table order.
                    foreach (DataRow dtrow2 in ds.Tables[1].Rows)
                    {
                        int Id_Res2 = Convert.ToInt32(dtrow2["Id_Residente"]);

                        if (Id_Residente_Tabla == Id_Res2)
                        {
                            // Each match adds a leading pipe. With prefix P and paths a.jpg and
                            // b.jpg, the result is "|Pa.jpg|Pb.jpg", so splitting on '|' later
                            // yields an empty first entry.
                            Archivos_IMG += "|" + direccion_archivo + dtrow2["Ruta_Archivo"].ToString();
                        }
                    }

                    // The photo table is joined the same way. Its first matching row also becomes
                    // Foto, with no leading pipe.
                    foreach (DataRow dtrow3 in ds.Tables[2].Rows)
                    {
                        int Id_Res3 = Convert.ToInt32(dtrow3["Id_Residente"]);

                        if (Id_Residente_Tabla == Id_Res3)
                        {
                            foto_IMG += "|" + direccion_archivo + dtrow3["Ruta_Archivo"].ToString();
                            if (frv == true)
                            {
                                // Only the first match is kept, because frv is cleared just after.
                                // With photo paths x.png then y.png, Foto is "Px.png" while
                                // foto_IMG is "|Px.png|Py.png".
                                foto = direccion_archivo + dtrow3["Ruta_Archivo"].ToString();
                                frv = false;
                            }

                        }

                        
                    }

                    // A resident with no photo rows gets the placeholder image under the same
                    // prefix, so Foto is never empty.
                    if (foto.Length == 0)
                    {
                        string foto_3 = "No_Foto_256.png";
                        foto = direccion_archivo + foto_3;
                    }

                    // The same lists and residence description fill both the _add and _mod
                    // properties. This lets one object prefill either form; cbResidencia holds the
                    // description text, not the id.
                    Residente residente = new Residente
                    {
                        Id_Residente = Convert.ToInt32(dtrow["Id_Residente"]),
                        Nombre = dtrow["Nombre"].ToString(),
                        Ap_Paterno = dtrow["Ap_Paterno"].ToString(),
                        Ap_Materno = dtrow["Ap_Materno"].ToString(),
                        eMail = dtrow["eMail"].ToString(),
                        Telefono_Fijo = dtrow["Telefono_Fijo"].ToString(),
                        Telefono_Celular = dtrow["Telefono_Celular"].ToString(),
                        cbResidenciaadd = dtrow["Desc_Residencia"].ToString(),
                        cbResidenciamod = dtrow["Desc_Residencia"].ToString(),
                        Archivos_IMG_add = Archivos_IMG,
                        Archivos_IMG_mod = Archivos_IMG,
                        Foto = foto,
                        foto_IMG_add = foto_IMG,
                        foto_IMG_mod = foto_IMG,
                        Bit_Renta = Convert.ToInt32(dtrow["Bit_Renta"]),
                        Bit_Datos = Convert.ToInt32(dtrow["Bit_Datos"]),
                        Login_Usuario = dtrow["Login_Usuario"].ToString(),
                        Clave_Usuario = dtrow["Clave_Usuario"].ToString() // la guardada, cifrada
                    };

                    // A resident with no file rows is still added, with empty lists and the
                    // placeholder photo.
                    lista.Add(residente);
                }

                // If the first table has no rows, an empty list is returned. A missing second or
                // third table throws only when there is at least one resident row.
                return lista;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists the residents returned for operation "LPA". It reads only the first table and
        /// fills residence id and description directly. It builds no image lists and sets no login
        /// or key fields.
        /// </summary>
        public List<Residente> Listar_Pendientes(Acceso entrada)
        {
            // This engine is created but not called in this method.
            CCryptorEngine cCryptorEngine = new CCryptorEngine();
            List<Residente> lista = new List<Residente>();
            RequestWebApi requestWebApi = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenteRequest req = new ResidenteRequest();

            try
            {
                

                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();


                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenteDB.Listar_Pendientes";

                req.oEntrada = oEntrada;
                req.Id_Usuario = entrada.Id_Usuario;
                req.Cve_Operacion = "LPA";
                req.Desc_Residencia = "";
                req.Codigo_Residencia = "";
                req.Id_Residencia = 0;
                req.Id_Residente = 0;
                req.Login_Usuario = "";
                req.Clave_Usuario = "";
                req.Nombre = "";
                req.Ap_Paterno = "";
                req.Ap_Materno = "";
                req.eMail = "";
                req.Telefono_Fijo = "";
                req.Telefono_Celular = "";
                req.Archivos_IMG = "";
                req.Bit_Renta = 0;
                req.Bit_Datos = 0;

                reply = requestWebApi.Send(direccion_wa + "api/Residente/Residente_pUP", req, "POST");
                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }

                string data = reply.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                // Only Tables[0] is read. Any further tables in the payload are ignored.
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(data);            


                // Each row must have the Id_Residencia, Desc_Residencia and contact columns; a
                // missing column throws ArgumentException, which is rewrapped below.
                foreach (DataRow dtrow in ds.Tables[0].Rows)
                {

                    Residente residente = new Residente
                    {
                        Id_Residencia = Convert.ToInt32(dtrow["Id_Residencia"]),
                        Desc_Residencia = dtrow["Desc_Residencia"].ToString(),
                        Id_Residente = Convert.ToInt32(dtrow["Id_Residente"]),
                        Nombre = dtrow["Nombre"].ToString(),
                        Ap_Paterno = dtrow["Ap_Paterno"].ToString(),
                        Ap_Materno = dtrow["Ap_Materno"].ToString(),
                        eMail = dtrow["eMail"].ToString(),
                        Telefono_Fijo = dtrow["Telefono_Fijo"].ToString(),
                        Telefono_Celular = dtrow["Telefono_Celular"].ToString()
                    };

                    lista.Add(residente);
                }

                return lista;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Fetches one resident for operation "LP" by pId and maps it exactly as Listar does. It
        /// also copies the id into Id_Residente_mod so the edit form posts it back to Actualizar.
        /// The result is a list, and callers take element [0].
        /// </summary>
        public List<Residente> Dato_Residente(Acceso entrada, int pId)
        {
            // This engine is created but not called in this method.
            CCryptorEngine cCryptorEngine = new CCryptorEngine();
            List<Residente> lista = new List<Residente>();
            RequestWebApi requestWebApi = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenteRequest req = new ResidenteRequest();

            try
            {
                

                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();


                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenteDB.Dato_Residente";

                req.oEntrada = oEntrada;
                req.Id_Usuario = entrada.Id_Usuario;
                req.Cve_Operacion = "LP";
                req.Desc_Residencia = "";
                req.Codigo_Residencia = "";
                req.Id_Residencia = 0;
                // The only selector sent is the resident id. Id_Residencia stays 0, so the lookup
                // does not depend on the residence.
                req.Id_Residente = pId;
                req.Login_Usuario = "";
                req.Clave_Usuario = "";
                req.Nombre = "";
                req.Ap_Paterno = "";
                req.Ap_Materno = "";
                req.eMail = "";
                req.Telefono_Fijo = "";
                req.Telefono_Celular = "";
                req.Archivos_IMG = "";
                req.Bit_Renta = 0;
                req.Bit_Datos = 0;

                reply = requestWebApi.Send(direccion_wa + "api/Residente/Residente_pUP", req, "POST");
                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }

                string data = reply.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                DataSet ds = JsonConvert.DeserializeObject<DataSet>(data);
                // The same prefix as in Listar is used, so URLs shown on edit match the listing.
                string direccion_archivo = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow dtrow in ds.Tables[0].Rows)
                {
                    int Id_Residente_Tabla = Convert.ToInt32(dtrow["Id_Residente"]);
                    string foto = string.Empty;
                    string Archivos_IMG = string.Empty;
                    string foto_IMG = string.Empty;
                    bool frv = true;

                    // The join logic matches Listar. The service may return only the requested
                    // resident, but the Id_Residente comparison still filters file rows that
                    // belong to others.
                    foreach (DataRow dtrow2 in ds.Tables[1].Rows)
                    {
                        int Id_Res2 = Convert.ToInt32(dtrow2["Id_Residente"]);

                        if (Id_Residente_Tabla == Id_Res2)
                        {
                            Archivos_IMG += "|" + direccion_archivo + dtrow2["Ruta_Archivo"].ToString();
                        }
                    }

                    foreach (DataRow dtrow3 in ds.Tables[2].Rows)
                    {
                        int Id_Res3 = Convert.ToInt32(dtrow3["Id_Residente"]);

                        if (Id_Residente_Tabla == Id_Res3)
                        {
                            foto_IMG += "|" + direccion_archivo + dtrow3["Ruta_Archivo"].ToString();
                            if (frv == true)
                            {
                                foto = direccion_archivo + dtrow3["Ruta_Archivo"].ToString();
                                frv = false;
                            }
                        }
                    }

                    if (foto.Length == 0)
                    {
                        string foto_3 = "No_Foto_256.png";
                        foto = direccion_archivo + foto_3;
                    }

                    // Id_Residente_mod is what Actualizar reads to choose the row to update and to
                    // fetch the stored key.
                    Residente residente = new Residente
                    {
                        Id_Residente = Convert.ToInt32(dtrow["Id_Residente"]),
                        Id_Residente_mod = Convert.ToInt32(dtrow["Id_Residente"]),
                        Nombre = dtrow["Nombre"].ToString(),
                        Ap_Paterno = dtrow["Ap_Paterno"].ToString(),
                        Ap_Materno = dtrow["Ap_Materno"].ToString(),
                        eMail = dtrow["eMail"].ToString(),
                        Telefono_Fijo = dtrow["Telefono_Fijo"].ToString(),
                        Telefono_Celular = dtrow["Telefono_Celular"].ToString(),
                        cbResidenciaadd = dtrow["Desc_Residencia"].ToString(),
                        cbResidenciamod = dtrow["Desc_Residencia"].ToString(),
                        Archivos_IMG_add = Archivos_IMG,
                        Archivos_IMG_mod = Archivos_IMG,
                        Foto = foto,
                        foto_IMG_add = foto_IMG,
                        foto_IMG_mod = foto_IMG,
                        Bit_Renta = Convert.ToInt32(dtrow["Bit_Renta"]),
                        Bit_Datos = Convert.ToInt32(dtrow["Bit_Datos"]),
                        Login_Usuario = dtrow["Login_Usuario"].ToString(),
                        Clave_Usuario = dtrow["Clave_Usuario"].ToString() // la guardada, cifrada
                    };

                    // An unknown pId that yields no rows returns an empty list. Indexing [0] on
                    // that result throws in the caller.
                    lista.Add(residente);
                }

                return lista;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Maps a residence description back to its id through the residence combo list. That list
        /// is fetched from the service again on every call.
        /// </summary>
        private int GetIdResidencia(Acceso entrada, string Desc_Residencia)
        {
            ComboDB comboDB = new ComboDB();
            List<Combo> lista = comboDB.Listar_Residencia(entrada);
            // Find uses exact, case-sensitive equality and returns the first match. Duplicate
            // descriptions therefore resolve to the earliest entry in the list.
            Combo combo = lista.Find(x => x.DescCombo == Desc_Residencia);

            if (combo != null)
            {
                return Convert.ToInt32(combo.IdCombo);
            }

            // An unknown or null description gives 0. The caller sends this 0 as Id_Residencia
            // without further checks.
            return 0;
        }

        /// <summary>
        /// Sends a first-time registration with operation "PI". Residence data comes from the
        /// caller's Acceso rather than from a combo choice, and the flag values come straight from
        /// the model's ints. It reads the new id, then stores the photo list for it through
        /// Foto_Archivo.
        /// </summary>
        public bool Registra_1er_Ingreso(Acceso entrada, Residente residente)
        {
            RequestWebApi requestWebApi = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenteRequest req = new ResidenteRequest();
            // Needed here to encrypt the plain key typed in the form before it is sent.
            CCryptorEngine cCryptorEngine = new CCryptorEngine();
            try
            {
                string foto = string.Empty;
                string Archivos_IMG = string.Empty;

                // Null image strings from the form become empty, so Split below always has a
                // string to work on.
                if (residente.Archivos_IMG_add != null)
                    Archivos_IMG = residente.Archivos_IMG_add;

                if (residente.foto_IMG_add != null)
                    foto = residente.foto_IMG_add;

                // When no separate photo list was posted, the photo entries are searched for
                // inside the general file list instead.
                if (foto.Length == 0)
                    foto = Archivos_IMG;

                // obtener foto
                string[] Array_Archivos_IMG = Archivos_IMG.Split('|');
                // The list is rebuilt from scratch. Only entries that pass the filter below
                // survive, each with a leading pipe.
                Archivos_IMG = string.Empty;

                foreach (string archivo in Array_Archivos_IMG)
                {
                    // Entries are kept only if they contain "Residente", case-sensitively,
                    // anywhere in the text, including the directory part. The empty entry made by
                    // a leading pipe is dropped here.
                    if (archivo.Contains("Residente"))
                    {
                        if(archivo.Contains("/"))
                        {
                            // Only the last '/' segment is kept, turning a display URL back into a
                            // bare file name. For example, "P/Residente_1.jpg" becomes
                            // "|Residente_1.jpg".
                            string[] arreglo = archivo.Split('/');
                            string ruta = arreglo[(arreglo.Length - 1)];

                            Archivos_IMG += "|" + ruta;

                        }
                        else
                        {
                            // A value with no '/' is already a bare name and is kept as is.
                            Archivos_IMG += "|" + archivo;
                        }                   
                    }
                }
                

                // obtener foto_IMG
                string[] Array_foto_IMG = foto.Split('|');
                foto = string.Empty;

                foreach (string ftIM in Array_foto_IMG)
                {
                    // Photo entries are filtered the same way but on "Foto". From
                    // "|P/Residente_1.jpg|P/Foto_2.png", only "|Foto_2.png" is left.
                    if (ftIM.Contains("Foto"))
                    {
                        if (ftIM.Contains("/"))
                        {
                            string[] arreglo = ftIM.Split('/');
                            string ruta = arreglo[(arreglo.Length - 1)];

                            foto += "|" + ruta;

                        }
                        else
                        {
                            foto += "|" + ftIM;
                        }
                    }
                }
                

                // The key is encrypted before sending. A null Clave_Usuario reaches Encriptar
                // unchanged.
                string Clave_Usuario = cCryptorEngine.Encriptar(residente.Clave_Usuario);

                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();


                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenteDB.Registrar";

                req.oEntrada = oEntrada;
                req.Id_Usuario = entrada.Id_Usuario;
                req.Cve_Operacion = "PI";
                // Unlike Registrar, the residence description, code and id come from the session's
                // Acceso, not from the posted form.
                req.Desc_Residencia = entrada.Desc_Residencia;
                req.Codigo_Residencia = entrada.Codigo_Residencia.ToString();
                req.Id_Residencia = entrada.Id_Residencia;
                req.Id_Residente = 0;
                req.Login_Usuario = residente.Login_Usuario;
                req.Clave_Usuario = Clave_Usuario;
                req.Nombre = residente.Nombre;
                req.Ap_Paterno = residente.Ap_Paterno;
                req.Ap_Materno = residente.Ap_Materno;
                req.eMail = residente.eMail;
                req.Telefono_Fijo = residente.Telefono_Fijo;
                req.Telefono_Celular = residente.Telefono_Celular;
                req.Archivos_IMG = Archivos_IMG;
                // The flags are taken as ints already on the model, with no conversion from the
                // form's string fields.
                req.Bit_Renta = residente.Bit_Renta;
                req.Bit_Datos = residente.Bit_Datos;

                reply = requestWebApi.Send(direccion_wa + "api/Residente/Residente_pUP", req, "POST");
                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }

                string data = reply.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                DataSet ds = JsonConvert.DeserializeObject<DataSet>(data);

                // The new resident's id must come back in column Id_Residente of the first row. It
                // is needed for the photo call that follows.
                int Id_Residente = Convert.ToInt32(ds.Tables[0].Rows[0]["Id_Residente"]);


                // Guardar foto de la residencia
                Foto_Archivo(entrada, Id_Residente, foto);

                // The photo request has finished by this point. Any failure in either request
                // throws instead, so the method never returns false.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Inserts a resident with operation "I" from the add form's _add fields. It resolves the
        /// residence id from the chosen description, converts the string flags to 0 or 1 and
        /// encrypts the key. It then saves the photo list for the returned id through Foto_Archivo.
        /// </summary>
        public bool Registrar(Acceso entrada, Residente residente)
        {

            CCryptorEngine cCryptorEngine = new CCryptorEngine();
            RequestWebApi requestWebApi = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenteRequest req = new ResidenteRequest();

            try
            {
                // Flags default to 0. Only an exact "1" from the form changes them below.
                int Bit_Renta = 0;
                int Bit_Datos = 0;
                string foto = string.Empty;
                string Archivos_IMG = string.Empty;

                if (residente.Archivos_IMG_add != null)
                    Archivos_IMG = residente.Archivos_IMG_add;

                if (residente.foto_IMG_add != null)
                    foto = residente.foto_IMG_add;

                // As in Registra_1er_Ingreso, a missing photo list falls back to the file list so
                // photo entries can still be filtered out of it.
                if (foto.Length == 0)
                    foto = Archivos_IMG;

                // obtener foto
                string[] Array_Archivos_IMG = Archivos_IMG.Split('|');
                // The list is cut down to bare names of entries containing "Residente", using the
                // same rule as the other write methods.
                Archivos_IMG = string.Empty;

                foreach (string archivo in Array_Archivos_IMG)
                {
                    if (archivo.Contains("Residente"))
                    {
                        if (archivo.Contains("/"))
                        {
                            string[] arreglo = archivo.Split('/');
                            string ruta = arreglo[(arreglo.Length - 1)];

                            Archivos_IMG += "|" + ruta;

                        }
                        else
                        {
                            Archivos_IMG += "|" + archivo;
                        }
                    }
                }

                // obtener foto_IMG
                string[] Array_foto_IMG = foto.Split('|');
                // The list is cut down to bare names of entries containing "Foto".
                foto = string.Empty;

                foreach (string ftIM in Array_foto_IMG)
                {
                    if (ftIM.Contains("Foto"))
                    {
                        if (ftIM.Contains("/"))
                        {
                            string[] arreglo = ftIM.Split('/');
                            string ruta = arreglo[(arreglo.Length - 1)];

                            foto += "|" + ruta;

                        }
                        else
                        {
                            foto += "|" + ftIM;
                        }
                    }
                }

                // A null value, or any value other than "1" such as "on" or "true", leaves the
                // flag at 0.
                if (residente.Bit_Renta_add != null)
                {
                    if (residente.Bit_Renta_add == "1")
                        Bit_Renta = 1;
                }

                if (residente.Bit_Datos_add != null)
                {
                    if (residente.Bit_Datos_add == "1")
                        Bit_Datos = 1;
                }

                // This costs an extra service request for the residence list. An unmatched
                // description sends Id_Residencia 0.
                int Id_Residencia = GetIdResidencia(entrada, residente.cbResidenciaadd);

                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenteDB.Registrar";

                req.oEntrada = oEntrada;
                req.Id_Usuario = entrada.Id_Usuario;
                req.Cve_Operacion = "I";
                req.Desc_Residencia = "";
                req.Codigo_Residencia = "";
                req.Id_Residencia = Id_Residencia;
                req.Id_Residente = 0;
                req.Login_Usuario = residente.Login_Usuario;
                // Only the new plain key is encrypted here. Unlike Actualizar, an empty key is
                // still encrypted and sent.
                req.Clave_Usuario = cCryptorEngine.Encriptar(residente.Clave_Usuario);
                req.Nombre = residente.Nombre;
                req.Ap_Paterno = residente.Ap_Paterno;
                req.Ap_Materno = residente.Ap_Materno;
                req.eMail = residente.eMail;
                req.Telefono_Fijo = residente.Telefono_Fijo;
                req.Telefono_Celular = residente.Telefono_Celular;
                req.Archivos_IMG = Archivos_IMG;
                req.Bit_Renta = Bit_Renta;
                req.Bit_Datos = Bit_Datos;


                reply = requestWebApi.Send(direccion_wa + "api/Residente/Residente_pUP", req, "POST");
                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }

                string data = reply.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                DataSet ds = JsonConvert.DeserializeObject<DataSet>(data);

                // The insert reply must include the generated Id_Residente, or indexing the first
                // row throws before the photos are saved.
                int Id_Residente = Convert.ToInt32(ds.Tables[0].Rows[0]["Id_Residente"]);


                // Guardar foto de la residencia
                Foto_Archivo(entrada, Id_Residente, foto);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Updates a resident with operation "U" from the edit form's _mod fields, aimed at
        /// Id_Residente_mod. It keeps the stored encrypted key when no new key is typed. It then
        /// replaces the photo list through Foto_Archivo using the same id.
        /// </summary>
        public bool Actualizar(Acceso entrada, Residente residente)
        {
            CCryptorEngine cCryptorEngine = new CCryptorEngine();
            RequestWebApi requestWebApi = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenteRequest req = new ResidenteRequest();

            try
            {
                string Archivos_IMG = string.Empty;
                string foto = string.Empty;

                // Unlike the insert paths, a missing photo list does not fall back to the file
                // list. An empty foto_IMG_mod sends an empty photo list.
                if (residente.Archivos_IMG_mod != null)
                    Archivos_IMG = residente.Archivos_IMG_mod;

                if (residente.foto_IMG_mod != null)
                    foto = residente.foto_IMG_mod;

                // obtener foto
                string[] Array_Archivos_IMG = Archivos_IMG.Split('|');
                // Display URLs are reduced to bare "Residente" file names before sending, as in
                // the inserts.
                Archivos_IMG = string.Empty;

                foreach (string archivo in Array_Archivos_IMG)
                {
                    if (archivo.Contains("Residente"))
                    {
                        if (archivo.Contains("/"))
                        {
                            string[] arreglo = archivo.Split('/');
                            string ruta = arreglo[(arreglo.Length - 1)];

                            Archivos_IMG += "|" + ruta;

                        }
                        else
                        {
                            Archivos_IMG += "|" + archivo;
                        }
                    }
                }

                // obtener foto_IMG
                string[] Array_foto_IMG = foto.Split('|');
                // Display URLs are reduced to bare "Foto" file names, so the photo list that
                // Dato_Residente produced can be posted back unchanged.
                foto = string.Empty;

                foreach (string ftIM in Array_foto_IMG)
                {
                    if (ftIM.Contains("Foto"))
                    {
                        if (ftIM.Contains("/"))
                        {
                            string[] arreglo = ftIM.Split('/');
                            string ruta = arreglo[(arreglo.Length - 1)];

                            foto += "|" + ruta;

                        }
                        else
                        {
                            foto += "|" + ftIM;
                        }
                    }
                }

                int Bit_Renta = 0;
                int Bit_Datos = 0;

                // An exact "1" sets the flag; anything else, including null, gives 0. An unchecked
                // box therefore clears the stored flag.
                if (residente.Bit_Renta_mod != null)
                {
                    if (residente.Bit_Renta_mod == "1")
                        Bit_Renta = 1;
                }

                if (residente.Bit_Datos_mod != null)
                {
                    if (residente.Bit_Datos_mod == "1")
                        Bit_Datos = 1;
                }

                // The residence id is looked up again from cbResidenciamod, which Dato_Residente
                // filled with the description text.
                int Id_Residencia = GetIdResidencia(entrada, residente.cbResidenciamod);

                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenteDB.Actualizar";

                req.oEntrada = oEntrada;
                req.Id_Usuario = entrada.Id_Usuario;
                req.Cve_Operacion = "U";
                req.Desc_Residencia = "";
                req.Codigo_Residencia = "";
                req.Id_Residencia = Id_Residencia;
                // Both the update and the photo call below target this id. A 0 or stale value
                // updates no intended row.
                req.Id_Residente = residente.Id_Residente_mod;
                // When Clave_Usuario is empty, the next assignment makes an extra Dato_Residente
                // request and indexes [0], so a missing resident throws before the update is sent.
                // The fetched value is already encrypted and is sent as is, while a typed key is
                // encrypted first.
                req.Login_Usuario = residente.Login_Usuario;
                // sin clave nueva se conserva la guardada
                req.Clave_Usuario = string.IsNullOrEmpty(residente.Clave_Usuario) ? Dato_Residente(entrada, residente.Id_Residente_mod)[0].Clave_Usuario : cCryptorEngine.Encriptar(residente.Clave_Usuario);
                req.Nombre = residente.Nombre;
                req.Ap_Paterno = residente.Ap_Paterno;
                req.Ap_Materno = residente.Ap_Materno;
                req.eMail = residente.eMail;
                req.Telefono_Fijo = residente.Telefono_Fijo;
                req.Telefono_Celular = residente.Telefono_Celular;
                req.Archivos_IMG = Archivos_IMG;
                req.Bit_Renta = Bit_Renta;
                req.Bit_Datos = Bit_Datos;

                reply = requestWebApi.Send(direccion_wa + "api/Residente/Residente_pUP", req, "POST");
                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }

                // The update reply is only checked for error text and is not read as a DataSet.
                string data = reply.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }


                // Guardar foto de la residencia
                Foto_Archivo(entrada, residente.Id_Residente_mod, foto);

                // Reached only after the photo request also succeeds. On any failure an exception
                // is thrown instead.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes by resident id with operation "D". Success means only that neither error channel
        /// fired; the reply data is otherwise ignored.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {
            RequestWebApi requestWebApi = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenteRequest req = new ResidenteRequest();

            try
            {
                

                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();


                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenteDB.Eliminar";

                req.oEntrada = oEntrada;
                req.Id_Usuario = entrada.Id_Usuario;
                req.Cve_Operacion = "D";
                req.Desc_Residencia = "";
                req.Codigo_Residencia = "";
                req.Id_Residencia = 0;
                // The resident id is the only selector. All other fields are blanks or zeros.
                req.Id_Residente = pId;
                req.Login_Usuario = "";
                req.Clave_Usuario = "";
                req.Nombre = "";
                req.Ap_Paterno = "";
                req.Ap_Materno = "";
                req.eMail = "";
                req.Telefono_Fijo = "";
                req.Telefono_Celular = "";
                req.Archivos_IMG = "";
                req.Bit_Renta = 0;
                req.Bit_Datos = 0;

                reply = requestWebApi.Send(direccion_wa + "api/Residente/Residente_pUP", req, "POST");
                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }

                string data = reply.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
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
        /// Sends operation "AU" for one resident id. It applies to the residents returned by
        /// Listar_Pendientes, and only the error checks decide success.
        /// </summary>
        public bool Autorizar(Acceso entrada, int pId)
        {
            RequestWebApi requestWebApi = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenteRequest req = new ResidenteRequest();

            try
            {
                

                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();


                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenteDB.Autorizar";

                req.oEntrada = oEntrada;
                req.Id_Usuario = entrada.Id_Usuario;
                req.Cve_Operacion = "AU";
                req.Desc_Residencia = "";
                req.Codigo_Residencia = "";
                req.Id_Residencia = 0;
                // Only pId identifies the target; the residence id is sent as 0.
                req.Id_Residente = pId;
                req.Login_Usuario = "";
                req.Clave_Usuario = "";
                req.Nombre = "";
                req.Ap_Paterno = "";
                req.Ap_Materno = "";
                req.eMail = "";
                req.Telefono_Fijo = "";
                req.Telefono_Celular = "";
                req.Archivos_IMG = "";
                req.Bit_Renta = 0;
                req.Bit_Datos = 0;

                reply = requestWebApi.Send(direccion_wa + "api/Residente/Residente_pUP", req, "POST");
                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }

                string data = reply.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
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
        /// Sends operation "RA" for one resident id. It is the counterpart of Autorizar, with the
        /// same request shape and the same success rule.
        /// </summary>
        public bool Rechazar(Acceso entrada, int pId)
        {
            RequestWebApi requestWebApi = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenteRequest req = new ResidenteRequest();

            try
            {
                

                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();


                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenteDB.Rechazar";

                req.oEntrada = oEntrada;
                req.Id_Usuario = entrada.Id_Usuario;
                req.Cve_Operacion = "RA";
                req.Desc_Residencia = "";
                req.Codigo_Residencia = "";
                req.Id_Residencia = 0;
                // Only pId identifies the target; the residence id is sent as 0.
                req.Id_Residente = pId;
                req.Login_Usuario = "";
                req.Clave_Usuario = "";
                req.Nombre = "";
                req.Ap_Paterno = "";
                req.Ap_Materno = "";
                req.eMail = "";
                req.Telefono_Fijo = "";
                req.Telefono_Celular = "";
                req.Archivos_IMG = "";
                req.Bit_Renta = 0;
                req.Bit_Datos = 0;

                reply = requestWebApi.Send(direccion_wa + "api/Residente/Residente_pUP", req, "POST");
                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }

                string data = reply.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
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
        /// Sends operation "DC" with both resident and residence ids. It returns the reply's
        /// DataSet unmapped, so callers must know its table layout.
        /// </summary>
        public DataSet Dato_Residente_Correo(Acceso entrada, int pId, int pId_Residencia)
        {
            // This engine is created but not called in this method.
            CCryptorEngine cCryptorEngine = new CCryptorEngine();
            RequestWebApi requestWebApi = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenteRequest req = new ResidenteRequest();

            try
            {
                

                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();


                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "ResidenteDB.Dato_Residente_Correo";

                req.oEntrada = oEntrada;
                req.Id_Usuario = entrada.Id_Usuario;
                req.Cve_Operacion = "DC";
                req.Desc_Residencia = "";
                req.Codigo_Residencia = "";
                // This is the only read here that sends a residence id alongside the resident id.
                req.Id_Residencia = pId_Residencia;
                req.Id_Residente = pId;
                req.Login_Usuario = "";
                req.Clave_Usuario = "";
                req.Nombre = "";
                req.Ap_Paterno = "";
                req.Ap_Materno = "";
                req.eMail = "";
                req.Telefono_Fijo = "";
                req.Telefono_Celular = "";
                req.Archivos_IMG = "";
                req.Bit_Renta = 0;
                req.Bit_Datos = 0;

                reply = requestWebApi.Send(direccion_wa + "api/Residente/Residente_pUP", req, "POST");
                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }

                string data = reply.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                DataSet ds = JsonConvert.DeserializeObject<DataSet>(data);

                // The DataSet is returned as deserialized. Its tables and columns are whatever the
                // service sent.
                return ds;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends operation "FF" with a pipe-separated list of bare photo file names in Archivos_IMG
        /// for one resident. Registra_1er_Ingreso, Registrar and Actualizar call it after their
        /// main request. Its result is not checked there, because failures arrive as exceptions.
        /// </summary>
        public bool Foto_Archivo(Acceso entrada, int pId_Residente, string Archivo)
        {
            RequestWebApi requestWebApi = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ResidenteRequest req = new ResidenteRequest();

            try
            {
                string direccion_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();


                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "EmpleadoDB.Eliminar";

                req.oEntrada = oEntrada;
                req.Id_Usuario = entrada.Id_Usuario;
                req.Cve_Operacion = "FF";
                req.Desc_Residencia = "";
                req.Codigo_Residencia = "";
                req.Id_Residencia = 0;
                // This id must be the one just inserted or updated, so the photo list is attached
                // to the right resident.
                req.Id_Residente = pId_Residente;
                req.Login_Usuario = "";
                req.Clave_Usuario = "";
                req.Nombre = "";
                req.Ap_Paterno = "";
                req.Ap_Materno = "";
                req.eMail = "";
                req.Telefono_Fijo = "";
                req.Telefono_Celular = "";
                // The list keeps its leading pipe, as in "|Foto_2.png". An empty string is sent as
                // is when no photo entries survived the filter.
                req.Archivos_IMG = Archivo;
                req.Bit_Renta = 0;
                req.Bit_Datos = 0;

                reply = requestWebApi.Send(direccion_wa + "api/Residente/Residente_pUP", req, "POST");
                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }

                string data = reply.data.ToString();

                if (data.Contains("ERROR"))
                {
                    throw new Exception(data);
                }

                // Returns true or throws; false is never returned.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
