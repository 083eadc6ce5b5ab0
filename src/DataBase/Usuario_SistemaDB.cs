/*
 * Wraps a single web API route for system users: every public method fills a
 * Usuario_SistemaRequest with the caller's session data and an operation code, posts it to that
 * route and rejects replies flagged as failed or containing "ERROR". The read methods turn the
 * returned JSON into a DataSet and join its first table with three file tables into
 * Usuario_Sistema objects whose image lists are '|'-joined paths. Registrar and Actualizar reverse
 * that, cutting the lists back to bare file names, resolving puesto and colonia names to ids
 * through ComboDB and encrypting the key. After saving the user row they send the photo list
 * through Foto_Archivo. The class holds no fields, so nothing is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using zallaza.Clases;
using zallaza.Models.Request;
using zallaza.Models;
using Encriptar_DesEncriptar;
using Newtonsoft.Json;
using ClosedXML.Excel;

namespace zallaza.DataBase
{
    /// <summary>
    /// Stateless: each method builds its own RequestWebApi, request objects and crypto engine, so
    /// calls do not depend on one another except through the values callers pass between them, such
    /// as uId_Usuario_mod from Dato_Usuario_Sistema into Actualizar.
    /// </summary>
    public class Usuario_SistemaDB
    {

        /// <summary>
        /// Lists users with operation code "LC" and builds each object the same way as Listar, plus
        /// Texto, which joins the row's Texto_Acceso with the decrypted stored key. Clave_Usuario
        /// itself is returned empty.
        /// </summary>
        public List<Usuario_Sistema> Listar_Caseta(Acceso entrada)
        {
            List<Usuario_Sistema> Usuario_Sistema_Devuelto = new List<Usuario_Sistema>();
            RequestWebApi wa = new RequestWebApi();
            Reply RespuestaWebApi = new Reply();
            EntradaRequest req = new EntradaRequest();
            Usuario_SistemaRequest request = new Usuario_SistemaRequest();
            // Used only to decrypt each row's Clave_Usuario into the Texto field.
            CCryptorEngine p = new CCryptorEngine();
            //
            string urlp;

            // Every failure inside, including a missing config key (ToString on a null setting
            // throws), reaches the caller as a plain Exception carrying only the message; the
            // original exception type and stack trace are not kept.
            try
            {
                //Parametros usados por la aplicación cliente
                urlp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Usuario_SistemaRequest
                req.Id_Ambiente = 1;
                // The caller's Usuario and Clave travel in the header of every request;
                // Id_Ambiente and Aplicacion are fixed at 1 and Equipo at "WEB" in every method of
                // the class.
                req.Usuario = entrada.Usuario;
                req.Clave = entrada.Clave;
                req.Aplicacion = 1;
                req.Equipo = "WEB";
                // Sesion carries the caller's connection number from the Acceso object.
                req.Sesion = entrada.Id_Num_cnxSesion;
                req.Pantalla = "Usuario_SistemaDB.Listar";
                request.oEntrada = req;
                request.Id_Usuario = entrada.Id_Usuario;
                // Only the operation code tells the endpoint what to do. The remaining fields get
                // neutral values (0, false, "") because one request shape serves every operation.
                request.Cve_Operacion = "LC";
                request.uId_Usuario = 0;
                request.Login_Usuario = "";
                request.Clave_Usuario = "";
                request.Bit_Admin_Gral = false;
                request.Bit_Admin_Col = false;
                request.Bit_Residente = false;
                request.Bit_Caseta = false;
                request.Nombre = "";
                request.Ap_Paterno = "";
                request.Ap_Materno = "";
                request.eMail = "";
                request.Telefono_Fijo = "";
                request.Telefono_Celular = "";
                request.Id_Cnsc_Puesto = 0;
                request.Id_Colonia = 0;
                request.Archivos_IMG = "";
                // The base address and the route are joined with no separator added, so the
                // Direccion_wa setting must end with '/' for the route to form.
                RespuestaWebApi = wa.Send(urlp + "api/Usuario_Sistema/Usuario_Sistema_pUP", request, "POST");
                //Reply
                if (RespuestaWebApi.result == 0)
                {
                    // A result of 0 marks a failed call, and the API's message becomes the
                    // exception text.
                    throw new Exception(RespuestaWebApi.message);
                }
                // If data is null, ToString throws here, and the catch below turns that into a
                // plain Exception.
                string rs = RespuestaWebApi.data.ToString();
                // This is a case-sensitive substring test on the whole serialized reply, so
                // "ERROR" anywhere, even inside a field value, aborts the listing, while "error"
                // in lowercase passes.
                if (rs.Contains("ERROR"))
                {
                    throw new Exception(rs);
                }
                // The reply must hold at least four tables, read by position: 0 users, 1 user
                // files, 2 photos, 3 a single archive file. Fewer tables make Tables[n] throw.
                DataSet dataSet = JsonConvert.DeserializeObject<DataSet>(rs);
                //
                string path = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                //
                foreach (DataRow r in dataSet.Tables[0].Rows)
                {
                    // The parent key column is uId_Usuario, while the child tables use Id_Usuario;
                    // a DBNull in either makes Convert.ToInt32 throw.
                    int Id_Usuario = Convert.ToInt32(r["uId_Usuario"]);
                    // These locals are reset for each user, so file lists never carry over from
                    // one user to the next.
                    string Foto = string.Empty;
                    string Archivos_IMG = string.Empty;
                    string Archivo = string.Empty;
                    string foto_IMG_add = string.Empty;
                    // Set back to true before the archive scan, so both the photo scan and the
                    // archive scan take only their first match.
                    bool bfirst = true;
                    //
                    //Archivos_IMG Usuario
                    foreach (DataRow rr in dataSet.Tables[1].Rows)
                    {
                        // Each user triggers a full scan of every child table, so the work grows
                        // with users times file rows.
                        if (Id_Usuario == Convert.ToInt32(rr["Id_Usuario"]))
                        {
                            // Each match is appended as "|" + path + Ruta_Archivo. With path
                            // "img/" and rows "a.png", "b.png" the result is
                            // "|img/a.png|img/b.png"; no match leaves "". The leading '|' yields
                            // an empty first piece when split, and Registrar and Actualizar drop
                            // it through their content filter.
                            Archivos_IMG = Archivos_IMG + "|" + path + rr["Ruta_Archivo"].ToString();
                        }
                    }
                    //Archivos_IMG Foto
                    foreach (DataRow rr in dataSet.Tables[2].Rows)
                    {
                        // Every matching photo joins foto_IMG_add; only the first one in table
                        // order also becomes Foto.
                        if (Id_Usuario == Convert.ToInt32(rr["Id_Usuario"]))
                        {
                            foto_IMG_add = foto_IMG_add + "|" + path + rr["Ruta_Archivo"].ToString();
                            //
                            if (bfirst)
                            {
                                // The first matching row in table order is the displayed picture,
                                // with the configured path in front.
                                Foto = path + rr["Ruta_Archivo"].ToString();
                                bfirst = false;
                            }
                        }
                    }

                    // With no photo row for this user, Foto falls back to No_Foto_256.png under
                    // the same configured path, so it is never empty here.
                    if (Foto.Length == 0)
                    {
                        string fileName = "No_Foto_256.png";
                        Foto = path + fileName;
                    }
                    //Archivo
                    bfirst = true;
                    // Only the first matching row of table 3 sets Archivo; later matches are
                    // skipped, and with no match Archivo stays "".
                    foreach (DataRow rr in dataSet.Tables[3].Rows)
                    {
                        if (Id_Usuario == Convert.ToInt32(rr["Id_Usuario"]))
                        {
                            if (bfirst)
                            {
                                Archivo = path + rr["Ruta_Archivo"].ToString();
                                bfirst = false;
                            }

                        }
                    }
                    //
                    //
                    string Desc_Clave_Usuario;
                    string Texto;
                    // Example: Texto_Acceso "Acceso: " and a stored key that decrypts to "abc"
                    // give Texto "Acceso: abc".
                    Desc_Clave_Usuario = p.Desencriptar(r["Clave_Usuario"].ToString());
                    Texto = r["Texto_Acceso"].ToString() + Desc_Clave_Usuario;
                    //
                    //
                    Usuario_Sistema Usuario_Sistema_ = new Usuario_Sistema()
                    {
                        uId_Usuario = Convert.ToInt32(r["uId_Usuario"]),
                        Login_Usuario = r["Login_Usuario"].ToString(),
                        Clave_Usuario = string.Empty,
                        Bit_Admin_Gral = Convert.ToBoolean(r["Bit_Admin_Gral"]),
                        Bit_Admin_Col = Convert.ToBoolean(r["Bit_Admin_Col"]),
                        Bit_Residente = Convert.ToBoolean(r["Bit_Residente"]),
                        Bit_Caseta = Convert.ToBoolean(r["Bit_Caseta"]),
                        Nombre = r["Nombre"].ToString(),
                        Ap_Paterno = r["Ap_Paterno"].ToString(),
                        Ap_Materno = r["Ap_Materno"].ToString(),
                        eMail = r["eMail"].ToString(),
                        Telefono_Fijo = r["Telefono_Fijo"].ToString(),
                        Telefono_Celular = r["Telefono_Celular"].ToString(),
                        cbPuestoadd = r["Nom_Puesto"].ToString(),
                        cbPuestomod = r["Nom_Puesto"].ToString(),
                        cbColoniaadd = r["Nom_Colonia"].ToString(),
                        cbColoniamod = r["Nom_Colonia"].ToString(),
                        Archivos_IMG_add = Archivos_IMG,
                        Archivos_IMG_mod = Archivos_IMG,
                        Archivo = Archivo,
                        Foto = Foto,
                        foto_IMG_add = foto_IMG_add,
                        foto_IMG_mod = foto_IMG_add,
                        Texto = Texto
                    };
                    // The add and mod variants of puesto, colonia, file list and photo list
                    // receive identical copies, so either form reads the same starting values.
                    Usuario_Sistema_Devuelto.Add(Usuario_Sistema_);
                }



                //
                return Usuario_Sistema_Devuelto;
            }
            catch (Exception ex)
            {
                // Rethrows with the message only; see the note on the try block above.
                throw new Exception(ex.Message);
            }

        }
        /// <summary>
        /// Lists users with operation code "L" and builds each object like Listar_Caseta. It does
        /// not decrypt the key or fill Texto, and Clave_Usuario stays empty.
        /// </summary>
        public List<Usuario_Sistema> Listar(Acceso entrada)
        {
            List<Usuario_Sistema> Usuario_Sistema_Devuelto = new List<Usuario_Sistema>();
            RequestWebApi wa = new RequestWebApi();
            Reply RespuestaWebApi = new Reply();
            EntradaRequest req = new EntradaRequest();
            Usuario_SistemaRequest request = new Usuario_SistemaRequest();
            CCryptorEngine p = new CCryptorEngine();
            //
            string urlp;

            try
            {
                //Parametros usados por la aplicación cliente
                urlp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Usuario_SistemaRequest
                req.Id_Ambiente = 1;
                req.Usuario = entrada.Usuario;
                req.Clave = entrada.Clave;
                req.Aplicacion = 1;
                req.Equipo = "WEB";
                req.Sesion = entrada.Id_Num_cnxSesion;
                req.Pantalla = "Usuario_SistemaDB.Listar";
                request.oEntrada = req;
                request.Id_Usuario = entrada.Id_Usuario;
                // Operation code "L"; uId_Usuario is 0 because the whole list is requested.
                request.Cve_Operacion = "L";
                request.uId_Usuario = 0;
                request.Login_Usuario = "";
                request.Clave_Usuario = "";
                request.Bit_Admin_Gral = false;
                request.Bit_Admin_Col = false;
                request.Bit_Residente = false;
                request.Bit_Caseta = false;
                request.Nombre = "";
                request.Ap_Paterno = "";
                request.Ap_Materno = "";
                request.eMail = "";
                request.Telefono_Fijo = "";
                request.Telefono_Celular = "";
                request.Id_Cnsc_Puesto = 0;
                request.Id_Colonia = 0;
                request.Archivos_IMG = "";
                RespuestaWebApi = wa.Send(urlp + "api/Usuario_Sistema/Usuario_Sistema_pUP", request, "POST");
                //Reply
                if (RespuestaWebApi.result == 0)
                {
                    throw new Exception(RespuestaWebApi.message);
                }
                // Same failure rules as Listar_Caseta: result 0 or "ERROR" in the serialized data
                // throws.
                string rs = RespuestaWebApi.data.ToString();
                if (rs.Contains("ERROR"))
                {
                    throw new Exception(rs);
                }
                // Tables are read by position, and at least four are needed or the indexer throws.
                DataSet dataSet = JsonConvert.DeserializeObject<DataSet>(rs);
                //
                string path = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                //
                foreach (DataRow r in dataSet.Tables[0].Rows)
                {
                    int Id_Usuario = Convert.ToInt32(r["uId_Usuario"]);
                    string Foto = string.Empty;
                    string Archivos_IMG = string.Empty;
                    string Archivo = string.Empty;
                    string foto_IMG_add = string.Empty;
                    bool bfirst = true;
                    //
                    //Archivos_IMG
                    foreach (DataRow rr in dataSet.Tables[1].Rows)
                    {
                        if (Id_Usuario == Convert.ToInt32(rr["Id_Usuario"]))
                        {
                            // Builds "|path/file" entries per matching row, e.g. "|img/a.png" for
                            // path "img/" and file "a.png".
                            Archivos_IMG = Archivos_IMG + "|" + path+rr["Ruta_Archivo"].ToString();
                        }
                    }
                    //Foto
                    foreach (DataRow rr in dataSet.Tables[2].Rows)
                    {
                        if (Id_Usuario == Convert.ToInt32(rr["Id_Usuario"]))
                        {
                            // All matching photos are joined; the first one also sets Foto below.
                            foto_IMG_add = foto_IMG_add + "|" +path+ rr["Ruta_Archivo"].ToString();
                            //
                            if (bfirst)
                            {
                                Foto = path+rr["Ruta_Archivo"].ToString();
                                bfirst = false;
                            }
                        }
                    }

                    // Missing photo rows give the No_Foto_256.png placeholder under the configured
                    // path.
                    if (Foto.Length == 0)
                    {
                        string fileName = "No_Foto_256.png";
                        Foto = path + fileName;
                    }
                    //Archivo
                    bfirst = true;
                    // Only the first matching row of table 3 is kept as Archivo.
                    foreach (DataRow rr in dataSet.Tables[3].Rows)
                    {
                        if (Id_Usuario == Convert.ToInt32(rr["Id_Usuario"]))
                        {
                            if (bfirst)
                            {
                                Archivo = path+rr["Ruta_Archivo"].ToString();
                                bfirst = false;
                            }

                        }
                    }
                    //
                    //
                    Usuario_Sistema Usuario_Sistema_ = new Usuario_Sistema()
                    {
                        uId_Usuario = Convert.ToInt32(r["uId_Usuario"]),
                        Login_Usuario = r["Login_Usuario"].ToString(),
                        Clave_Usuario = string.Empty,
                        Bit_Admin_Gral = Convert.ToBoolean(r["Bit_Admin_Gral"]),
                        Bit_Admin_Col = Convert.ToBoolean(r["Bit_Admin_Col"]),
                        Bit_Residente = Convert.ToBoolean(r["Bit_Residente"]),
                        Bit_Caseta = Convert.ToBoolean(r["Bit_Caseta"]),
                        Nombre = r["Nombre"].ToString(),
                        Ap_Paterno = r["Ap_Paterno"].ToString(),
                        Ap_Materno = r["Ap_Materno"].ToString(),
                        eMail = r["eMail"].ToString(),
                        Telefono_Fijo = r["Telefono_Fijo"].ToString(),
                        Telefono_Celular = r["Telefono_Celular"].ToString(),
                        cbPuestoadd = r["Nom_Puesto"].ToString(),
                        cbPuestomod = r["Nom_Puesto"].ToString(),
                        cbColoniaadd = r["Nom_Colonia"].ToString(),
                        cbColoniamod = r["Nom_Colonia"].ToString(),
                        Archivos_IMG_add = Archivos_IMG,
                        Archivos_IMG_mod = Archivos_IMG,
                        Archivo = Archivo,
                        Foto = Foto,
                        foto_IMG_add = foto_IMG_add,
                        foto_IMG_mod = foto_IMG_add
                    };
                    // One object per row of table 0; an empty table 0 returns an empty list.
                    Usuario_Sistema_Devuelto.Add(Usuario_Sistema_);
                }



                //
                return Usuario_Sistema_Devuelto;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }
        /// <summary>
        /// Fetches the user with id pId using operation "LP" and returns every row of table 0 as a
        /// list, which is empty when nothing matches. Unlike the list methods, it puts the
        /// decrypted key in Clave_Usuario and copies the id into uId_Usuario_mod, which Actualizar
        /// later sends as the id to update.
        /// </summary>
        public List<Usuario_Sistema> Dato_Usuario_Sistema(Acceso entrada,int pId)
        {
            List<Usuario_Sistema> Usuario_Sistema_Devuelto = new List<Usuario_Sistema>();
            RequestWebApi wa = new RequestWebApi();
            Reply RespuestaWebApi = new Reply();
            EntradaRequest req = new EntradaRequest();
            Usuario_SistemaRequest request = new Usuario_SistemaRequest();
            CCryptorEngine p = new CCryptorEngine();
            //
            string urlp;

            try
            {
                //Parametros usados por la aplicación cliente
                urlp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Usuario_SistemaRequest
                req.Id_Ambiente = 1;
                req.Usuario = entrada.Usuario;
                req.Clave = entrada.Clave;
                req.Aplicacion = 1;
                req.Equipo = "WEB";
                req.Sesion = entrada.Id_Num_cnxSesion;
                req.Pantalla = "Usuario_SistemaDB.Dato_Usuario_Sistema";
                request.oEntrada = req;
                request.Id_Usuario = entrada.Id_Usuario;
                request.Cve_Operacion = "LP";
                // The requested user id goes in uId_Usuario; the header's Id_Usuario is still the
                // caller's own id.
                request.uId_Usuario = pId;
                request.Login_Usuario = "";
                request.Clave_Usuario = "";
                request.Bit_Admin_Gral = false;
                request.Bit_Admin_Col = false;
                request.Bit_Residente = false;
                request.Bit_Caseta = false;
                request.Nombre = "";
                request.Ap_Paterno = "";
                request.Ap_Materno = "";
                request.eMail = "";
                request.Telefono_Fijo = "";
                request.Telefono_Celular = "";
                request.Id_Cnsc_Puesto = 0;
                request.Id_Colonia = 0;
                request.Archivos_IMG = "";
                RespuestaWebApi = wa.Send(urlp + "api/Usuario_Sistema/Usuario_Sistema_pUP", request, "POST");
                //Reply
                if (RespuestaWebApi.result == 0)
                {
                    throw new Exception(RespuestaWebApi.message);
                }
                // Same failure rules as the list methods: result 0 or "ERROR" in the data throws.
                string rs = RespuestaWebApi.data.ToString();
                if (rs.Contains("ERROR"))
                {
                    throw new Exception(rs);
                }
                // At least four tables are needed, read by position as in Listar.
                DataSet dataSet = JsonConvert.DeserializeObject<DataSet>(rs);
                //
                string path = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                //
                foreach (DataRow r in dataSet.Tables[0].Rows)
                {
                    int Id_Usuario = Convert.ToInt32(r["uId_Usuario"]);
                    string Foto = string.Empty;
                    string Archivos_IMG = string.Empty;
                    string Archivo = string.Empty;
                    string foto_IMG_add = string.Empty;
                    bool bfirst = true;
                    //
                    //Archivos_IMG
                    foreach (DataRow rr in dataSet.Tables[1].Rows)
                    {
                        if (Id_Usuario == Convert.ToInt32(rr["Id_Usuario"]))
                        {
                            // Joined "|path/file" entries for this user's files, empty when none
                            // match.
                            Archivos_IMG = Archivos_IMG + "|" +path+ rr["Ruta_Archivo"].ToString();
                        }
                    }
                    //Foto
                    foreach (DataRow rr in dataSet.Tables[2].Rows)
                    {
                        if (Id_Usuario == Convert.ToInt32(rr["Id_Usuario"]))
                        {
                            // Every matching photo joins foto_IMG_add, and the first also becomes
                            // Foto.
                            foto_IMG_add = foto_IMG_add + "|" +path+ rr["Ruta_Archivo"].ToString();
                            //
                            if (bfirst)
                            {
                                Foto = path + rr["Ruta_Archivo"].ToString();
                                bfirst = false;
                            }
                        }
                    }

                    // No photo row means Foto gets the placeholder under the configured path.
                    if (Foto.Length == 0)
                    {
                        string fileName = "No_Foto_256.png";
                        Foto = path + fileName;
                    }
                    //Archivo
                    bfirst = true;
                    // Only the first matching archive row is used.
                    foreach (DataRow rr in dataSet.Tables[3].Rows)
                    {
                        if (Id_Usuario == Convert.ToInt32(rr["Id_Usuario"]))
                        {
                            if (bfirst)
                            {
                                Archivo = path+rr["Ruta_Archivo"].ToString();
                                bfirst = false;
                            }

                        }
                    }
                    //
                    //
                    string Desc_Clave_Usuario;
                    // The stored key is decrypted so the edit form receives it in plain text;
                    // Actualizar encrypts it again before sending.
                    Desc_Clave_Usuario = p.Desencriptar(r["Clave_Usuario"].ToString());
                    //
                    //
                    Usuario_Sistema Usuario_Sistema_ = new Usuario_Sistema()
                    {
                        uId_Usuario = Convert.ToInt32(r["uId_Usuario"]),
                        uId_Usuario_mod = Convert.ToInt32(r["uId_Usuario"]),
                        Login_Usuario = r["Login_Usuario"].ToString(),
                        Clave_Usuario = Desc_Clave_Usuario,
                        Bit_Admin_Gral = Convert.ToBoolean(r["Bit_Admin_Gral"]),
                        Bit_Admin_Col = Convert.ToBoolean(r["Bit_Admin_Col"]),
                        Bit_Residente = Convert.ToBoolean(r["Bit_Residente"]),
                        Bit_Caseta = Convert.ToBoolean(r["Bit_Caseta"]),
                        Nombre = r["Nombre"].ToString(),
                        Ap_Paterno = r["Ap_Paterno"].ToString(),
                        Ap_Materno = r["Ap_Materno"].ToString(),
                        eMail = r["eMail"].ToString(),
                        Telefono_Fijo = r["Telefono_Fijo"].ToString(),
                        Telefono_Celular = r["Telefono_Celular"].ToString(),
                        cbPuestoadd = r["Nom_Puesto"].ToString(),
                        cbPuestomod = r["Nom_Puesto"].ToString(),
                        cbColoniaadd = r["Nom_Colonia"].ToString(),
                        cbColoniamod = r["Nom_Colonia"].ToString(),
                        Archivos_IMG_add = Archivos_IMG,
                        Archivos_IMG_mod = Archivos_IMG,
                        Archivo = Archivo,
                        Foto = Foto,
                        foto_IMG_add = foto_IMG_add,
                        foto_IMG_mod = foto_IMG_add
                    };
                    // One object per row of table 0; both the add and mod fields are filled alike.
                    Usuario_Sistema_Devuelto.Add(Usuario_Sistema_);
                }
                //
                return Usuario_Sistema_Devuelto;
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }

        }
        /// <summary>
        /// Fetches one user with operation "LPC" and builds the same fields as
        /// Dato_Usuario_Sistema, with one difference in Foto: it keeps the raw Ruta_Archivo without
        /// the path and gets no placeholder, so Foto is "" when no photo row matches.
        /// </summary>
        public List<Usuario_Sistema> Dato_Usuario_Sistema_Caseta(Acceso entrada, int pId)
        {
            List<Usuario_Sistema> Usuario_Sistema_Devuelto = new List<Usuario_Sistema>();
            RequestWebApi wa = new RequestWebApi();
            Reply RespuestaWebApi = new Reply();
            EntradaRequest req = new EntradaRequest();
            Usuario_SistemaRequest request = new Usuario_SistemaRequest();
            CCryptorEngine p = new CCryptorEngine();
            //
            string urlp;

            try
            {
                //Parametros usados por la aplicación cliente
                urlp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Usuario_SistemaRequest
                req.Id_Ambiente = 1;
                req.Usuario = entrada.Usuario;
                req.Clave = entrada.Clave;
                req.Aplicacion = 1;
                req.Equipo = "WEB";
                req.Sesion = entrada.Id_Num_cnxSesion;
                req.Pantalla = "Usuario_SistemaDB.Dato_Usuario_Sistema";
                request.oEntrada = req;
                request.Id_Usuario = entrada.Id_Usuario;
                // Operation code "LPC"; uId_Usuario carries the requested id pId.
                request.Cve_Operacion = "LPC";
                request.uId_Usuario = pId;
                request.Login_Usuario = "";
                request.Clave_Usuario = "";
                request.Bit_Admin_Gral = false;
                request.Bit_Admin_Col = false;
                request.Bit_Residente = false;
                request.Bit_Caseta = false;
                request.Nombre = "";
                request.Ap_Paterno = "";
                request.Ap_Materno = "";
                request.eMail = "";
                request.Telefono_Fijo = "";
                request.Telefono_Celular = "";
                request.Id_Cnsc_Puesto = 0;
                request.Id_Colonia = 0;
                request.Archivos_IMG = "";
                RespuestaWebApi = wa.Send(urlp + "api/Usuario_Sistema/Usuario_Sistema_pUP", request, "POST");
                //Reply
                if (RespuestaWebApi.result == 0)
                {
                    throw new Exception(RespuestaWebApi.message);
                }
                // Same failure rules: result 0 or "ERROR" in the data throws.
                string rs = RespuestaWebApi.data.ToString();
                if (rs.Contains("ERROR"))
                {
                    throw new Exception(rs);
                }
                // At least four tables are needed, read by position.
                DataSet dataSet = JsonConvert.DeserializeObject<DataSet>(rs);
                //
                string path = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                //
                foreach (DataRow r in dataSet.Tables[0].Rows)
                {
                    int Id_Usuario = Convert.ToInt32(r["uId_Usuario"]);
                    string Foto = string.Empty;
                    string Archivos_IMG = string.Empty;
                    string Archivo = string.Empty;
                    string foto_IMG_add = string.Empty;
                    bool bfirst = true;
                    //
                    //Archivos_IMG
                    foreach (DataRow rr in dataSet.Tables[1].Rows)
                    {
                        if (Id_Usuario == Convert.ToInt32(rr["Id_Usuario"]))
                        {
                            // Joined "|path/file" entries for this user's files.
                            Archivos_IMG = Archivos_IMG + "|" +path+ rr["Ruta_Archivo"].ToString();
                        }
                    }
                    //Foto
                    foreach (DataRow rr in dataSet.Tables[2].Rows)
                    {
                        if (Id_Usuario == Convert.ToInt32(rr["Id_Usuario"]))
                        {
                            // foto_IMG_add entries do get the configured path, unlike Foto below.
                            foto_IMG_add = foto_IMG_add + "|" + path+rr["Ruta_Archivo"].ToString();
                            //
                            if (bfirst)
                            {
                                // Example: with path "img/" and first photo "f.jpg", foto_IMG_add
                                // is "|img/f.jpg" while Foto is just "f.jpg".
                                Foto = rr["Ruta_Archivo"].ToString();
                                bfirst = false;
                            }
                        }
                    }
                    //Archivo
                    bfirst = true;
                    // Only the first matching archive row is used, with the path in front.
                    foreach (DataRow rr in dataSet.Tables[3].Rows)
                    {
                        if (Id_Usuario == Convert.ToInt32(rr["Id_Usuario"]))
                        {
                            if (bfirst)
                            {
                                Archivo = path+rr["Ruta_Archivo"].ToString();
                                bfirst = false;
                            }

                        }
                    }
                    //
                    //
                    string Desc_Clave_Usuario;
                    // Decrypted key returned in Clave_Usuario, as in Dato_Usuario_Sistema.
                    Desc_Clave_Usuario = p.Desencriptar(r["Clave_Usuario"].ToString());
                    //
                    //
                    Usuario_Sistema Usuario_Sistema_ = new Usuario_Sistema()
                    {
                        uId_Usuario = Convert.ToInt32(r["uId_Usuario"]),
                        uId_Usuario_mod = Convert.ToInt32(r["uId_Usuario"]),
                        Login_Usuario = r["Login_Usuario"].ToString(),
                        Clave_Usuario = Desc_Clave_Usuario,
                        Bit_Admin_Gral = Convert.ToBoolean(r["Bit_Admin_Gral"]),
                        Bit_Admin_Col = Convert.ToBoolean(r["Bit_Admin_Col"]),
                        Bit_Residente = Convert.ToBoolean(r["Bit_Residente"]),
                        Bit_Caseta = Convert.ToBoolean(r["Bit_Caseta"]),
                        Nombre = r["Nombre"].ToString(),
                        Ap_Paterno = r["Ap_Paterno"].ToString(),
                        Ap_Materno = r["Ap_Materno"].ToString(),
                        eMail = r["eMail"].ToString(),
                        Telefono_Fijo = r["Telefono_Fijo"].ToString(),
                        Telefono_Celular = r["Telefono_Celular"].ToString(),
                        cbPuestoadd = r["Nom_Puesto"].ToString(),
                        cbPuestomod = r["Nom_Puesto"].ToString(),
                        cbColoniaadd = r["Nom_Colonia"].ToString(),
                        cbColoniamod = r["Nom_Colonia"].ToString(),
                        Archivos_IMG_add = Archivos_IMG,
                        Archivos_IMG_mod = Archivos_IMG,
                        Archivo = Archivo,
                        Foto = Foto,
                        foto_IMG_add = foto_IMG_add,
                        foto_IMG_mod = foto_IMG_add
                    };
                    // One object per row of table 0; an empty table gives an empty list.
                    Usuario_Sistema_Devuelto.Add(Usuario_Sistema_);
                }
                //
                return Usuario_Sistema_Devuelto;
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Fetches the full puesto list through ComboDB on every call and returns the IdCombo of
        /// the first entry whose DescCombo equals the name exactly (case-sensitive). It returns 0
        /// when no entry matches.
        /// </summary>
        private int GetIdPuesto(Acceso entrada, string Nom_Puesto)
        {
            ComboDB _ComboDB = new ComboDB();
            List<Combo> _ListCombo = _ComboDB.Listar_Puesto(entrada);
            // List.Find returns the first match or null; a duplicate description resolves to the
            // earlier entry.
            Combo p = _ListCombo.Find(x => x.DescCombo == Nom_Puesto);

            if (p != null)
            {
                return Convert.ToInt32(p.IdCombo);
            }
            return 0;
        }
        /// <summary>
        /// Same as GetIdPuesto for colonias: a full list fetch per call, an exact case-sensitive
        /// match on DescCombo, and 0 when nothing matches.
        /// </summary>
        private int GetIdColonia(Acceso entrada, string Nom_Colonia)
        {
            ComboDB _ComboDB = new ComboDB();
            List<Combo> _ListCombo = _ComboDB.Listar_Colonia(entrada);
            // First exact match wins; null when none.
            Combo p = _ListCombo.Find(x => x.DescCombo == Nom_Colonia);

            if (p != null)
            {
                return Convert.ToInt32(p.IdCombo);
            }
            return 0;
        }
        /// <summary>
        /// Inserts a user with operation "I", then sends the photo names for the new id through
        /// Foto_Archivo. The new id is written into the ref parameter as soon as the insert reply
        /// is parsed, so a caller that catches a later Foto_Archivo failure still sees it.
        /// </summary>
        public bool Registrar(Acceso entrada, Usuario_Sistema usuario_sistema, ref int Id_Usuario)
        {
            RequestWebApi wa = new RequestWebApi();
            Reply RespuestaWebApi = new Reply();
            EntradaRequest req = new EntradaRequest();
            Usuario_SistemaRequest request = new Usuario_SistemaRequest();
            CCryptorEngine p = new CCryptorEngine();
            // Records the incoming object before any checks run, so even rejected input is logged.
            LogClaseObjeto _LogClaseObjeto = new LogClaseObjeto();
            string urlp;
            //

            try
            {
                //TESTIGO
                _LogClaseObjeto.TestigoObjeto(usuario_sistema, entrada.Usuario, "EI : Usuario_SistemaDB/Registrar");

                //Archivos

                string Archivos_IMG = string.Empty;
                // Both lists default to "" so the Split calls below never see null.
                string foto_IMG_add = string.Empty;

                if (usuario_sistema.Archivos_IMG_add != null)
                    Archivos_IMG = usuario_sistema.Archivos_IMG_add;

                if (usuario_sistema.foto_IMG_add != null)
                    foto_IMG_add = usuario_sistema.foto_IMG_add;

                // With no separate photo list, the general file list is reused and its "Foto"
                // entries are picked out below.
                if (foto_IMG_add.Length == 0)
                    foto_IMG_add = Archivos_IMG;



                // Example: "|img/User_7.png|img/Foto_7.jpg|img/doc.pdf" splits into "",
                // "img/User_7.png", "img/Foto_7.jpg" and "img/doc.pdf". Only pieces containing
                // "User" (case-sensitive) survive, giving "|User_7.png".
                string[] path = Archivos_IMG.Split('|');
                Archivos_IMG = "";
                foreach (string p1 in path)
                {
                    // The empty first piece and every entry without "User" are dropped here.
                    if (p1.Contains("User"))
                    {
                        // Only '/' is treated as a folder separator; an entry using backslashes is
                        // kept whole.
                        if (p1.Contains("/"))
                        {
                            string[] nomFile = p1.Split('/');
                            // The last segment after the final '/' is the bare file name.
                            string nomFile2 = nomFile[nomFile.Length - 1];
                            Archivos_IMG = Archivos_IMG + "|" + nomFile2;
                        }
                        else
                        {
                            Archivos_IMG = Archivos_IMG + "|" + p1;
                        }
                    }
                }
                //
                string[] path2 = foto_IMG_add.Split('|');
                // The same filter for photos, keyed on "Foto": with the example list above, the
                // result is "|Foto_7.jpg".
                foto_IMG_add = "";
                foreach (string p1 in path2)
                {
                    if (p1.Contains("Foto"))
                    {
                        if (p1.Contains("/"))
                        {
                            string[] nomFile = p1.Split('/');
                            string nomFile2 = nomFile[nomFile.Length - 1];
                            foto_IMG_add = foto_IMG_add + "|" + nomFile2;
                        }
                        else
                        {
                            foto_IMG_add = foto_IMG_add + "|" + p1;
                        }
                    }
                }
                //---
                string Clave_Usuario = string.Empty;
                // The submitted key is encrypted before it is sent; the read methods return it
                // decrypted.
                Clave_Usuario = p.Encriptar(usuario_sistema.Clave_Usuario);
                //
                //
                if (usuario_sistema.radios_g1 == null)
                {
                    // A missing role choice aborts before the puesto and colonia lookups and
                    // before the insert request.
                    throw new Exception("Favor de seleccionar una opción");
                }
                int nPuesto = 0;
                int nColonia = 0;


                // A null name skips the lookup and leaves 0; a name with no match also ends as 0
                // through GetIdPuesto.
                if (usuario_sistema.cbPuestoadd != null)
                    nPuesto = GetIdPuesto(entrada, usuario_sistema.cbPuestoadd);

                if (usuario_sistema.cbColoniaadd != null)
                    nColonia = GetIdColonia(entrada, usuario_sistema.cbColoniaadd);

                // Only the flag matching the choice is set to true; flags already true on the
                // incoming object stay true, and a value outside "1" to "4" changes none.
                if (usuario_sistema.radios_g1 == "1")
                    usuario_sistema.Bit_Admin_Gral = true;
                if (usuario_sistema.radios_g1 == "2")
                    usuario_sistema.Bit_Admin_Col = true;
                if (usuario_sistema.radios_g1 == "3")
                    usuario_sistema.Bit_Residente = true;
                if (usuario_sistema.radios_g1 == "4")
                    usuario_sistema.Bit_Caseta = true;
                //Parametros usados por la aplicación cliente
                urlp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Usuario_SistemaRequest
                req.Id_Ambiente = 1;
                req.Usuario = entrada.Usuario;
                req.Clave = entrada.Clave;
                req.Aplicacion = 1;
                req.Equipo = "WEB";
                req.Sesion = entrada.Id_Num_cnxSesion;
                req.Pantalla = "Usuario_SistemaDB.Registrar";
                request.oEntrada = req;
                request.Id_Usuario = entrada.Id_Usuario;
                // Operation "I" with uId_Usuario 0; the id of the new row is read from the reply.
                request.Cve_Operacion = "I";
                request.uId_Usuario = 0;
                request.Login_Usuario = usuario_sistema.Login_Usuario;
                request.Clave_Usuario = Clave_Usuario;
                request.Bit_Admin_Gral = usuario_sistema.Bit_Admin_Gral;
                request.Bit_Admin_Col = usuario_sistema.Bit_Admin_Col;
                request.Bit_Residente = usuario_sistema.Bit_Residente;
                request.Bit_Caseta = usuario_sistema.Bit_Caseta;
                request.Nombre = usuario_sistema.Nombre;
                request.Ap_Paterno = usuario_sistema.Ap_Paterno;
                request.Ap_Materno = usuario_sistema.Ap_Materno;
                request.eMail = usuario_sistema.eMail;
                request.Telefono_Fijo = usuario_sistema.Telefono_Fijo;
                request.Telefono_Celular = usuario_sistema.Telefono_Celular;
                request.Id_Cnsc_Puesto = nPuesto;
                request.Id_Colonia = nColonia;
                // Only the cleaned "User" file names go with the insert; photo names are sent
                // separately once the id is known.
                request.Archivos_IMG = Archivos_IMG;
                RespuestaWebApi = wa.Send(urlp + "api/Usuario_Sistema/Usuario_Sistema_pUP", request, "POST");
                //Reply
                if (RespuestaWebApi.result == 0)
                {
                    throw new Exception(RespuestaWebApi.message);
                }
                string rs = RespuestaWebApi.data.ToString();
                if (rs.Contains("ERROR"))
                {
                    throw new Exception(rs);
                }
                // The new id is read from the first row of table 0; an empty table or a DBNull id
                // throws after the row was already inserted.
                DataSet dataSet = JsonConvert.DeserializeObject<DataSet>(rs);
                //
                Id_Usuario = Convert.ToInt32(dataSet.Tables[0].Rows[0]["Id_Usuario"]);

                // Must run after the insert, since it needs the id the reply returned.
                // Foto_Archivo either returns true or throws, so its result needs no check; an
                // empty photo list is still sent.
                bool result = Foto_Archivo(entrada, Id_Usuario, foto_IMG_add);
                //
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Updates the user whose id is in uId_Usuario_mod with operation "U", reading the _mod
        /// variants of the file lists, role choice, puesto and colonia. It then resends the photo
        /// names through Foto_Archivo for that same id.
        /// </summary>
        public bool Actualizar(Acceso entrada, Usuario_Sistema usuario_sistema)
        {
            RequestWebApi wa = new RequestWebApi();
            Reply RespuestaWebApi = new Reply();
            EntradaRequest req = new EntradaRequest();
            Usuario_SistemaRequest request = new Usuario_SistemaRequest();
            CCryptorEngine p = new CCryptorEngine();
            // The incoming object is logged before validation, as in Registrar.
            LogClaseObjeto _LogClaseObjeto = new LogClaseObjeto();
            string urlp;
            //

            try
            {
                //TESTIGO
                _LogClaseObjeto.TestigoObjeto(usuario_sistema, entrada.Usuario, "EI : Usuario_SistemaDB/Actualizar");


                //Archivos
                string Archivos_IMG = string.Empty;
                string foto_IMG_add = string.Empty;
                // The _mod lists are the values Dato_Usuario_Sistema filled with '|'-joined paths;
                // null falls back to "".
                if (usuario_sistema.Archivos_IMG_mod != null)
                    Archivos_IMG = usuario_sistema.Archivos_IMG_mod;

                if (usuario_sistema.foto_IMG_mod != null)
                    foto_IMG_add = usuario_sistema.foto_IMG_mod;


                // No photo list means the file list is reused and filtered for "Foto" below.
                if (foto_IMG_add.Length == 0)
                    foto_IMG_add = Archivos_IMG;

                // Same filtering as Registrar: only pieces containing "User" remain, reduced to
                // the text after the last '/'.
                string[] path = Archivos_IMG.Split('|');
                Archivos_IMG = "";
                foreach (string p1 in path)
                {
                    if (p1.Contains("User"))
                    {
                       
                        // Entries without '/' are kept as given.
                        if (p1.Contains("/"))
                        {
                            string[] nomFile = p1.Split('/');
                            string nomFile2 = nomFile[nomFile.Length - 1];
                            Archivos_IMG = Archivos_IMG + "|" + nomFile2;
                        }
                        else
                        {
                            Archivos_IMG = Archivos_IMG + "|" + p1;
                        }
                    }
                }
                //
                string[] path2 = foto_IMG_add.Split('|');
                // Photo list filtered for "Foto" the same way; e.g. "|img/Foto_7.jpg" becomes
                // "|Foto_7.jpg".
                foto_IMG_add= "";
                foreach (string p1 in path2)
                {
                    if (p1.Contains("Foto"))
                    {
                        if (p1.Contains("/"))
                        {
                            string[] nomFile = p1.Split('/');
                            string nomFile2 = nomFile[nomFile.Length - 1];
                            foto_IMG_add = foto_IMG_add + "|" + nomFile2;
                        }
                        else
                        {
                            foto_IMG_add = foto_IMG_add + "|" + p1;
                        }
                    }
                }
                //---
                string Clave_Usuario = string.Empty;
                // Re-encrypts the key, which Dato_Usuario_Sistema handed to the form decrypted.
                Clave_Usuario = p.Encriptar(usuario_sistema.Clave_Usuario);
                
                // Unlike Registrar, the role is checked after the key is encrypted, but it is
                // still checked before any lookup or request.
                if (usuario_sistema.radios_g1_mod == null)
                {
                    throw new Exception("Favor de seleccionar una opción");
                }
                // Only the matching flag is raised; flags already true on the object stay true.
                if (usuario_sistema.radios_g1_mod == "1")
                    usuario_sistema.Bit_Admin_Gral = true;
                if (usuario_sistema.radios_g1_mod == "2")
                    usuario_sistema.Bit_Admin_Col = true;
                if (usuario_sistema.radios_g1_mod == "3")
                    usuario_sistema.Bit_Residente = true;
                if (usuario_sistema.radios_g1_mod == "4")
                    usuario_sistema.Bit_Caseta = true;
                //
                int nPuesto = 0;
                int nColonia = 0;


                // Null names leave 0, and unmatched names also yield 0 through the lookup helpers.
                if (usuario_sistema.cbPuestomod != null)
                    nPuesto = GetIdPuesto(entrada, usuario_sistema.cbPuestomod);

                if (usuario_sistema.cbColoniamod != null)
                  
                    nColonia = GetIdColonia(entrada, usuario_sistema.cbColoniamod);
                //Parametros usados por la aplicación cliente
                urlp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Usuario_SistemaRequest
                req.Id_Ambiente = 1;
                req.Usuario = entrada.Usuario;
                req.Clave = entrada.Clave;
                req.Aplicacion = 1;
                req.Equipo = "WEB";
                req.Sesion = entrada.Id_Num_cnxSesion;
                req.Pantalla = "Usuario_SistemaDB.Actualizar";
                request.oEntrada = req;
                request.Id_Usuario = entrada.Id_Usuario;
                // Operation "U" targets uId_Usuario_mod, not uId_Usuario.
                request.Cve_Operacion = "U";
                request.uId_Usuario = usuario_sistema.uId_Usuario_mod;
                request.Login_Usuario = usuario_sistema.Login_Usuario;
                request.Clave_Usuario = Clave_Usuario;
                request.Bit_Admin_Gral = usuario_sistema.Bit_Admin_Gral;
                request.Bit_Admin_Col = usuario_sistema.Bit_Admin_Col;
                request.Bit_Residente = usuario_sistema.Bit_Residente;
                request.Bit_Caseta = usuario_sistema.Bit_Caseta;
                request.Nombre = usuario_sistema.Nombre;
                request.Ap_Paterno = usuario_sistema.Ap_Paterno;
                request.Ap_Materno = usuario_sistema.Ap_Materno;
                request.eMail = usuario_sistema.eMail;
                request.Telefono_Fijo = usuario_sistema.Telefono_Fijo;
                request.Telefono_Celular = usuario_sistema.Telefono_Celular;
                request.Id_Cnsc_Puesto = nPuesto;
                request.Id_Colonia = nColonia;
                request.Archivos_IMG = Archivos_IMG;
                // Only the cleaned "User" names are sent with the update.
                RespuestaWebApi = wa.Send(urlp + "api/Usuario_Sistema/Usuario_Sistema_pUP", request, "POST");
                //Reply
                if (RespuestaWebApi.result == 0)
                {
                    throw new Exception(RespuestaWebApi.message);
                }
                string rs = RespuestaWebApi.data.ToString();
                if (rs.Contains("ERROR"))
                {
                    throw new Exception(rs);
                }

                // Sends the photo names for the same id after the update succeeded; a failure here
                // throws after the user row was already changed.
                bool result = Foto_Archivo(entrada, usuario_sistema.uId_Usuario_mod, foto_IMG_add);
                
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the user with id pId using operation "D". It returns true or throws, with the
        /// same reply checks as the other methods and no table parsing.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {
            RequestWebApi wa = new RequestWebApi();
            Reply RespuestaWebApi = new Reply();
            EntradaRequest req = new EntradaRequest();
            Usuario_SistemaRequest request = new Usuario_SistemaRequest();
            //
            string urlp;

            try
            {
                //Parametros usados por la aplicación cliente
                urlp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Usuario_SistemaRequest
                req.Id_Ambiente = 1;
                req.Usuario = entrada.Usuario;
                req.Clave = entrada.Clave;
                req.Aplicacion = 1;
                req.Equipo = "WEB";
                req.Sesion = entrada.Id_Num_cnxSesion;
                req.Pantalla = "Usuario_SistemaDB.Eliminar";
                request.oEntrada = req;
                request.Id_Usuario = entrada.Id_Usuario;
                // Operation "D"; only uId_Usuario carries data, and the other fields are neutral.
                request.Cve_Operacion = "D";
                request.uId_Usuario = pId;
                request.Login_Usuario = "";
                request.Clave_Usuario = "";
                request.Bit_Admin_Gral = false;
                request.Bit_Admin_Col = false;
                request.Bit_Residente = false;
                request.Bit_Caseta = false;
                request.Nombre = "";
                request.Ap_Paterno = "";
                request.Ap_Materno = "";
                request.eMail = "";
                request.Telefono_Fijo = "";
                request.Telefono_Celular = "";
                request.Id_Cnsc_Puesto = 0;
                request.Id_Colonia = 0;
                request.Archivos_IMG = "";
                RespuestaWebApi = wa.Send(urlp + "api/Usuario_Sistema/Usuario_Sistema_pUP", request, "POST");
                //Reply
                if (RespuestaWebApi.result == 0)
                {
                    throw new Exception(RespuestaWebApi.message);
                }
                // No result table is read; passing the result and "ERROR" checks is taken as
                // success.
                string rs = RespuestaWebApi.data.ToString();
                if (rs.Contains("ERROR"))
                {
                    throw new Exception(rs);
                }
                //
                return true;
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Sends a '|'-joined list of photo file names for one user with operation "FF", carried in
        /// the Archivos_IMG field. Registrar and Actualizar pass bare names such as "|Foto_7.jpg",
        /// or "" when none were found.
        /// </summary>
        public bool Foto_Archivo(Acceso entrada, int pId_Usuario, string Archivo)
        {
            RequestWebApi wa = new RequestWebApi();
            Reply RespuestaWebApi = new Reply();
            EntradaRequest req = new EntradaRequest();
            Usuario_SistemaRequest request = new Usuario_SistemaRequest();
            //
            string urlp;

            try
            {
                //Parametros usados por la aplicación cliente
                urlp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Usuario_SistemaRequest
                req.Id_Ambiente = 1;
                req.Usuario = entrada.Usuario;
                req.Clave = entrada.Clave;
                req.Aplicacion = 1;
                req.Equipo = "WEB";
                req.Sesion = entrada.Id_Num_cnxSesion;
                req.Pantalla = "Usuario_SistemaDB.Eliminar";
                request.oEntrada = req;
                request.Id_Usuario = entrada.Id_Usuario;
                // Operation "FF"; the file list rides in Archivos_IMG.
                request.Cve_Operacion = "FF";
                request.uId_Usuario = pId_Usuario;
                request.Login_Usuario = "";
                request.Clave_Usuario = "";
                request.Bit_Admin_Gral = false;
                request.Bit_Admin_Col = false;
                request.Bit_Residente = false;
                request.Bit_Caseta = false;
                request.Nombre = "";
                request.Ap_Paterno = "";
                request.Ap_Materno = "";
                request.eMail = "";
                request.Telefono_Fijo = "";
                request.Telefono_Celular = "";
                request.Id_Cnsc_Puesto = 0;
                request.Id_Colonia = 0;
                request.Archivos_IMG = Archivo;
                RespuestaWebApi = wa.Send(urlp + "api/Usuario_Sistema/Usuario_Sistema_pUP", request, "POST");
                //Reply
                if (RespuestaWebApi.result == 0)
                {
                    throw new Exception(RespuestaWebApi.message);
                }
                // Returns true once the reply passes both checks; any failure throws instead, so
                // it never returns false.
                string rs = RespuestaWebApi.data.ToString();
                if (rs.Contains("ERROR"))
                {
                    throw new Exception(rs);
                }
                //
                return true;
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }

        }
        /// <summary>
        /// Same as Foto_Archivo but with operation "GF", passing Archivo unchanged in Archivos_IMG.
        /// No method in this class calls it.
        /// </summary>
        public bool Gafete_Archivo(Acceso entrada, int pId_Usuario, string Archivo)
        {
            RequestWebApi wa = new RequestWebApi();
            Reply RespuestaWebApi = new Reply();
            EntradaRequest req = new EntradaRequest();
            Usuario_SistemaRequest request = new Usuario_SistemaRequest();
            //
            string urlp;

            try
            {
                //Parametros usados por la aplicación cliente
                urlp = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                //Usuario_SistemaRequest
                req.Id_Ambiente = 1;
                req.Usuario = entrada.Usuario;
                req.Clave = entrada.Clave;
                req.Aplicacion = 1;
                req.Equipo = "WEB";
                req.Sesion = entrada.Id_Num_cnxSesion;
                req.Pantalla = "Usuario_SistemaDB.Eliminar";
                request.oEntrada = req;
                request.Id_Usuario = entrada.Id_Usuario;
                // Operation "GF"; all other fields except the id and Archivo are neutral.
                request.Cve_Operacion = "GF";
                request.uId_Usuario = pId_Usuario;
                request.Login_Usuario = "";
                request.Clave_Usuario = "";
                request.Bit_Admin_Gral = false;
                request.Bit_Admin_Col = false;
                request.Bit_Residente = false;
                request.Bit_Caseta = false;
                request.Nombre = "";
                request.Ap_Paterno = "";
                request.Ap_Materno = "";
                request.eMail = "";
                request.Telefono_Fijo = "";
                request.Telefono_Celular = "";
                request.Id_Cnsc_Puesto = 0;
                request.Id_Colonia = 0;
                request.Archivos_IMG = Archivo;
                RespuestaWebApi = wa.Send(urlp + "api/Usuario_Sistema/Usuario_Sistema_pUP", request, "POST");
                //Reply
                if (RespuestaWebApi.result == 0)
                {
                    throw new Exception(RespuestaWebApi.message);
                }
                // Success and failure follow the same two checks as every other method: result 0
                // or "ERROR" in the data throws.
                string rs = RespuestaWebApi.data.ToString();
                if (rs.Contains("ERROR"))
                {
                    throw new Exception(rs);
                }
                //
                return true;
            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

    }
}
