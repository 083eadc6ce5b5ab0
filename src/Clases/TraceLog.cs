/*
 * Records session commands, trace lines and errors either in the database through stored
 * procedures or in text files, chosen by AppSettings values. Registrar_Session_Comando stores a
 * command through cnxSesion_pUP and then traces it; if that write fails it records the failure
 * once more with the error bit set, traces it and calls GrabaError. GrabaTrace and GrabaError
 * write files under ruta_inicial unless activarlog_error_archivo is "NO", when they hand off to
 * GrabaTraceDB and GrabaErrorDB. Each database path opens its own connection with the log account
 * after decrypting its password.
 */
using System;
using System.Data.SqlClient;
using Encriptar_DesEncriptar;
using System.IO;
using System.Text.RegularExpressions;
using System.Configuration;
using System.Data;

namespace zallaza.Clases
{
    /// <summary>
    /// Holds no shared state besides the four connection settings read at construction; each call
    /// builds its own connection and clsStoredProcedure, so calls do not depend on each other.
    /// </summary>
    class TraceLog
    {
        /// <summary>
        /// Read when the object is created; ToString on a missing key throws
        /// NullReferenceException, so construction fails unless servidor, basedatos, usuario_log
        /// and clave_log are all present. Only Registrar_Session_Comando uses these fields; the
        /// other methods read the same keys again into locals of the same names.
        /// </summary>
        public string lservidor = ConfigurationManager.AppSettings["servidor"].ToString();

        public string lbasedatos = ConfigurationManager.AppSettings["basedatos"].ToString();

        public string lusuario_log = ConfigurationManager.AppSettings["usuario_log"].ToString();

        /// <summary>
        /// Holds the password in encrypted form; each database method decrypts it with
        /// CCryptorEngine.Desencriptar just before building the connection string.
        /// </summary>
        public string lclave_log = ConfigurationManager.AppSettings["clave_log"].ToString();

        public TraceLog()
        {
        }

        /// <summary>
        /// Writes one command record through cnxSesion_pUP; pBit_Error tells whether this call is
        /// already recording a failure, and it controls the single retry in the catch block.
        /// </summary>
        public void Registrar_Session_Comando( int pAmbiente, string pUsuario,
                                       string pClave,  int    pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion,
                                       string Forma_Base, string pCveOperacion, int pId_Usuario
                                      , string pDesc_Comando, string pDesc_Error, int pBit_Error)
        {
            string Resultado = string.Empty;

            DataSet    ds   = new System.Data.DataSet();

            SqlConnection cnn      = new System.Data.SqlClient.SqlConnection();

            clsStoredProcedure oSql = new clsStoredProcedure(cnn);

            CCryptorEngine cryptorEngine = new CCryptorEngine();

            string lclave_deslog = cryptorEngine.Desencriptar(lclave_log);

            // The connection always uses the usuario_log account and the decrypted clave_log,
            // whatever pUsuario and pClave hold.
            string cnnStr = "server=" + lservidor + ";" +
                    "database=" + lbasedatos + ";" +
                    "uid=" + lusuario_log + ";" +
                    "pwd=" + lclave_deslog;

            string dato_encriptado = System.Configuration.ConfigurationManager.AppSettings["Encriptar"].ToString();

            int lEnc = 0;

            // Only the exact value "SI" turns encryption on: the command text is replaced by its
            // encrypted form and lEnc is sent as 1 instead of 0 to mark that.
            if (dato_encriptado == "SI")
            {
                pDesc_Comando = cryptorEngine.Encriptar(pDesc_Comando);

                lEnc = 1;
            }

            try
            {
                cnn.ConnectionString = cnnStr;

                oSql.reset();               
                // The numbered comments give each value's position in the call, with lEnc
                // following as the tenth, unnumbered one; keep this order when adding values.
                oSql.parametros.add(pCveOperacion);//0 
                oSql.parametros.add(pId_Usuario);//1
                oSql.parametros.add(pId_Num_Aplicacion);//2
                oSql.parametros.add(Id_Num_cnxSesion);//3
                oSql.parametros.add(pNom_Equipo);//4
                oSql.parametros.add(Forma_Base);//5                
                oSql.parametros.add(pDesc_Comando);//6
                oSql.parametros.add(pDesc_Error);//7
                oSql.parametros.add(pBit_Error);//8
                oSql.parametros.add(lEnc);
                oSql.exec("cnxSesion_pUP");

                // Traces oSql.sql rather than pDesc_Comando, and is reached only when exec did not
                // throw.
                GrabaTrace(pUsuario, oSql.sql);

                cnn.Close();
            }
            catch (Exception excepcion)
            {
                Resultado = "ERROR[" + excepcion.Message + "]";

                if (cnn.State == System.Data.ConnectionState.Open)
                    cnn.Close();

                // Bounds recovery to one level: a call with pBit_Error 0 that fails re-enters this
                // method through Graba_Sesion_Trace with pBit_Error 1, and if that second write
                // also fails this check is false, so it stops after tracing and logging. The retry
                // always sends operation "M" and user id 0, and stores oSql.sql with the
                // ERROR[...] text as its error description.
                if (pBit_Error == 0)
                    Graba_Sesion_Trace(pAmbiente, pUsuario,
                    pClave,  pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion,
                    Forma_Base, oSql.sql,true,Resultado);


                // Runs in both the first and the retried failure, so a failed write followed by a
                // failed retry produces two trace entries and two error entries.
                GrabaTrace(pUsuario, oSql.sql, true, Resultado);

                GrabaError(Resultado);
            }
        }

