/*
 * Employee data goes through a single web API endpoint, api/Empleado/Empleado_pUP. Each public
 * method fills the same EmpleadoRequest shape, and the value of Cve_Operacion is what tells the
 * calls apart. Every call carries the caller's Acceso credentials and session in an EntradaRequest
 * envelope. The JSON reply is checked for failure, then read as a DataSet whose numbered tables
 * are read by position. Listar and Dato_Empleado join those tables into Empleado objects with
 * image paths. Registrar and Actualizar do the reverse: they turn form fields into request values,
 * then make a second call through Foto_Archivo to store the photo list.
 */
using zallaza.Models;
using zallaza.Models.Request;
using zallaza.Clases;
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using Newtonsoft.Json;

namespace zallaza.DataBase
{
    /// <summary>
    /// The class keeps no fields. Every method creates its own RequestWebApi, Reply and request
    /// objects, and reads configuration fresh on each call.
    /// </summary>
    public class EmpleadoDB
    {
        /// <summary>
        /// Returns every employee the endpoint reports for operation "L". The reply must hold at
        /// least four tables: employees in table 0, then file, photo and badge rows in tables 1 to
        /// 3, each keyed by Id_Empleado. An empty table 0 gives an empty list. Fewer than four
        /// tables makes the indexer throw, and that exception is rewrapped like any other.
        /// </summary>
        public List<Empleado> Listar(Acceso entrada)
        {
            List<Empleado> lista = new List<Empleado>();
            RequestWebApi method = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest request = new EntradaRequest();
            EmpleadoRequest param = new EmpleadoRequest();

            try
            {
                // The endpoint path is joined straight onto this setting with no separator. The
                // configured base address therefore has to end with "/", or the resulting URL will
                // be malformed.
                string Direccion_wa = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                // Every method in this class sends the same envelope: environment 1, application
                // 1, equipment "WEB". Only the credentials, session number and Pantalla label
                // change between calls.
                request.Id_Ambiente = 1;
                request.Usuario = entrada.Usuario;
                request.Clave = entrada.Clave;
                request.Aplicacion = 1;
                request.Equipo = "WEB";
                request.Sesion = entrada.Id_Num_cnxSesion;
                request.Pantalla = "EmpleadoDB.Listar";

                param.oEntrada = request;
                param.Id_Usuario = entrada.Id_Usuario;
                // The endpoint reads Cve_Operacion to choose its action. All other fields are
                // still filled with empty strings and zeros, so the request object is complete
                // even for a plain list.
                param.Cve_Operacion = "L";
                param.Id_Empleado = 0;

                param.Nombre = "";
                param.Ap_Paterno = "";
                param.Ap_Materno = "";
                param.eMail = "";
                param.Telefono_Fijo = "";
                param.Telefono_Celular = "";
                param.Desc_INE = "";
                param.Bit_Lunes = 0;
                param.Bit_Martes = 0;
                param.Bit_Miercoles = 0;
                param.Bit_Jueves = 0;
                param.Bit_Viernes = 0;
                param.Bit_Sabado = 0;
                param.Bit_Domingo = 0;
                param.Id_Residencia = 0;
                param.Archivos_IMG = "";

                // Failure can be reported in two ways. The transport reply can carry result 0 with
                // a message, or a successful reply can carry an error text in data. Both are
                // checked below.
                result = method.Send(Direccion_wa + "api/Empleado/Empleado_pUP", param, "POST");
                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }
                string Cuerpo = result.data.ToString();
                // This method and Dato_Empleado use StartsWith here. A body whose "ERROR" text
                // appears after the first characters therefore reaches the JSON parse step, and
                // fails there instead.
                if (Cuerpo.StartsWith("ERROR"))
                {
                    throw new Exception(Cuerpo);
                }
                // Json.NET turns a JSON object whose properties are arrays of row objects into a
                // DataSet. Tables are then used by index, not by name, so the order of result sets
                // in the reply matters.
                DataSet Registros = JsonConvert.DeserializeObject<DataSet>(Cuerpo);

                // This prefix is added to every stored relative file path, giving the URLs or
                // paths the view shows.
                string Ruta_Imagen = System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                // For each employee, the loops below scan every row of tables 1, 2 and 3. The work
                // therefore grows with employees times file rows.
                foreach (DataRow Fila in Registros.Tables[0].Rows)
                {
                    int Id_Empleado = Convert.ToInt32(Fila["Id_Empleado"]);
                    string Foto = string.Empty;
                    string foto_IMG_add = string.Empty;
                    string Archivo = string.Empty;
                    string Archivos_IMG_add = string.Empty;

                    // Primero marks that the first matching photo has not been seen yet. It is
                    // used by the photo loop and then reset for the badge loop.
                    bool Primero = true;
                    foreach (DataRow Fila_Archivo in Registros.Tables[1].Rows)
                    {
                        if (Id_Empleado == Convert.ToInt32(Fila_Archivo["Id_Empleado"]))
                        {
                            // Each matching file is added with a leading pipe. Given prefix R and
                            // rows "a.jpg" and "b.jpg", the result is "|Ra.jpg|Rb.jpg". Registrar
                            // and Actualizar later split on the same separator.
                            Archivos_IMG_add = Archivos_IMG_add + "|" + Ruta_Imagen + Fila_Archivo["Ruta_Archivo"].ToString();
                        }
                    }
                    // Table 2 holds photos. Every match is added to the pipe list, and the first
                    // match also becomes the single display photo.
                    foreach (DataRow Fila_Foto in Registros.Tables[2].Rows)
                    {
                        if (Id_Empleado == Convert.ToInt32(Fila_Foto["Id_Empleado"]))
                        {
                            foto_IMG_add = foto_IMG_add + "|" + Ruta_Imagen + Fila_Foto["Ruta_Archivo"].ToString();
                            if (Primero) { Foto = Ruta_Imagen + Fila_Foto["Ruta_Archivo"].ToString(); Primero = false; }
                        }
                    }
                    // An employee with no photo row gets the placeholder image under the same
                    // prefix, so Foto is never empty.
                    if (Foto.Length == 0)
                    {
                        string foto = "No_Foto_256.png";
                        Foto = Ruta_Imagen + foto;
                    }
                    // Table 3 holds badge files. Only the first matching row is kept in Archivo,
                    // and further matches for the same employee are ignored.
                    Primero = true;
                    foreach (DataRow Fila_Gafete in Registros.Tables[3].Rows)
                    {
                        if (Id_Empleado == Convert.ToInt32(Fila_Gafete["Id_Empleado"]))
                        {
                            if (Primero) { Archivo = Ruta_Imagen + Fila_Gafete["Ruta_Archivo"].ToString(); Primero = false; }
                        }
                    }
                    // Each value is copied into both an _add and a _mod property, so the same
                    // object can fill both the create form and the edit form. The Bit_ columns go
                    // through Convert.ToBoolean, and Dias and Texto_Empleado are set only by this
                    // method.
                    Empleado reg = new Empleado
                    {
                        Id_Empleado = Convert.ToInt32(Fila["Id_Empleado"]),
                        Nombre = Fila["Nombre"].ToString(),
                        Ap_Paterno = Fila["Ap_Paterno"].ToString(),
                        Ap_Materno = Fila["Ap_Materno"].ToString(),
                        eMail = Fila["eMail"].ToString(),
                        Telefono_Fijo = Fila["Telefono_Fijo"].ToString(),
                        Telefono_Celular = Fila["Telefono_Celular"].ToString(),
                        Desc_INE = Fila["Desc_INE"].ToString(),
                        cbResidenciaadd = Fila["Desc_Residencia"].ToString(),
                        cbResidenciamod = Fila["Desc_Residencia"].ToString(),
                        Bit_Lunes_add = Convert.ToBoolean(Fila["Bit_Lunes"]),
                        Bit_Martes_add = Convert.ToBoolean(Fila["Bit_Martes"]),
                        Bit_Miercoles_add = Convert.ToBoolean(Fila["Bit_Miercoles"]),
                        Bit_Jueves_add = Convert.ToBoolean(Fila["Bit_Jueves"]),
                        Bit_Viernes_add = Convert.ToBoolean(Fila["Bit_Viernes"]),
                        Bit_Sabado_add = Convert.ToBoolean(Fila["Bit_Sabado"]),
                        Bit_Domingo_add = Convert.ToBoolean(Fila["Bit_Domingo"]),
                        Bit_Lunes_mod = Convert.ToBoolean(Fila["Bit_Lunes"]),
                        Bit_Martes_mod = Convert.ToBoolean(Fila["Bit_Martes"]),
                        Bit_Miercoles_mod = Convert.ToBoolean(Fila["Bit_Miercoles"]),
                        Bit_Jueves_mod = Convert.ToBoolean(Fila["Bit_Jueves"]),
                        Bit_Viernes_mod = Convert.ToBoolean(Fila["Bit_Viernes"]),
                        Bit_Sabado_mod = Convert.ToBoolean(Fila["Bit_Sabado"]),
                        Bit_Domingo_mod = Convert.ToBoolean(Fila["Bit_Domingo"]),
                        Archivos_IMG_add = Archivos_IMG_add,
                        Archivos_IMG_mod = Archivos_IMG_add,
                        Archivo = Archivo,
                        Foto = Foto,
                        foto_IMG_add = foto_IMG_add,
                        foto_IMG_mod = foto_IMG_add,
                        Dias = Fila["Dias"].ToString(),
                        Texto = Fila["Texto_Empleado"].ToString()
                    };
                    lista.Add(reg);
                }
                // Employees come out in the order of table 0.
                return lista;
            }
            catch (Exception ex)
            {
                // Only the message text is passed on. Callers receive a plain Exception, and the
                // original exception type and stack are not kept.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Runs the same join as Listar for one employee, selected by pId under operation "LP". The
        /// result is still a list, empty if table 0 has no rows. Unlike Listar, it also sets
        /// Id_Empleado_mod, which Actualizar later uses as the key of the record being changed. It
        /// does not fill Dias or Texto.
        /// </summary>
        public List<Empleado> Dato_Empleado(Acceso entrada, int pId)
        {
            List<Empleado> lista = new List<Empleado>();
            RequestWebApi method = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest request = new EntradaRequest();
            EmpleadoRequest param = new EmpleadoRequest();

            try
            {
                string Direccion_wa = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                request.Id_Ambiente = 1;
                request.Usuario = entrada.Usuario;
                request.Clave = entrada.Clave;
                request.Aplicacion = 1;
                request.Equipo = "WEB";
                request.Sesion = entrada.Id_Num_cnxSesion;
                request.Pantalla = "EmpleadoDB.Dato_Empleado";

                param.oEntrada = request;
                param.Id_Usuario = entrada.Id_Usuario;
                param.Cve_Operacion = "LP";
                param.Id_Empleado = pId;

                param.Nombre = "";
                param.Ap_Paterno = "";
                param.Ap_Materno = "";
                param.eMail = "";
                param.Telefono_Fijo = "";
                param.Telefono_Celular = "";
                param.Desc_INE = "";
                param.Bit_Lunes = 0;
                param.Bit_Martes = 0;
                param.Bit_Miercoles = 0;
                param.Bit_Jueves = 0;
                param.Bit_Viernes = 0;
                param.Bit_Sabado = 0;
                param.Bit_Domingo = 0;
                param.Id_Residencia = 0;
                param.Archivos_IMG = "";

                result = method.Send(Direccion_wa + "api/Empleado/Empleado_pUP", param, "POST");
                
                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }
                string Cuerpo = result.data.ToString();
                // As in Listar, the error check only matches a body that begins with "ERROR".
                if (Cuerpo.StartsWith("ERROR"))
                {
                    throw new Exception(Cuerpo);
                }
                DataSet Registros = JsonConvert.DeserializeObject<DataSet>(Cuerpo);

                string Ruta_Imagen = System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                // The reply is read table by table exactly as in Listar, with the same four-table
                // layout and the same placeholder photo.
                foreach (DataRow Fila in Registros.Tables[0].Rows)
                {
                    int Id_Empleado = Convert.ToInt32(Fila["Id_Empleado"]);
                    string Foto = string.Empty;
                    string foto_IMG_add = string.Empty;
                    string Archivo = string.Empty;
                    string Archivos_IMG_add = string.Empty;

                    bool Primero = true;
                    foreach (DataRow Fila_Archivo in Registros.Tables[1].Rows)
                    {
                        if (Id_Empleado == Convert.ToInt32(Fila_Archivo["Id_Empleado"]))
                        {
                            Archivos_IMG_add = Archivos_IMG_add + "|" + Ruta_Imagen + Fila_Archivo["Ruta_Archivo"].ToString();
                        }
                    }
                    foreach (DataRow Fila_Foto in Registros.Tables[2].Rows)
                    {
                        if (Id_Empleado == Convert.ToInt32(Fila_Foto["Id_Empleado"]))
                        {
                            foto_IMG_add = foto_IMG_add + "|" + Ruta_Imagen + Fila_Foto["Ruta_Archivo"].ToString();
                            if (Primero) { Foto = Ruta_Imagen + Fila_Foto["Ruta_Archivo"].ToString(); Primero = false; }
                        }
                    }
                    if (Foto.Length == 0)
                    {
                        string foto = "No_Foto_256.png";
                        Foto = Ruta_Imagen + foto;
                    }
                    Primero = true;
                    foreach (DataRow Fila_Gafete in Registros.Tables[3].Rows)
                    {
                        if (Id_Empleado == Convert.ToInt32(Fila_Gafete["Id_Empleado"]))
                        {
                            if (Primero) { Archivo = Ruta_Imagen + Fila_Gafete["Ruta_Archivo"].ToString(); Primero = false; }
                        }
                    }
                    // Id_Empleado_mod carries the key of the record being edited. If it is not
                    // sent back from the edit form, Actualizar sends whatever value that property
                    // holds.
                    Empleado reg = new Empleado
                    {
                        Id_Empleado = Convert.ToInt32(Fila["Id_Empleado"]),
                        Id_Empleado_mod = Convert.ToInt32(Fila["Id_Empleado"]),
                        Nombre = Fila["Nombre"].ToString(),
                        Ap_Paterno = Fila["Ap_Paterno"].ToString(),
                        Ap_Materno = Fila["Ap_Materno"].ToString(),
                        eMail = Fila["eMail"].ToString(),
                        Telefono_Fijo = Fila["Telefono_Fijo"].ToString(),
                        Telefono_Celular = Fila["Telefono_Celular"].ToString(),
                        Desc_INE = Fila["Desc_INE"].ToString(),
                        Bit_Lunes_add = Convert.ToBoolean(Fila["Bit_Lunes"]),
                        Bit_Martes_add = Convert.ToBoolean(Fila["Bit_Martes"]),
                        Bit_Miercoles_add = Convert.ToBoolean(Fila["Bit_Miercoles"]),
                        Bit_Jueves_add = Convert.ToBoolean(Fila["Bit_Jueves"]),
                        Bit_Viernes_add = Convert.ToBoolean(Fila["Bit_Viernes"]),
                        Bit_Sabado_add = Convert.ToBoolean(Fila["Bit_Sabado"]),
                        Bit_Domingo_add = Convert.ToBoolean(Fila["Bit_Domingo"]),
                        Bit_Lunes_mod = Convert.ToBoolean(Fila["Bit_Lunes"]),
                        Bit_Martes_mod = Convert.ToBoolean(Fila["Bit_Martes"]),
                        Bit_Miercoles_mod = Convert.ToBoolean(Fila["Bit_Miercoles"]),
                        Bit_Jueves_mod = Convert.ToBoolean(Fila["Bit_Jueves"]),
                        Bit_Viernes_mod = Convert.ToBoolean(Fila["Bit_Viernes"]),
                        Bit_Sabado_mod = Convert.ToBoolean(Fila["Bit_Sabado"]),
                        Bit_Domingo_mod = Convert.ToBoolean(Fila["Bit_Domingo"]),
                        cbResidenciaadd = Fila["Desc_Residencia"].ToString(),
                        cbResidenciamod = Fila["Desc_Residencia"].ToString(),
                        Archivos_IMG_add = Archivos_IMG_add,
                        Archivos_IMG_mod = Archivos_IMG_add,
                        Archivo = Archivo,
                        Foto = Foto,
                        foto_IMG_add = foto_IMG_add,
                        foto_IMG_mod = foto_IMG_add
                    };
                    lista.Add(reg);
                }
                return lista;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Turns a residence description into its numeric id. It does this by asking
        /// ComboDB.Listar_Residencia for the whole list on every call. If no entry matches, it
        /// returns 0, and Registrar and Actualizar send that 0 unchanged.
        /// </summary>
        private int GetIdResidencia(Acceso entrada, string Desc_Residencia)
        {
            ComboDB Combo_lst = new ComboDB();
            List<Combo> lista = Combo_lst.Listar_Residencia(entrada);
            // The match is an exact, case-sensitive string comparison on DescCombo. If several
            // entries share a description, List.Find returns the first one.
            Combo registro = lista.Find(x => x.DescCombo == Desc_Residencia);
            if (registro != null)
            {
                return Convert.ToInt32(registro.IdCombo);
            }
            else return 0;
        }
        /// <summary>
        /// Creates an employee with operation "I", then stores its photo list with a second call
        /// through Foto_Archivo. The new key is written to Id_Empleado through the ref parameter
        /// before that second call runs. If Foto_Archivo throws, the insert request has already
        /// gone through, and the exception still reaches the caller.
        /// </summary>
        public bool Registrar(Acceso entrada, Empleado empleado , ref int Id_Empleado )
        {
            RequestWebApi method = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest request = new EntradaRequest();
            EmpleadoRequest param = new EmpleadoRequest();

            try
            {
                string Archivos_IMG_add = string.Empty;
                string foto_IMG_add = string.Empty;
                // Null form values become empty strings, so the Split calls below always have a
                // string to work on.
                if (empleado.Archivos_IMG_add != null) Archivos_IMG_add = empleado.Archivos_IMG_add;
                if (empleado.foto_IMG_add != null) foto_IMG_add = empleado.foto_IMG_add;
                // With no separate photo list, the file list is used as the photo source. Only
                // entries containing "Foto" survive the photo filter below.
                if (foto_IMG_add.Length == 0) foto_IMG_add = Archivos_IMG_add;

                // Keeps only entries containing "Empleado", and strips any path down to its last
                // "/" segment. For example, "|img/Empleado_3.jpg|x.png" splits into "",
                // "img/Empleado_3.jpg" and "x.png". Only the middle entry passes, and the result
                // is "|Empleado_3.jpg".
                string[] Destino_Archivo = Archivos_IMG_add.Split('|');
                Archivos_IMG_add = string.Empty;
                foreach (string Archivo in Destino_Archivo)
                {
                    // The test is a case-sensitive substring match on the whole entry, so a match
                    // in a folder name also counts. Empty pieces from a leading pipe never pass.
                    if (Archivo.Contains("Empleado"))
                    {
                        if (Archivo.Contains("/"))
                        {
                            string[] Archivos = Archivo.Split('/');
                            string Archivo_Actual = Archivos[Archivos.Length - 1];
                            Archivos_IMG_add = Archivos_IMG_add + "|" + Archivo_Actual;
                        }
                        else
                        {
                            Archivos_IMG_add = Archivos_IMG_add + "|" + Archivo;
                        }
                    }
                }
                // The photo list is filtered the same way, but with the substring "Foto". Output
                // keeps the leading-pipe format: "|a/Foto_1.png" becomes "|Foto_1.png".
                string[] Destino_Foto = foto_IMG_add.Split('|');
                foto_IMG_add = string.Empty;
                foreach (string Foto in Destino_Foto)
                {
                    if (Foto.Contains("Foto"))
                    {
                        if (Foto.Contains("/"))
                        {
                            string[] Archivos = Foto.Split('/');
                            string Archivo_Actual = Archivos[Archivos.Length - 1];
                            foto_IMG_add = foto_IMG_add + "|" + Archivo_Actual;
                        }
                        else
                        {
                            foto_IMG_add = foto_IMG_add + "|" + Foto;
                        }
                    }
                }

                int Id_Residencia = 0;
                // A null residence leaves Id_Residencia at 0. Otherwise the description is looked
                // up, and it also becomes 0 when no entry matches.
                if (empleado.cbResidenciaadd != null) Id_Residencia = GetIdResidencia(entrada, empleado.cbResidenciaadd);
                // The checkbox strings decide the day flags. Null clears the flag and "1" sets it.
                // Any other value leaves the Bit_ property as it arrived on the object, and the
                // caller's object is changed in place.
                if (empleado.chkBit_Lunes_add == null) empleado.Bit_Lunes_add = false;
                if (empleado.chkBit_Lunes_add == "1") empleado.Bit_Lunes_add = true;
                if (empleado.chkBit_Martes_add == null) empleado.Bit_Martes_add = false;
                if (empleado.chkBit_Martes_add == "1") empleado.Bit_Martes_add = true;
                if (empleado.chkBit_Miercoles_add == null) empleado.Bit_Miercoles_add = false;
                if (empleado.chkBit_Miercoles_add == "1") empleado.Bit_Miercoles_add = true;
                if (empleado.chkBit_Jueves_add == null) empleado.Bit_Jueves_add = false;
                if (empleado.chkBit_Jueves_add == "1") empleado.Bit_Jueves_add = true;
                if (empleado.chkBit_Viernes_add == null) empleado.Bit_Viernes_add = false;
                if (empleado.chkBit_Viernes_add == "1") empleado.Bit_Viernes_add = true;
                if (empleado.chkBit_Sabado_add == null) empleado.Bit_Sabado_add = false;
                if (empleado.chkBit_Sabado_add == "1") empleado.Bit_Sabado_add = true;
                if (empleado.chkBit_Domingo_add == null) empleado.Bit_Domingo_add = false;
                if (empleado.chkBit_Domingo_add == "1") empleado.Bit_Domingo_add = true;

                string Direccion_wa = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                request.Id_Ambiente = 1;
                request.Usuario = entrada.Usuario;
                request.Clave = entrada.Clave;
                request.Aplicacion = 1;
                request.Equipo = "WEB";
                request.Sesion = entrada.Id_Num_cnxSesion;
                request.Pantalla = "EmpleadoDB.Registrar";

                param.oEntrada = request;
                param.Id_Usuario = entrada.Id_Usuario;
                param.Cve_Operacion = "I";
                param.Id_Empleado = 0;
                param.Nombre = empleado.Nombre;
                param.Ap_Paterno = empleado.Ap_Paterno;
                param.Ap_Materno = empleado.Ap_Materno;
                param.eMail = empleado.eMail;
                param.Telefono_Fijo = empleado.Telefono_Fijo;
                param.Telefono_Celular = empleado.Telefono_Celular;
                param.Desc_INE = empleado.Desc_INE;
                // Convert.ToInt32 on a bool gives 1 for true and 0 for false, the form the request
                // expects.
                param.Bit_Lunes = Convert.ToInt32(empleado.Bit_Lunes_add);
                param.Bit_Martes = Convert.ToInt32(empleado.Bit_Martes_add);
                param.Bit_Miercoles = Convert.ToInt32(empleado.Bit_Miercoles_add);
                param.Bit_Jueves = Convert.ToInt32(empleado.Bit_Jueves_add);
                param.Bit_Viernes = Convert.ToInt32(empleado.Bit_Viernes_add);
                param.Bit_Sabado = Convert.ToInt32(empleado.Bit_Sabado_add);
                param.Bit_Domingo = Convert.ToInt32(empleado.Bit_Domingo_add);
                param.Id_Residencia = Id_Residencia;
                // Only the filtered file list goes with the insert. The photo list is sent
                // afterwards through Foto_Archivo, because that call needs the key created here.
                param.Archivos_IMG = Archivos_IMG_add;

                result = method.Send(Direccion_wa + "api/Empleado/Empleado_pUP", param, "POST");
                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }
                string Cuerpo = result.data.ToString();
                // From here on the error check is Contains, so "ERROR" anywhere in the body is
                // treated as a failure.
                if (Cuerpo.Contains("ERROR"))
                {
                    throw new Exception(Cuerpo);
                }
                DataSet Registros = JsonConvert.DeserializeObject<DataSet>(Cuerpo);
                // The new key is read from the first row of table 0. An empty reply table makes
                // this throw, and that exception is rewrapped by the catch below.
                Id_Empleado = Convert.ToInt32(Registros.Tables[0].Rows[0]["Id_Empleado"]);

                // The photo list is stored under the new key. Its return value is not checked,
                // because failures arrive as exceptions.
                Foto_Archivo(entrada, Id_Empleado, foto_IMG_add);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Updates an existing employee with operation "U", keyed by Id_Employee_mod rather than
        /// Id_Empleado. After that it replaces the photo list through Foto_Archivo using the same
        /// key. It reads the _mod set of form properties, where Registrar reads the _add set.
        /// </summary>
        public bool Actualizar(Acceso entrada, Empleado empleado)
        {
            RequestWebApi method = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest request = new EntradaRequest();
            EmpleadoRequest param = new EmpleadoRequest();

            try
            {
                int Id_Residencia = 0;
                // The residence is looked up before anything else, so a failure in that lookup
                // stops the method before any request is built.
                if (empleado.cbResidenciamod != null) Id_Residencia = GetIdResidencia(entrada, empleado.cbResidenciamod);

                string Archivos_IMG_mod = string.Empty;
                string foto_IMG_mod = string.Empty;
                if (empleado.Archivos_IMG_mod != null) Archivos_IMG_mod = empleado.Archivos_IMG_mod;
                if (empleado.foto_IMG_mod != null) foto_IMG_mod = empleado.foto_IMG_mod;
                // As in Registrar, an empty photo list falls back to the file list. Both lists are
                // then reduced to bare file names that contain "Empleado" or "Foto".
                if (foto_IMG_mod.Length == 0) foto_IMG_mod = Archivos_IMG_mod;
                string[] Destino_Archivo = Archivos_IMG_mod.Split('|');
                Archivos_IMG_mod = string.Empty;
                foreach (string Archivo in Destino_Archivo)
                {
                    if (Archivo.Contains("Empleado"))
                    {
                        if (Archivo.Contains("/"))
                        {
                            string[] Archivos = Archivo.Split('/');
                            string Archivo_Actual = Archivos[Archivos.Length - 1];
                            Archivos_IMG_mod = Archivos_IMG_mod + "|" + Archivo_Actual;
                        }
                        else
                        {
                            Archivos_IMG_mod = Archivos_IMG_mod + "|" + Archivo;
                        }
                    }
                }
                string[] Destino_Foto = foto_IMG_mod.Split('|');
                foto_IMG_mod = string.Empty;
                foreach (string Foto in Destino_Foto)
                {
                    if (Foto.Contains("Foto"))
                    {
                        if (Foto.Contains("/"))
                        {
                            string[] Archivos = Foto.Split('/');
                            string Archivo_Actual = Archivos[Archivos.Length - 1];
                            foto_IMG_mod = foto_IMG_mod + "|" + Archivo_Actual;
                        }
                        else
                        {
                            foto_IMG_mod = foto_IMG_mod + "|" + Foto;
                        }
                    }
                }

                // These flag rules match Registrar's: null gives false, "1" gives true, and any
                // other value keeps the incoming flag.
                if (empleado.chkBit_Lunes_mod == null) empleado.Bit_Lunes_mod = false;
                if (empleado.chkBit_Lunes_mod == "1") empleado.Bit_Lunes_mod = true;
                if (empleado.chkBit_Martes_mod == null) empleado.Bit_Martes_mod = false;
                if (empleado.chkBit_Martes_mod == "1") empleado.Bit_Martes_mod = true;
                if (empleado.chkBit_Miercoles_mod == null) empleado.Bit_Miercoles_mod = false;
                if (empleado.chkBit_Miercoles_mod == "1") empleado.Bit_Miercoles_mod = true;
                if (empleado.chkBit_Jueves_mod == null) empleado.Bit_Jueves_mod = false;
                if (empleado.chkBit_Jueves_mod == "1") empleado.Bit_Jueves_mod = true;
                if (empleado.chkBit_Viernes_mod == null) empleado.Bit_Viernes_mod = false;
                if (empleado.chkBit_Viernes_mod == "1") empleado.Bit_Viernes_mod = true;
                if (empleado.chkBit_Sabado_mod == null) empleado.Bit_Sabado_mod = false;
                if (empleado.chkBit_Sabado_mod == "1") empleado.Bit_Sabado_mod = true;
                if (empleado.chkBit_Domingo_mod == null) empleado.Bit_Domingo_mod = false;
                if (empleado.chkBit_Domingo_mod == "1") empleado.Bit_Domingo_mod = true;

                string Direccion_wa = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                request.Id_Ambiente = 1;
                request.Usuario = entrada.Usuario;
                request.Clave = entrada.Clave;
                request.Aplicacion = 1;
                request.Equipo = "WEB";
                request.Sesion = entrada.Id_Num_cnxSesion;
                request.Pantalla = "EmpleadoDB.Actualizar";

                param.oEntrada = request;
                param.Id_Usuario = entrada.Id_Usuario;
                param.Cve_Operacion = "U";
                // The key comes from Id_Empleado_mod, which Dato_Empleado fills. A form that does
                // not send it back leaves the property at whatever value it has on this object.
                param.Id_Empleado = empleado.Id_Empleado_mod;
                param.Nombre = empleado.Nombre;
                param.Ap_Paterno = empleado.Ap_Paterno;
                param.Ap_Materno = empleado.Ap_Materno;
                param.eMail = empleado.eMail;
                param.Telefono_Fijo = empleado.Telefono_Fijo;
                param.Telefono_Celular = empleado.Telefono_Celular;
                param.Desc_INE = empleado.Desc_INE;
                param.Bit_Lunes = Convert.ToInt32(empleado.Bit_Lunes_mod);
                param.Bit_Martes = Convert.ToInt32(empleado.Bit_Martes_mod);
                param.Bit_Miercoles = Convert.ToInt32(empleado.Bit_Miercoles_mod);
                param.Bit_Jueves = Convert.ToInt32(empleado.Bit_Jueves_mod);
                param.Bit_Viernes = Convert.ToInt32(empleado.Bit_Viernes_mod);
                param.Bit_Sabado = Convert.ToInt32(empleado.Bit_Sabado_mod);
                param.Bit_Domingo = Convert.ToInt32(empleado.Bit_Domingo_mod);
                param.Id_Residencia = Id_Residencia;
                param.Archivos_IMG = Archivos_IMG_mod;

                result = method.Send(Direccion_wa + "api/Empleado/Empleado_pUP", param, "POST");

                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }
                string Cuerpo = result.data.ToString();
                // Any body containing "ERROR" stops the method before the photo call, so the photo
                // list is only sent after a successful update.
                if (Cuerpo.Contains("ERROR"))
                {
                    throw new Exception(Cuerpo);
                }
                // The photo list is sent even when it is empty after filtering. What the endpoint
                // does with an empty list depends on how it handles the "FF" operation.
                Foto_Archivo(entrada, empleado.Id_Empleado_mod, foto_IMG_mod);
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Sends operation "D" for the employee key pId. The employee fields are blanked, and the
        /// method returns true as long as neither failure check triggers.
        /// </summary>
        public bool Eliminar(Acceso entrada, int pId)
        {
            RequestWebApi method = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest request = new EntradaRequest();
            EmpleadoRequest param = new EmpleadoRequest();

            try
            {
                string Direccion_wa = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                request.Id_Ambiente = 1;
                request.Usuario = entrada.Usuario;
                request.Clave = entrada.Clave;
                request.Aplicacion = 1;
                request.Equipo = "WEB";
                request.Sesion = entrada.Id_Num_cnxSesion;
                request.Pantalla = "EmpleadoDB.Eliminar";

                param.oEntrada = request;
                param.Id_Usuario = entrada.Id_Usuario;
                param.Cve_Operacion = "D";
                param.Id_Empleado = pId;

                param.Nombre = "";
                param.Ap_Paterno = "";
                param.Ap_Materno = "";
                param.eMail = "";
                param.Telefono_Fijo = "";
                param.Telefono_Celular = "";
                param.Desc_INE = "";
                param.Bit_Lunes = 0;
                param.Bit_Martes = 0;
                param.Bit_Miercoles = 0;
                param.Bit_Jueves = 0;
                param.Bit_Viernes = 0;
                param.Bit_Sabado = 0;
                param.Bit_Domingo = 0;
                param.Id_Residencia = 0;
                param.Archivos_IMG = "";

                result = method.Send(Direccion_wa + "api/Empleado/Empleado_pUP", param, "POST");
                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }
                string Cuerpo = result.data.ToString();
                if (Cuerpo.Contains("ERROR"))
                {
                    throw new Exception(Cuerpo);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Sends operation "GF" for one employee, with Archivo passed through unchanged in the
        /// Archivos_IMG field. No filtering or path stripping is done here, so the caller supplies
        /// the final value.
        /// </summary>
        public bool Gafete_Archivo(Acceso entrada, int pId_Empleado, string Archivo)
        {
            RequestWebApi method = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest request = new EntradaRequest();
            EmpleadoRequest param = new EmpleadoRequest();

            try
            {
                string Direccion_wa = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                request.Id_Ambiente = 1;
                request.Usuario = entrada.Usuario;
                request.Clave = entrada.Clave;
                request.Aplicacion = 1;
                request.Equipo = "WEB";
                request.Sesion = entrada.Id_Num_cnxSesion;
                request.Pantalla = "EmpleadoDB.Eliminar";

                param.oEntrada = request;
                param.Id_Usuario = entrada.Id_Usuario;
                param.Cve_Operacion = "GF";
                param.Id_Empleado = pId_Empleado;

                param.Nombre = "";
                param.Ap_Paterno = "";
                param.Ap_Materno = "";
                param.eMail = "";
                param.Telefono_Fijo = "";
                param.Telefono_Celular = "";
                param.Desc_INE = "";
                param.Bit_Lunes = 0;
                param.Bit_Martes = 0;
                param.Bit_Miercoles = 0;
                param.Bit_Jueves = 0;
                param.Bit_Viernes = 0;
                param.Bit_Sabado = 0;
                param.Bit_Domingo = 0;
                param.Id_Residencia = 0;
                // The raw Archivo argument goes in this field. Registrar and Actualizar produce
                // pipe-separated bare file names for the same field.
                param.Archivos_IMG = Archivo;

                result = method.Send(Direccion_wa + "api/Empleado/Empleado_pUP", param, "POST");
                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }
                string Cuerpo = result.data.ToString();
                if (Cuerpo.Contains("ERROR"))
                {
                    throw new Exception(Cuerpo);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Sends operation "FF" for one employee, with the given photo list in Archivos_IMG.
        /// Registrar and Actualizar call it after their main request, passing the filtered
        /// "|name|name" string.
        /// </summary>
        public bool Foto_Archivo(Acceso entrada, int pId_Empleado, string Archivo)
        {
            RequestWebApi method = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest request = new EntradaRequest();
            EmpleadoRequest param = new EmpleadoRequest();

            try
            {
                string Direccion_wa = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                request.Id_Ambiente = 1;
                request.Usuario = entrada.Usuario;
                request.Clave = entrada.Clave;
                request.Aplicacion = 1;
                request.Equipo = "WEB";
                request.Sesion = entrada.Id_Num_cnxSesion;
                request.Pantalla = "EmpleadoDB.Eliminar";

                param.oEntrada = request;
                param.Id_Usuario = entrada.Id_Usuario;
                // Only the key and the file string carry data. Every other field is blanked as in
                // the list and delete calls.
                param.Cve_Operacion = "FF";
                param.Id_Empleado = pId_Empleado;

                param.Nombre = "";
                param.Ap_Paterno = "";
                param.Ap_Materno = "";
                param.eMail = "";
                param.Telefono_Fijo = "";
                param.Telefono_Celular = "";
                param.Desc_INE = "";
                param.Bit_Lunes = 0;
                param.Bit_Martes = 0;
                param.Bit_Miercoles = 0;
                param.Bit_Jueves = 0;
                param.Bit_Viernes = 0;
                param.Bit_Sabado = 0;
                param.Bit_Domingo = 0;
                param.Id_Residencia = 0;
                param.Archivos_IMG = Archivo;

                result = method.Send(Direccion_wa + "api/Empleado/Empleado_pUP", param, "POST");
                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }
                string Cuerpo = result.data.ToString();
                if (Cuerpo.Contains("ERROR"))
                {
                    throw new Exception(Cuerpo);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Sends operation "ES" for one employee and returns the text the endpoint places in column
        /// Mensaje of the first row of table 0. That column and row must exist, or reading them
        /// throws and the exception is rewrapped.
        /// </summary>
        public string Entrada_Salida_Complejo(Acceso entrada, int pId_Empleado)
        {
            RequestWebApi method = new RequestWebApi();
            Reply result = new Reply();
            EntradaRequest request = new EntradaRequest();
            EmpleadoRequest param = new EmpleadoRequest();

            try
            {
                string Direccion_wa = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                request.Id_Ambiente = 1;
                request.Usuario = entrada.Usuario;
                request.Clave = entrada.Clave;
                request.Aplicacion = 1;
                request.Equipo = "WEB";
                request.Sesion = entrada.Id_Num_cnxSesion;
                request.Pantalla = "EmpleadoDB.Eliminar";

                param.oEntrada = request;
                param.Id_Usuario = entrada.Id_Usuario;
                param.Cve_Operacion = "ES";
                param.Id_Empleado = pId_Empleado;

                param.Nombre = "";
                param.Ap_Paterno = "";
                param.Ap_Materno = "";
                param.eMail = "";
                param.Telefono_Fijo = "";
                param.Telefono_Celular = "";
                param.Desc_INE = "";
                param.Bit_Lunes = 0;
                param.Bit_Martes = 0;
                param.Bit_Miercoles = 0;
                param.Bit_Jueves = 0;
                param.Bit_Viernes = 0;
                param.Bit_Sabado = 0;
                param.Bit_Domingo = 0;
                param.Id_Residencia = 0;
                param.Archivos_IMG = "";

                result = method.Send(Direccion_wa + "api/Empleado/Empleado_pUP", param, "POST");
                if (result.result == 0)
                {
                    throw new Exception(result.message);
                }
                string Cuerpo = result.data.ToString();
                if (Cuerpo.Contains("ERROR"))
                {
                    throw new Exception(Cuerpo);
                }
                DataSet Registros = JsonConvert.DeserializeObject<DataSet>(Cuerpo);
                // Only the first row is read. Any further rows or tables in the reply are ignored.
                string Mensaje = Registros.Tables[0].Rows[0]["Mensaje"].ToString();
                return Mensaje;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