        /// <summary>
        /// Records a command without error: operation "M", user id 0, empty error text and bit 0.
        /// </summary>
        public void Graba_Sesion_Trace(int pAmbiente, string pUsuario,
                                       string pClave, int pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion,
                                       string Forma_Base, string pDesc_Comando)
        {
            Registrar_Session_Comando(pAmbiente, pUsuario,
                 pClave,  pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion,
                Forma_Base, "M", 0, pDesc_Comando, "", 0);
        }

        /// <summary>
        /// Records a failure with the same fixed values but with pMensajeError as the description
        /// and bit 1, which keeps Registrar_Session_Comando from retrying again if this write
        /// fails.
        /// </summary>
        public void Graba_Sesion_Trace(int pAmbiente, string pUsuario,
                string pClave,  int    pId_Num_Aplicacion, string pNom_Equipo, int Id_Num_cnxSesion,
                string Forma_Base,  string pDesc_Comando, bool pError,
                string pMensajeError)
        {
            Registrar_Session_Comando(pAmbiente, pUsuario,
                 pClave,  pId_Num_Aplicacion, pNom_Equipo, Id_Num_cnxSesion,
                Forma_Base, "M", 0, pDesc_Comando, pMensajeError, 1);
        }

        /// <summary>
        /// Database trace writer used when file logging is off; it does nothing only when
        /// activartrace is exactly "NO", so any other value, a blank one included, leaves tracing
        /// on.
        /// </summary>
        public void GrabaTraceDB(string pUsuario, string pComando)
        {
            if (System.Configuration.ConfigurationManager.AppSettings["activartrace"].ToString() == "NO")
                return;

            CCryptorEngine cryptorEngine = new CCryptorEngine();

            string lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();

            string lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();

            string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();

            string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

            string dato_encriptado = System.Configuration.ConfigurationManager.AppSettings["Encriptar"].ToString();

            string lclave_deslog = cryptorEngine.Desencriptar(lclave_log);

            int lEnc = 0;

            string Resultado = string.Empty;

            System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection();

            clsStoredProcedure oSql = new clsStoredProcedure(cnn);

            string cnnStr = "server=" + lservidor + ";" +
                            "database=" + lbasedatos + ";" +
                            "uid=" + lusuario_log + ";" +
                            "pwd=" + lclave_deslog;

            // Same encryption switch as in Registrar_Session_Comando: "SI" replaces pComando with
            // its encrypted text and sets lEnc to 1.
            if (dato_encriptado == "SI")
            {
                pComando = cryptorEngine.Encriptar(pComando);

                lEnc = 1;
            }

            try
            {
                cnn.ConnectionString = cnnStr;

                oSql.reset();
                oSql.parametros.add(pUsuario);
                oSql.parametros.add(pComando);                    
                // The two empty add calls fill the slots where the four-argument overload sends
                // pError and pMensajeError, so both overloads send five values to
                // logRegistraTraceAplicacion_pUP in the same positions.
                oSql.parametros.add();
                oSql.parametros.add();
                oSql.parametros.add(lEnc);                
                oSql.exec("logRegistraTraceAplicacion_pUP");

                cnn.Close();

            }
            catch (Exception excepcion)
            {
                Resultado = "ERROR[" + excepcion.Message + "]";

                if (cnn.State == System.Data.ConnectionState.Open)
                    cnn.Close();

                // A failed trace write is passed to GrabaErrorDB, which ends the chain because it
                // swallows its own failures and calls nothing further.
                GrabaErrorDB(Resultado);
            }
        }

        /// <summary>
        /// Same as the two-argument overload except that pError and pMensajeError are sent in the
        /// third and fourth positions.
        /// </summary>
        public void GrabaTraceDB(string pUsuario, string pComando, bool pError, string pMensajeError)
        {
            if (System.Configuration.ConfigurationManager.AppSettings["activartrace"].ToString() == "NO")
                return;

            CCryptorEngine cryptorEngine = new CCryptorEngine();

            string lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();

            string lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();

            string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();

            string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

            string dato_encriptado = System.Configuration.ConfigurationManager.AppSettings["Encriptar"].ToString();

            string lclave_deslog = cryptorEngine.Desencriptar(lclave_log);

            int lEnc = 0;

            string Resultado = string.Empty;

            System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection();

            clsStoredProcedure oSql = new clsStoredProcedure(cnn);

            string cnnStr = "server=" + lservidor + ";" +
                            "database=" + lbasedatos + ";" +
                            "uid=" + lusuario_log + ";" +
                            "pwd=" + lclave_deslog;

            if (dato_encriptado == "SI")
            {
                pComando = cryptorEngine.Encriptar(pComando);

                lEnc = 1;
            }

            try
            {
                cnn.ConnectionString = cnnStr;

                oSql.reset();
                oSql.parametros.add(pUsuario);
                oSql.parametros.add(pComando);
                oSql.parametros.add(pError);
                oSql.parametros.add(pMensajeError);              
                oSql.parametros.add(lEnc);
                oSql.exec("logRegistraTraceAplicacion_pUP");
                
                cnn.Close();

            }
            catch (Exception excepcion)
            {
                Resultado = "ERROR[" + excepcion.Message + "]";

                if (cnn.State == System.Data.ConnectionState.Open)
                    cnn.Close();

                GrabaErrorDB(Resultado);
            }
        }

        /// <summary>
        /// Writes pError through logRegistraErrorAplicacion_pUP; unlike the trace writers it checks
        /// no activation setting and never encrypts the text, so every call attempts a database
        /// write.
        /// </summary>
        public void GrabaErrorDB(string pError)
        {
            CCryptorEngine cryptorEngine = new CCryptorEngine();

            string lservidor = System.Configuration.ConfigurationManager.AppSettings["servidor"].ToString();

            string lbasedatos = System.Configuration.ConfigurationManager.AppSettings["basedatos"].ToString();

            string lusuario_log = System.Configuration.ConfigurationManager.AppSettings["usuario_log"].ToString();

            string lclave_log = System.Configuration.ConfigurationManager.AppSettings["clave_log"].ToString();

            string lclave_deslog = cryptorEngine.Desencriptar(lclave_log);

            string Resultado = string.Empty;

            System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection();

            clsStoredProcedure oSql = new clsStoredProcedure(cnn);

            string cnnStr = "server=" + lservidor + ";" +
                            "database=" + lbasedatos + ";" +
                            "uid=" + lusuario_log + ";" +
                            "pwd=" + lclave_deslog;
           
            try
            {
                cnn.ConnectionString = cnnStr;

                oSql.reset();
                oSql.parametros.add(pError);
                oSql.exec("logRegistraErrorAplicacion_pUP");
                cnn.Close();

            }
            catch (Exception excepcion)
            {
                // The failure is caught and reported nowhere, so an unreachable database makes
                // error logging fail silently instead of looping back into the other writers.
                Resultado = "ERROR[" + excepcion.Message + "]";

                if (cnn.State == System.Data.ConnectionState.Open)
                    cnn.Close();
            }
        }

        /// <summary>
        /// Chooses the destination: activarlog_error_archivo exactly "NO" sends the trace to the
        /// database, and any other value writes to a file instead, never both.
        /// </summary>
        public void GrabaTrace(string pUsuario, string pComando)
        {
            if (System.Configuration.ConfigurationManager.AppSettings["activarlog_error_archivo"].ToString() == "NO")
            {
                GrabaTraceDB(pUsuario, pComando);
                return;
            }

            try
            {
                string carpeta_archivos = System.Configuration.ConfigurationManager.AppSettings["carpeta_archivos"].ToString();

                string valida_trace = System.Configuration.ConfigurationManager.AppSettings["activartrace"].ToString();

                string ruta_archivos = System.Configuration.ConfigurationManager.AppSettings["ruta_inicial"].ToString();

                // The folder is ruta_inicial, a backslash, carpeta_archivos and a closing
                // backslash; for example base and trace give base\trace\.
                ruta_archivos = ruta_archivos + "\\" + carpeta_archivos+"\\";

                // Creates the folder when absent; this happens even when activartrace is not "SI",
                // in which case nothing is written to it.
                bool res = System.IO.Directory.Exists(ruta_archivos);
                if (!res)
                {
                    System.IO.Directory.CreateDirectory(ruta_archivos);
                }              

                // File tracing needs activartrace to be exactly "SI", while GrabaTraceDB only
                // needs it not to be "NO".
                if (valida_trace == "SI")
                {
                    // Strips CRLF, lone CR and lone LF so a multi-line command becomes one log
                    // line; the parts are joined with nothing between them, so words split across
                    // lines run together.
                    string comando = Regex.Replace(pComando, @"\r\n?|\n", "");
                    
                    // One file per user per day, named user_year_month_day.log with unpadded
                    // numbers: user u1 in month 3 on day 5 writes to u1_<year>_3_5.log. pUsuario
                    // goes into the path unchanged.
                    string archivo_trace = ruta_archivos + pUsuario 
                    + "_" + DateTime.Now.Year.ToString() + "_" + DateTime.Now.Month.ToString()+ "_" + DateTime.Now.Day.ToString() +".log";
                    
                    try
                    {
                        StreamWriter log;
                        
                        // true opens the file for appending, creating it when absent; any failure
                        // opening or writing is swallowed by the empty catch below, so a trace
                        // line can be lost without notice.
                        log = new StreamWriter(archivo_trace, true);                        
                        string fecha = string.Format("{0:dd}/{0:MM}/{0:yyyy} {0:HH}:{0:mm}:{0:ss}", DateTime.Now);       
                        // Each line is the command, two tabs, "-->", two tabs and the dd/MM/yyyy
                        // HH:mm:ss timestamp.
                        string linea = string.Format("{0}\t\t{1}\t\t{2}", comando, "-->", fecha);

                        log.WriteLine(linea);                      
                        log.Close();
                        log = null;

                    }
                    catch 
                    {
                    }
                }
            }
            catch(Exception excepcion)
            {
                  // Fallback for failures outside the write block, such as a missing setting or a
                  // folder that cannot be created: the message goes to ruta_archivos plus
                  // archivo_error, a different setting from ruta_inicial, joined with no
                  // separator, so ruta_archivos must end with one.
                  try
                    {
                        string ruta_archivos = System.Configuration.ConfigurationManager.AppSettings["ruta_archivos"].ToString();

                        string archivo_error = System.Configuration.ConfigurationManager.AppSettings["archivo_error"].ToString();

                        string log_error = ruta_archivos + archivo_error;
                        StreamWriter log;
                        
                        log = new StreamWriter(log_error, true);                        
                        string fecha = string.Format("{0:dd}/{0:MM}/{0:yyyy} {0:HH}:{0:mm}:{0:ss}", DateTime.Now);       
                        string linea = string.Format("{0}\t\t{1}\t\t{2}", excepcion.Message, "-->", fecha);

                        log.WriteLine(linea);                      
                        log.Close();
                        log = null;

                    }
                    catch 
                    {
                    }
                
            }
        }

        /// <summary>
        /// Same routing as the two-argument GrabaTrace; in database mode pError and pMensajeError
        /// go to the four-argument GrabaTraceDB.
        /// </summary>
        public void GrabaTrace(string pUsuario, string pComando, bool pError, string pMensajeError)
        {

            if (System.Configuration.ConfigurationManager.AppSettings["activarlog_error_archivo"].ToString() == "NO")
            {
                GrabaTraceDB(pUsuario, pComando, pError, pMensajeError);
                return;
            }

            try
            {
                string carpeta_archivos = System.Configuration.ConfigurationManager.AppSettings["carpeta_archivos"].ToString();

                string valida_trace = System.Configuration.ConfigurationManager.AppSettings["activartrace"].ToString();

                string ruta_archivos = System.Configuration.ConfigurationManager.AppSettings["ruta_inicial"].ToString();

                ruta_archivos = ruta_archivos + "\\" + carpeta_archivos+"\\";

                bool res = System.IO.Directory.Exists(ruta_archivos);

                if (!res)
                {
                    System.IO.Directory.CreateDirectory(ruta_archivos); 
                }

                if (valida_trace == "SI")
                {
                    string comando = Regex.Replace(pComando, @"\r\n?|\n", "");

                    string archivo_trace = ruta_archivos + pUsuario 
                    + "_" + DateTime.Now.Year.ToString() + "_" + DateTime.Now.Month.ToString() + "_" + DateTime.Now.Day.ToString()+ ".log";

                    try
                    {
                        StreamWriter log;

                        log = new StreamWriter(archivo_trace, true);

                        string fecha = string.Format("{0:dd}/{0:MM}/{0:yyyy} {0:HH}:{0:mm}:{0:ss}", DateTime.Now);

                        string linea = string.Format("{0}\t\t{1}\t\t{2}", comando, "-->", fecha);

                        log.WriteLine(linea);

                        log.Close();
                       
                        log = null;

                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception excepcion)
            {
                try
                {
                    string ruta_archivos = System.Configuration.ConfigurationManager.AppSettings["ruta_archivos"].ToString();

                    string archivo_error = System.Configuration.ConfigurationManager.AppSettings["archivo_error"].ToString();

                    string log_error = ruta_archivos + archivo_error;
                    StreamWriter log;

                    log = new StreamWriter(log_error, true);

                    string fecha = string.Format("{0:dd}/{0:MM}/{0:yyyy} {0:HH}:{0:mm}:{0:ss}", DateTime.Now);

                    string linea = string.Format("{0}\t\t{1}\t\t{2}", excepcion.Message, "-->", fecha);

                    log.WriteLine(linea);
                    log.Close();
                
                    log = null;
                }
                catch
                {
                }
            }
        }    

        /// <summary>
        /// Error counterpart of GrabaTrace with the same database-or-file switch; in file mode it
        /// writes only when activarlog_error is exactly "SI", and activartrace plays no part.
        /// </summary>
        public void GrabaError(string pError)
        {
           
               if (System.Configuration.ConfigurationManager.AppSettings["activarlog_error_archivo"].ToString() == "NO")
               {
                   GrabaErrorDB(pError);
                   return;
               }



            try
            {
                string carpeta_archivos = System.Configuration.ConfigurationManager.AppSettings["carpeta_archivos"].ToString();

                string archivo_error = System.Configuration.ConfigurationManager.AppSettings["archivo_error"].ToString();

                string activarlog_error = System.Configuration.ConfigurationManager.AppSettings["activarlog_error"].ToString();

                string ruta_archivos = System.Configuration.ConfigurationManager.AppSettings["ruta_inicial"].ToString();

                ruta_archivos = ruta_archivos + "\\" + carpeta_archivos +"\\";

                bool res = System.IO.Directory.Exists(ruta_archivos);
                if (!res)
                {
                    System.IO.Directory.CreateDirectory(ruta_archivos);
                }

                if (activarlog_error == "SI")
                {
                    // All errors share one file, archivo_error inside the same folder as the trace
                    // files, with no split by user or day.
                    string log_error = ruta_archivos + archivo_error;
                   
                    try
                    {

                        StreamWriter msglog;
                  
                        msglog = new StreamWriter(log_error,true);
                       
                        // Error lines put the timestamp first, then a tab and the message, the
                        // reverse of the trace line layout.
                        msglog.WriteLine(String.Format("{0:dd}/{0:MM}/{0:yyyy} {0:HH}:{0:mm}:{0:ss}\t{1}", DateTime.Now, pError));

                        msglog.Close();
                    
                        msglog = null;                   
                    }
                    catch
                    {
                    }
                }            
            }
            catch (Exception excepcion)
            {
                // Same fallback as in GrabaTrace: the failure message is appended to ruta_archivos
                // plus archivo_error, and a failure here is dropped.
                try
                {
                    string ruta_archivos = System.Configuration.ConfigurationManager.AppSettings["ruta_archivos"].ToString();

                    string archivo_error = System.Configuration.ConfigurationManager.AppSettings["archivo_error"].ToString();

                    string log_error = ruta_archivos + archivo_error;
                    StreamWriter log;

                    log = new StreamWriter(log_error, true);

                    string fecha = string.Format("{0:dd}/{0:MM}/{0:yyyy} {0:HH}:{0:mm}:{0:ss}", DateTime.Now);

                    string linea = string.Format("{0}\t\t{1}\t\t{2}", excepcion.Message, "-->", fecha);

                    log.WriteLine(linea);
                    log.Close();
                  
                    log = null;
                }
                catch
                {
                }
            }
        }  
    }
}
