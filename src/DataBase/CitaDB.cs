/*
 * Reads and changes appointment (cita) data by calling a web API rather than a database. Each
 * public method fills an EntradaRequest with fixed environment, application and device values plus
 * the caller's credentials and session, wraps it in a request that carries an operation key, and
 * POSTs it to a route under the base address in the Direccion_wa app setting. Replies carry a JSON
 * DataSet, which is read into model lists, an id handed back by ref, or a plain true. The class
 * keeps no state between calls, and each method builds its own RequestWebApi. The capture methods
 * address one cita by the Id_Cita that DatosEncabezado hands back when it is given 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Linq;
using zallaza.Clases;
using zallaza.Models;
using zallaza.Models.Request;
using Newtonsoft.Json;

namespace zallaza.DataBase
{
    /// <summary>
    /// CitaDB clase para el acceso a los datos desde la aplicacion
    /// a la base de datos. (Procedimientos Almacenados)
    /// </summary>
    public class CitaDB
    {
        /// <summary>
        /// Builds the visit log report for a date range, optionally filtered by appointment type,
        /// by sending a ReporteRequest to the report route rather than the cita routes. TipoCita is
        /// a display text, not an id; it is turned into an id through GetIdTipoCita before the
        /// request is built, so every call with a specific type costs an extra lookup of the type
        /// list.
        /// </summary>
        public List<BitacVisita> Bitacora_Visitas(Acceso entrada, DateTime FecIni, DateTime FecFin, string TipoCita)
        {
            List<BitacVisita> lista = new List<BitacVisita>();
            // The reply starts as an empty object and is replaced by whatever Send returns, so the
            // initial instance is never read.
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply(); //Respuesta a la peticion, vendra en formato json dataset
            EntradaRequest EntReq = new EntradaRequest(); //Seccion de entrada que se utiliza para todas las transacciones
            ReporteRequest peticion = new ReporteRequest(); //Seccion de informacion del reporte
            
            try
            {
                // AppSettings returns null for a missing key, so a missing Direccion_wa setting
                // fails here with a NullReferenceException, which the catch below turns into a
                // plain Exception carrying only its message.
                string url_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                int IdTipoCita = 0;

                // A null TipoCita throws here, because Length is read before any check; only an
                // empty string skips the filter without an error.
                if (TipoCita.Length > 0)
                {
                    if (!TipoCita.Contains("Todos"))
                    { IdTipoCita = GetIdTipoCita(entrada, TipoCita); }

                }
                
                // The environment, application and device values are the same fixed constants in
                // every method of this class; only the credentials, session and Pantalla label
                // come from the caller or differ per method.
                EntReq.Id_Ambiente = 1;
                EntReq.Usuario = entrada.Usuario;
                EntReq.Clave = entrada.Clave;
                EntReq.Aplicacion = 1;
                EntReq.Equipo = "WEB";
                EntReq.Sesion = entrada.Id_Num_cnxSesion;
                // Pantalla carries a text label naming the calling method; it is sent with the
                // request and plays no part in choosing the operation.
                EntReq.Pantalla = "CitaDB.Bitacora_Visitas";

                peticion.oEntrada = EntReq;
                peticion.Id_Usuario = entrada.Id_Usuario;
                // Bitac is the operation key for the visit log; the year and month fields are
                // zeroed and the petty-cash flag is false because only the date range and the type
                // filter apply to this report.
                peticion.Cve_Operacion = "Bitac";
                peticion.Fec_Ini = FecIni;
                peticion.Fec_Fin = FecFin;
                peticion.Año = 0;
                peticion.Mes = 0;
                peticion.Bit_CajaChica = false;
                peticion.Valor_Combo = IdTipoCita;

                // The route is appended with no leading slash, so the configured base address has
                // to end with one for the URL to be well formed.
                reply = request.Send(url_wa + "api/Reporte/Consultas_pUP", peticion, "POST");

                // A result of 0 is treated as failure and its message becomes the exception text;
                // any other result value goes on to the data checks.
                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }
                string datos = reply.data.ToString();
                // Besides the result flag, the returned text is searched for ERROR with a
                // case-sensitive substring test over the whole JSON, so the failure can also
                // arrive inside the data; the full text then becomes the exception message.
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }
                // Json.NET reads the text as a DataSet whose property names become table names and
                // whose arrays become rows, so the tables are then addressed by position.
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(datos);

                // Only the first table is read; a reply with no tables throws on this index, and a
                // table with no rows yields an empty list.
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Fec_Cita is formatted as a two-digit day, the full month name in the current
                    // thread culture and a four-digit year, so the month text follows the server's
                    // culture; a null date column makes Convert.ToDateTime throw, while the other
                    // text columns become empty strings when null.
                    BitacVisita oRequest = new BitacVisita()
                    {
                        Id_Cita = Convert.ToInt32(row["Id_Cita"]),
                        Fec_Cita = Convert.ToDateTime(row["Fec_Cita"]).ToString("dd-MMMM-yyyy"),
                        Desc_TipoCita = row["Desc_TipoCita"].ToString(),
                        Nom_Persona = row["Nom_Persona"].ToString(),
                        Fec_Entrada = row["Fec_Entrada"].ToString(),
                        Fec_Salida = row["Fec_Salida"].ToString(),
                        Hora_Entrada = row["Hora_Entrada"].ToString(),
                        Hora_Salida = row["Hora_Salida"].ToString()

                    };
                    lista.Add(oRequest);
                }
                return lista;
            }
            catch (Exception ex)
            {
                // Every failure, whatever its type, leaves as a plain Exception with only the
                // original message, so callers cannot catch specific exception types from this
                // class.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Lists the caller's appointments and also reports, through EnProceso, a counter read from
        /// the first reply table. The reply is expected to hold three tables in a fixed order: the
        /// counter, the appointments and their image files.
        /// </summary>
        public List<Cita> Listar(Acceso entrada, ref int EnProceso)
        {
            List<Cita> lista_cita = new List<Cita>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply(); //Respuesta a la peticion, vendra en formato json dataset
            EntradaRequest EntReq = new EntradaRequest(); //Seccion de entrada que se utiliza para todas las transacciones
            CitaRequest peticion = new CitaRequest(); //Seccion de informacion de las citas

            try
            {
                string url_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                
                EntReq.Id_Ambiente = 1;
                EntReq.Usuario = entrada.Usuario;
                EntReq.Clave = entrada.Clave;
                EntReq.Aplicacion = 1;
                EntReq.Equipo = "WEB";
                EntReq.Sesion = entrada.Id_Num_cnxSesion;
                EntReq.Pantalla = "CitaDB.Listar";

                peticion.oEntrada = EntReq;
                peticion.Id_Usuario = entrada.Id_Usuario;
                // L is the list operation; the date and text fields are filled with placeholders
                // because the request type needs them set even though only the resident and user
                // matter for a list.
                peticion.Cve_Operacion = "L";
                peticion.Id_Cita = 0;
                peticion.Id_TipoCita = 0;
                peticion.Id_Residente = entrada.Id_Residente;
                // DateTime.Now is only a filler value here; the list operation does not use it as
                // a filter on this side.
                peticion.Fec_Cita = DateTime.Now;
                peticion.Hora_Cita = DateTime.Now;
                peticion.Desc_Motivo = "";
                peticion.Id_Cnsc_Cita = 0;
                peticion.Nom_Persona = "";
                peticion.Archivos_IMG = "";

                reply = request.Send(url_wa + "api/Cita/Cita_pUP", peticion, "POST");

                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }
                string datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(datos);

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Every row overwrites EnProceso, so the last row wins; if the first table is
                    // empty the caller's value is left untouched.
                    EnProceso = Convert.ToInt32(row["EnProceso"]);
                }

                //Adicionar al archivo la ruta principal de las imagenes
                string ruta_imagen = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                string nom_archivo = string.Empty;
                string final;
                // The second table holds one row per appointment and the third one row per image
                // file, both keyed by Id_Cita.
                foreach (DataRow row in ds.Tables[1].Rows) //Tablas con las citas
                {
                    int id_cita = Convert.ToInt32(row["Id_Cita"]);
                    // Reset for each appointment, so one with no file gets an empty string instead
                    // of the previous appointment's path.
                    nom_archivo = string.Empty;

                    // The whole file table is scanned for every appointment, so the work grows as
                    // appointments times files.
                    foreach (DataRow row_arch in ds.Tables[2].Rows) //Tablas con los archivos
                    {
                        if (id_cita == Convert.ToInt32(row_arch["Id_Cita"]))
                        {
                            // When several files share an Id_Cita, each match overwrites the last,
                            // so only the final row survives; for example with files a.jpg then
                            // b.jpg for cita 7, Archivo ends as the prefix plus b.jpg.
                            nom_archivo = ruta_imagen + row_arch["Nom_Archivo"].ToString();
                        }
                    }
                    //El de agregar visitantes se habilita o se deshabilita
                    final = "No";
                    // The boolean column becomes the text Si or No, which is what the Cita model
                    // stores in Bit_Terminada; a null value in that column makes Convert.ToBoolean
                    // throw.
                    if (Convert.ToBoolean(row["Bit_Terminada"])) final = "Si"; 
                    // Fec_Cita and Hora_Cita stay DateTime values here, unlike the report and
                    // header methods, which turn them into formatted strings.
                    Cita oResultado = new Cita()
                    {
                        //Extras
                        Id_Colonia = Convert.ToInt32(row["Id_Colonia"]),
                        Id_Residencia = Convert.ToInt32(row["Id_Residencia"]),
                        Id_Residente = Convert.ToInt32(row["Id_Residente"]),
                        //Originales
                        Id_Cita = Convert.ToInt32(row["Id_Cita"]),
                        Id_TipoCita = Convert.ToInt32(row["Id_TipoCita"]),
                        Desc_TipoCita = row["Desc_TipoCita"].ToString(),
                        Fec_Cita = Convert.ToDateTime(row["Fec_Cita"]),
                        Hora_Cita = Convert.ToDateTime(row["Hora_Cita"]),
                        Desc_Motivo = row["Desc_Motivo"].ToString(),
                        Bit_Terminada = final,
                        Con_Arribos = Convert.ToInt32(row["Con_Arribos"]),
                        Nom_Persona = row["Nom_Persona"].ToString(),
                        texto_vigencia = row["Texto_Vigencia"].ToString(),
                        Archivo = nom_archivo,
                        Texto = row["Texto_Cita"].ToString()

                    };

                    lista_cita.Add(oResultado);

                }

                return lista_cita;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Loads the header of an appointment being captured and hands its id back through
        /// pId_Cita. With 0 it asks for a new appointment and receives the next id; with any other
        /// value it reads that appointment's existing header.
        /// </summary>
        public List<CitaCaptura> DatosEncabezado(Acceso entrada, ref int pId_Cita)
        {
            List<CitaCaptura> lista_citacaptura = new List<CitaCaptura>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply(); //Respuesta a la peticion, vendra en formato json dataset
            EntradaRequest EntReq = new EntradaRequest(); //Seccion de entrada que se utiliza para todas las transacciones
            CitaCapturaRequest peticion = new CitaCapturaRequest(); //Seccion de informacion para la captura

            try
            {
                string url_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                EntReq.Id_Ambiente = 1;
                EntReq.Usuario = entrada.Usuario;
                EntReq.Clave = entrada.Clave;
                EntReq.Aplicacion = 1;
                EntReq.Equipo = "WEB";
                EntReq.Sesion = entrada.Id_Num_cnxSesion;
                EntReq.Pantalla = "CitaDB.DatosEncabezado";

                if (pId_Cita == 0) //Si es nueva nos regresa el Id_Cita siguiente
                {
                    peticion.oEntrada = EntReq;
                    peticion.Id_Usuario = entrada.Id_Usuario;
                    peticion.Cve_Operacion = "I"; //Consulta datos citas
                    peticion.Id_Residente = entrada.Id_Residente;
                    peticion.Id_Cita = 0;
                    peticion.Id_TipoCita = 0;
                    peticion.Fec_Cita = DateTime.Now;
                    peticion.Hora_Cita = DateTime.Now;
                    peticion.Desc_Motivo = "";
                    peticion.Nom_Persona = "";
                    peticion.Celular = "";
                    peticion.eMail = "";
                    peticion.Archivos_IMG = "";
                }
                else
                {
                    peticion.oEntrada = EntReq;
                    peticion.Id_Usuario = entrada.Id_Usuario;
                    peticion.Cve_Operacion = "IM"; //Consulta datos citas
                    peticion.Id_Residente = entrada.Id_Residente;
                    peticion.Id_Cita = pId_Cita;
                    peticion.Id_TipoCita = 0;
                    peticion.Fec_Cita = DateTime.Now;
                    peticion.Hora_Cita = DateTime.Now;
                    peticion.Desc_Motivo = "";
                    peticion.Nom_Persona = "";
                    peticion.Celular = "";
                    peticion.eMail = "";
                    peticion.Archivos_IMG = "";
                }

                reply = request.Send(url_wa + "api/CitaCaptura/CitaCaptura_pUP", peticion, "POST");

                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }
                string datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(datos);

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // pId_Cita is overwritten by each row, so after the loop it holds the last
                    // row's id; if no row comes back, the caller's value is left as it was, which
                    // for a new cita means it stays 0.
                    pId_Cita = Convert.ToInt32(row["Id_Cita"]);

                    // Both dates are turned into strings for display: the date with day, full
                    // month name and year, the time with the same date part followed by a 24-hour
                    // clock with seconds.
                    CitaCaptura oResultado = new CitaCaptura()
                    {
                        Id_Residente = Convert.ToInt32(row["Id_Residente"]),
                        Id_Cita = Convert.ToInt32(row["Id_Cita"]),
                        Id_TipoCita = Convert.ToInt32(row["Id_TipoCita"]),
                        Desc_TipoCita = row["Desc_TipoCita"].ToString(),
                        Fec_Cita = Convert.ToDateTime(row["Fec_Cita"]).ToString("dd-MMMM-yyyy"),
                        Hora_Cita = Convert.ToDateTime(row["Hora_Cita"]).ToString("dd-MMMM-yyyy HH:mm:ss"),
                        Desc_Motivo = row["Desc_Motivo"].ToString()

                    };

                    lista_citacaptura.Add(oResultado);

                }

                return lista_citacaptura;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Lists the visitors registered on one appointment through the capture route with
        /// operation L, returning name, phone and email for each row of the first reply table.
        /// </summary>
        public List<CitaCapturaVisitante> DatosVisitante(Acceso entrada, int Id_Cita) // Datos del visitante
        {
            List<CitaCapturaVisitante> lista_dato = new List<CitaCapturaVisitante>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply(); //Respuesta a la peticion, vendra en formato json dataset
            EntradaRequest EntReq = new EntradaRequest(); //Seccion de entrada que se utiliza para todas las transacciones
            CitaCapturaRequest peticion = new CitaCapturaRequest(); //Seccion de informacion para la captura

            try
            {
                string url_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                EntReq.Id_Ambiente = 1;
                EntReq.Usuario = entrada.Usuario;
                EntReq.Clave = entrada.Clave;
                EntReq.Aplicacion = 1;
                EntReq.Equipo = "WEB";
                EntReq.Sesion = entrada.Id_Num_cnxSesion;
                EntReq.Pantalla = "CitaDB.DatosEncabezado";
                
                peticion.oEntrada = EntReq;
                peticion.Id_Usuario = entrada.Id_Usuario;
                // The same L key as in Listar, but sent to the capture route with a
                // CitaCapturaRequest, so it selects visitors there instead of appointments.
                peticion.Cve_Operacion = "L"; //Consulta datos visitantes
                peticion.Id_Residente = entrada.Id_Residente;
                peticion.Id_Cita = Id_Cita;
                peticion.Id_TipoCita = 0;
                peticion.Fec_Cita = DateTime.Now;
                peticion.Hora_Cita = DateTime.Now;
                peticion.Desc_Motivo = "";
                peticion.Nom_Persona = "";
                peticion.Celular = "";
                peticion.eMail = "";
                peticion.Archivos_IMG = "";

                reply = request.Send(url_wa + "api/CitaCaptura/CitaCaptura_pUP", peticion, "POST");

                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }
                string datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(datos);

                // An empty first table gives an empty list; a reply without tables throws on this
                // index.
                foreach (DataRow row in ds.Tables[0].Rows)//Datos del visitante
                {
                    CitaCapturaVisitante oResultado = new CitaCapturaVisitante()
                    {
                        Id_Cita = Convert.ToInt32(row["Id_Cita"]),
                        Nom_Persona = row["Nom_Persona"].ToString(),
                        Celular = row["Celular"].ToString(),
                        eMail = row["eMail"].ToString()

                    };

                    lista_dato.Add(oResultado);

                }

                return lista_dato;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Adds one visitor, with name, phone and email, to an appointment whose id arrives as
        /// text. It returns true on success and throws otherwise, so the return value is never
        /// false.
        /// </summary>
        public bool Agregar_Visitante(Acceso entrada, string pId_Cita, 
            string pNom_Persona, string pCelular, string peMail)
        {
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply(); //Respuesta a la peticion, vendra en formato json dataset
            EntradaRequest EntReq = new EntradaRequest(); //Seccion de entrada que se utiliza para todas las transacciones
            CitaCapturaRequest peticion = new CitaCapturaRequest(); //Seccion de informacion para la captura

            try
            {
                // Convert.ToInt32 on a null string returns 0, so a missing id is sent as cita 0; a
                // non-numeric text throws a FormatException that becomes a plain Exception below.
                int Id_Cita = Convert.ToInt32(pId_Cita);

                string url_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                EntReq.Id_Ambiente = 1;
                EntReq.Usuario = entrada.Usuario;
                EntReq.Clave = entrada.Clave;
                EntReq.Aplicacion = 1;
                EntReq.Equipo = "WEB";
                EntReq.Sesion = entrada.Id_Num_cnxSesion;
                EntReq.Pantalla = "CitaDB.Agregar_Visitante";

                peticion.oEntrada = EntReq;
                peticion.Id_Usuario = entrada.Id_Usuario;
                // A is the add operation; only the visitor fields and the cita id carry real data
                // in this request.
                peticion.Cve_Operacion = "A"; //Agregar visitante
                peticion.Id_Residente = entrada.Id_Residente;
                peticion.Id_Cita = Id_Cita;
                peticion.Id_TipoCita = 0;
                peticion.Fec_Cita = DateTime.Now;
                peticion.Hora_Cita = DateTime.Now;
                peticion.Desc_Motivo = "";
                peticion.Nom_Persona = pNom_Persona;
                peticion.Celular = pCelular;
                peticion.eMail = peMail;
                peticion.Archivos_IMG = "";

                reply = request.Send(url_wa + "api/CitaCaptura/CitaCaptura_pUP", peticion, "POST");

                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }
                string datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }
                
                // Any reply data that passes both checks counts as success; its content is not
                // read.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Removes a visitor from an appointment. The visitor is identified only by cita id and
        /// name, with phone and email sent empty, so the name has to match what the service stores
        /// for that visitor.
        /// </summary>
        public bool Quitar_Visitante(Acceso entrada, string pId_Cita, string pNom_Persona)
        {
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply(); //Respuesta a la peticion, vendra en formato json dataset
            EntradaRequest EntReq = new EntradaRequest(); //Seccion de entrada que se utiliza para todas las transacciones
            CitaCapturaRequest peticion = new CitaCapturaRequest(); //Seccion de informacion para la captura

            try
            {
                int Id_Cita = Convert.ToInt32(pId_Cita);

                string url_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                EntReq.Id_Ambiente = 1;
                EntReq.Usuario = entrada.Usuario;
                EntReq.Clave = entrada.Clave;
                EntReq.Aplicacion = 1;
                EntReq.Equipo = "WEB";
                EntReq.Sesion = entrada.Id_Num_cnxSesion;
                EntReq.Pantalla = "CitaDB.Agregar_Visitante";

                peticion.oEntrada = EntReq;
                peticion.Id_Usuario = entrada.Id_Usuario;
                // Q is the remove operation; as in Agregar_Visitante, a null pId_Cita is sent as 0
                // and a non-numeric one throws before any request is made.
                peticion.Cve_Operacion = "Q"; //Quitar visitante
                peticion.Id_Residente = entrada.Id_Residente;
                peticion.Id_Cita = Id_Cita;
                peticion.Id_TipoCita = 0;
                peticion.Fec_Cita = DateTime.Now;
                peticion.Hora_Cita = DateTime.Now;
                peticion.Desc_Motivo = "";
                peticion.Nom_Persona = pNom_Persona;
                peticion.Celular = "";
                peticion.eMail = "";
                peticion.Archivos_IMG = "";

                reply = request.Send(url_wa + "api/CitaCaptura/CitaCaptura_pUP", peticion, "POST");

                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }
                string datos = reply.data.ToString();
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
        /// Turns an appointment type description into its numeric id by loading the whole type list
        /// through ComboDB and searching for an exact, case-sensitive match on DescCombo. It
        /// returns 0 when no entry matches, so callers cannot tell an unknown text from the
        /// no-filter case.
        /// </summary>
        private int GetIdTipoCita(Acceso entrada, string Desc_TipoCita)
        {
            ComboDB oTipoCitaDB = new ComboDB();
            List<Combo> lista_combo = oTipoCitaDB.Listar_Tipo_Cita(entrada);
            // List.Find returns the first match, so if two entries share the same description, the
            // earlier id in the list is used.
            Combo oResultado = lista_combo.Find((x) => x.DescCombo == Desc_TipoCita);

            if (oResultado != null)
            {
                return Convert.ToInt32(oResultado.IdCombo);
            }
            return 0;
        }
        
        /// <summary>
        /// Saves the header of an appointment being captured: it parses the date and time texts,
        /// resolves the type description to an id and sends operation G. Parsing happens before any
        /// request, so bad input fails without calling the service.
        /// </summary>
        public bool Guardar_Captura(Acceso entrada, string pId_Cita, string pDesc_TipoCita, string pFec_Cita,
            string pHora_Cita, string pDesc_Motivo)
        {
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply(); //Respuesta a la peticion, vendra en formato json dataset
            EntradaRequest EntReq = new EntradaRequest(); //Seccion de entrada que se utiliza para todas las transacciones
            CitaCapturaRequest peticion = new CitaCapturaRequest(); //Seccion de informacion para la captura

            try
            {
                //Convertimos la fecha a datetime
                int año = Convert.ToInt32(pFec_Cita.Substring(0, 4)); 
                // The date text is read by fixed positions: year from 0 to 3, month from 5 to 6,
                // day from 8 to 9, so a yyyy-MM-dd shape fits; the characters at positions 4 and 7
                // are never checked.
                int mes = Convert.ToInt32(pFec_Cita.Substring(5, 2));
                int dia = Convert.ToInt32(pFec_Cita.Substring(8, 2)); 
                // The time text is read as two-digit hour at 0 and two-digit minute at 3, so a
                // HH:mm shape fits; for example 09:45 gives hour 9 and minute 45, and seconds are
                // always 0.
                int hora = Convert.ToInt32(pHora_Cita.Substring(0, 2)); 
                int minutos = Convert.ToInt32(pHora_Cita.Substring(3, 2)); 

                // Texts that are too short make Substring throw, and out-of-range parts such as
                // month 13 or hour 24 make the DateTime constructor throw; both surface as a plain
                // Exception from the catch.
                DateTime nFec_Cita = new DateTime(año, mes, dia);
                // The time value carries the appointment date as well, so both fields sent agree
                // on the day.
                DateTime nHora_Cita = new DateTime(año, mes, dia, hora, minutos, 0);

                //Convertimos el id_cita a entero
                int Id_Cita = Convert.ToInt32(pId_Cita);

                //Convertimos el Desc_TipoCita a entero (Id_TipoCita)
                int Id_TipoCita = GetIdTipoCita(entrada, pDesc_TipoCita);

                string url_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                EntReq.Id_Ambiente = 1;
                EntReq.Usuario = entrada.Usuario;
                EntReq.Clave = entrada.Clave;
                EntReq.Aplicacion = 1;
                EntReq.Equipo = "WEB";
                EntReq.Sesion = entrada.Id_Num_cnxSesion;
                EntReq.Pantalla = "CitaDB.Guardar_Captura";

                peticion.oEntrada = EntReq;
                peticion.Id_Usuario = entrada.Id_Usuario;
                // G saves the header; an unknown type description reaches the service as type 0,
                // since GetIdTipoCita does not throw for a missing match.
                peticion.Cve_Operacion = "G"; //Guardar del contenido
                peticion.Id_Residente = entrada.Id_Residente;
                peticion.Id_Cita = Id_Cita;
                peticion.Id_TipoCita = Id_TipoCita;
                peticion.Fec_Cita = nFec_Cita;
                peticion.Hora_Cita = nHora_Cita;
                peticion.Desc_Motivo = pDesc_Motivo;
                peticion.Nom_Persona = "";
                peticion.Celular = "";
                peticion.eMail = "";
                peticion.Archivos_IMG = "";

                reply = request.Send(url_wa + "api/CitaCaptura/CitaCaptura_pUP", peticion, "POST");

                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }
                string datos = reply.data.ToString();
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
        /// Closes the capture of an appointment with operation F and returns, through
        /// id_cita_final, the Id_Cita found in the first row of the reply's first table.
        /// </summary>
        public bool Finalizar(Acceso entrada, string pId_Cita, ref int id_cita_final)
        {

            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply(); //Respuesta a la peticion, vendra en formato json dataset
            EntradaRequest EntReq = new EntradaRequest(); //Seccion de entrada que se utiliza para todas las transacciones
            CitaCapturaRequest peticion = new CitaCapturaRequest(); //Seccion de informacion para la captura

            try
            {
                //Convertimos el id_cita a entero
                int Id_Cita = Convert.ToInt32(pId_Cita);
                
                string url_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                EntReq.Id_Ambiente = 1;
                EntReq.Usuario = entrada.Usuario;
                EntReq.Clave = entrada.Clave;
                EntReq.Aplicacion = 1;
                EntReq.Equipo = "WEB";
                EntReq.Sesion = entrada.Id_Num_cnxSesion;
                EntReq.Pantalla = "CitaDB.Finalizar";

                peticion.oEntrada = EntReq;
                peticion.Id_Usuario = entrada.Id_Usuario;
                peticion.Cve_Operacion = "F"; //Finalizar cita
                peticion.Id_Residente = entrada.Id_Residente;
                peticion.Id_Cita = Id_Cita;
                peticion.Id_TipoCita = 0;
                peticion.Fec_Cita = DateTime.Now;
                peticion.Hora_Cita = DateTime.Now;
                peticion.Desc_Motivo = "";
                peticion.Nom_Persona = "";
                peticion.Celular = "";
                peticion.eMail = "";
                peticion.Archivos_IMG = "";

                reply = request.Send(url_wa + "api/CitaCaptura/CitaCaptura_pUP", peticion, "POST");

                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }
                string datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(datos);

                // The first row of the first table is read directly, so a reply with no table or
                // no rows throws here and id_cita_final keeps the caller's value.
                id_cita_final = Convert.ToInt32(ds.Tables[0].Rows[0]["Id_Cita"]);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Proceso para registrar la cita creada desde la imagen
        /// </summary>
        /// <param name="entrada"></param>
        /// <param name="pNom_Persona"></param>
        /// <param name="pDesc_TipoCita"></param>
        /// <param name="pFec_Cita"></param>
        /// <param name="pHora_Cita"></param>
        /// <param name="pDesc_Motivo"></param>
        /// <param name="id_cita_final"></param>
        /// <returns></returns>
        public bool Registrar_Cita(Acceso entrada, string pNom_Persona,
            string pDesc_TipoCita, string pFec_Cita, string pHora_Cita, string pDesc_Motivo, ref int id_cita_final)
        {

            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply(); //Respuesta a la peticion, vendra en formato json dataset
            EntradaRequest EntReq = new EntradaRequest(); //Seccion de entrada que se utiliza para todas las transacciones
            CitaCapturaRequest peticion = new CitaCapturaRequest(); //Seccion de informacion para la captura
            try
            {
                //Convertimos la fecha a datetime
                int año = Convert.ToInt32(pFec_Cita.Substring(0, 4));
                int mes = Convert.ToInt32(pFec_Cita.Substring(5, 2));
                int dia = Convert.ToInt32(pFec_Cita.Substring(8, 2));
                int hora = Convert.ToInt32(pHora_Cita.Substring(0, 2));
                int minutos = Convert.ToInt32(pHora_Cita.Substring(3, 2));

                DateTime nFec_Cita = new DateTime(año, mes, dia);
                DateTime nHora_Cita = new DateTime(año, mes, dia, hora, minutos, 0);

                int Id_Cita = 0; // Para guardarlo como nuevo

                //Convertimos el Desc_TipoCita a entero (Id_TipoCita)
                int Id_TipoCita = GetIdTipoCita(entrada, pDesc_TipoCita);

                string url_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                EntReq.Id_Ambiente = 1;
                EntReq.Usuario = entrada.Usuario;
                EntReq.Clave = entrada.Clave;
                EntReq.Aplicacion = 1;
                EntReq.Equipo = "WEB";
                EntReq.Sesion = entrada.Id_Num_cnxSesion;
                // The Pantalla label repeats the one used by Guardar_Captura; the operation is
                // chosen by Cve_Operacion, not by this label.
                EntReq.Pantalla = "CitaDB.Guardar_Captura";

                peticion.oEntrada = EntReq;
                peticion.Id_Usuario = entrada.Id_Usuario;
                // NVOCIT is the operation key for creating a cita in one step, unlike the I, G and
                // F sequence used by the capture screen.
                peticion.Cve_Operacion = "NVOCIT"; //Registro desde la imagen
                peticion.Id_Residente = entrada.Id_Residente;
                peticion.Id_Cita = Id_Cita;
                peticion.Id_TipoCita = Id_TipoCita;
                peticion.Fec_Cita = nFec_Cita;
                peticion.Hora_Cita = nHora_Cita;
                peticion.Desc_Motivo = pDesc_Motivo;
                peticion.Nom_Persona = pNom_Persona;
                peticion.Celular = "";
                peticion.eMail = "";
                peticion.Archivos_IMG = "";

                reply = request.Send(url_wa + "api/CitaCaptura/CitaCaptura_pUP", peticion, "POST");

                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }
                string datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(datos);

                // As in Finalizar, an empty first table or a reply without tables throws here
                // instead of returning false.
                id_cita_final = Convert.ToInt32(ds.Tables[0].Rows[0]["Id_Cita"]);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Closes an appointment with operation FI and attaches an image file text in Archivos_IMG,
        /// the only method here that sends a value in that field. The id arrives already as an int,
        /// so no text conversion happens.
        /// </summary>
        public bool Finalizar_Archivo(Acceso entrada, int pId_Cita, string Archivo)
        {

            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply(); //Respuesta a la peticion, vendra en formato json dataset
            EntradaRequest EntReq = new EntradaRequest(); //Seccion de entrada que se utiliza para todas las transacciones
            CitaCapturaRequest peticion = new CitaCapturaRequest(); //Seccion de informacion para la captura

            try
            {
                
                string url_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                EntReq.Id_Ambiente = 1;
                EntReq.Usuario = entrada.Usuario;
                EntReq.Clave = entrada.Clave;
                EntReq.Aplicacion = 1;
                EntReq.Equipo = "WEB";
                EntReq.Sesion = entrada.Id_Num_cnxSesion;
                EntReq.Pantalla = "CitaDB.Finalizar";

                peticion.oEntrada = EntReq;
                peticion.Id_Usuario = entrada.Id_Usuario;
                peticion.Cve_Operacion = "FI"; //Finalizar cita con archivo de imagen
                peticion.Id_Residente = entrada.Id_Residente;
                peticion.Id_Cita = pId_Cita;
                peticion.Id_TipoCita = 0;
                peticion.Fec_Cita = DateTime.Now;
                peticion.Hora_Cita = DateTime.Now;
                peticion.Desc_Motivo = "";
                peticion.Nom_Persona = "";
                peticion.Celular = "";
                peticion.eMail = "";
                // Archivo is passed through unchanged; nothing here checks that it is empty, a
                // name or a path.
                peticion.Archivos_IMG = Archivo;

                reply = request.Send(url_wa + "api/CitaCaptura/CitaCaptura_pUP", peticion, "POST");

                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }
                string datos = reply.data.ToString();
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
        /// Cancels an appointment's capture with operation CAN on the capture route. Cancelar_Cita
        /// below uses operation D on the list route with a CitaRequest instead, so the two are
        /// separate calls to separate routes.
        /// </summary>
        public bool Cancelar(Acceso entrada, string pId_Cita)
        {

            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply(); //Respuesta a la peticion, vendra en formato json dataset
            EntradaRequest EntReq = new EntradaRequest(); //Seccion de entrada que se utiliza para todas las transacciones
            CitaCapturaRequest peticion = new CitaCapturaRequest(); //Seccion de informacion para la captura

            try
            {
                //Convertimos el id_cita a entero
                int Id_Cita = Convert.ToInt32(pId_Cita);

                string url_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                EntReq.Id_Ambiente = 1;
                EntReq.Usuario = entrada.Usuario;
                EntReq.Clave = entrada.Clave;
                EntReq.Aplicacion = 1;
                EntReq.Equipo = "WEB";
                EntReq.Sesion = entrada.Id_Num_cnxSesion;
                EntReq.Pantalla = "CitaDB.Cancelar";

                peticion.oEntrada = EntReq;
                peticion.Id_Usuario = entrada.Id_Usuario;
                // Only the cita id, resident and user carry data here; a null pId_Cita is sent as
                // cita 0.
                peticion.Cve_Operacion = "CAN"; //Cancelar captura de la cita
                peticion.Id_Residente = entrada.Id_Residente;
                peticion.Id_Cita = Id_Cita;
                peticion.Id_TipoCita = 0;
                peticion.Fec_Cita = DateTime.Now;
                peticion.Hora_Cita = DateTime.Now;
                peticion.Desc_Motivo = "";
                peticion.Nom_Persona = "";
                peticion.Celular = "";
                peticion.eMail = "";
                peticion.Archivos_IMG = "";

                reply = request.Send(url_wa + "api/CitaCaptura/CitaCaptura_pUP", peticion, "POST");

                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }
                string datos = reply.data.ToString();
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
        /// Deletes an appointment through the Cita route with operation D, using the same request
        /// type as Listar; it returns true on success and throws on any failure.
        /// </summary>
        public bool Cancelar_Cita(Acceso entrada, string pId_Cita)
        {

            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply(); //Respuesta a la peticion, vendra en formato json dataset
            EntradaRequest EntReq = new EntradaRequest(); //Seccion de entrada que se utiliza para todas las transacciones
            CitaRequest peticion = new CitaRequest(); //Seccion de informacion para la captura

            try
            {
                //Convertimos el id_cita a entero
                int Id_Cita = Convert.ToInt32(pId_Cita);

                string url_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                EntReq.Id_Ambiente = 1;
                EntReq.Usuario = entrada.Usuario;
                EntReq.Clave = entrada.Clave;
                EntReq.Aplicacion = 1;
                EntReq.Equipo = "WEB";
                EntReq.Sesion = entrada.Id_Num_cnxSesion;
                EntReq.Pantalla = "CitaDB.Cancelar_Cita";

                peticion.oEntrada = EntReq;
                peticion.Id_Usuario = entrada.Id_Usuario;
                peticion.Cve_Operacion = "D"; //Borrar cita
                peticion.Id_Cita = Id_Cita;
                peticion.Id_TipoCita = 0;
                peticion.Id_Residente = entrada.Id_Residente;
                peticion.Fec_Cita = DateTime.Now;
                peticion.Hora_Cita = DateTime.Now;
                peticion.Desc_Motivo = "";
                // Id_Cnsc_Cita exists only on CitaRequest and is zeroed here because the delete is
                // addressed by Id_Cita alone.
                peticion.Id_Cnsc_Cita = 0;
                peticion.Nom_Persona = "";
                peticion.Archivos_IMG = "";

                reply = request.Send(url_wa + "api/Cita/Cita_pUP", peticion, "POST");

                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }
                string datos = reply.data.ToString();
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
        /// Lists, for one appointment, each visitor's sequence number and whether they have arrived
        /// and left, using operation LC on the Cita route.
        /// </summary>
        public List<ArriboSalida> ArriboSalida_Cita(Acceso entrada, int Id_Cita)
        {
            List<ArriboSalida> lista = new List<ArriboSalida>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply(); //Respuesta a la peticion, vendra en formato json dataset
            EntradaRequest EntReq = new EntradaRequest(); //Seccion de entrada que se utiliza para todas las transacciones
            CitaRequest peticion = new CitaRequest(); //Seccion de informacion para la captura

            try
            {
                string url_wa = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                EntReq.Id_Ambiente = 1;
                EntReq.Usuario = entrada.Usuario;
                EntReq.Clave = entrada.Clave;
                EntReq.Aplicacion = 1;
                EntReq.Equipo = "WEB";
                EntReq.Sesion = entrada.Id_Num_cnxSesion;
                EntReq.Pantalla = "CitaDB.ArriboSalida_Cita";

                peticion.oEntrada = EntReq;
                peticion.Id_Usuario = entrada.Id_Usuario;
                peticion.Cve_Operacion = "LC"; //Consulta datos arribos y salidas de las citas
                peticion.Id_Cita = Id_Cita;
                peticion.Id_TipoCita = 0;
                // The resident id is sent as 0 rather than the caller's, so the lookup relies on
                // the cita id and user alone.
                peticion.Id_Residente = 0;
                peticion.Fec_Cita = DateTime.Now;
                peticion.Hora_Cita = DateTime.Now;
                peticion.Desc_Motivo = "";
                peticion.Id_Cnsc_Cita = 0;
                peticion.Nom_Persona = "";
                peticion.Archivos_IMG = "";

                reply = request.Send(url_wa + "api/Cita/Cita_pUP", peticion, "POST");

                if (reply.result == 0)
                {
                    throw new Exception(reply.message);
                }
                string datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {
                    throw new Exception(datos);
                }
                DataSet ds = JsonConvert.DeserializeObject<DataSet>(datos);

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // Bit_Arribo and Bit_Salida go through Convert.ToInt32, so a boolean column
                    // becomes 1 or 0 and a null value throws.
                    ArriboSalida oRequest = new ArriboSalida()
                    {
                        Id_Cita = Convert.ToInt32(row["Id_Cita"]),
                        Nom_Persona = row["Nom_Persona"].ToString(),
                        Id_Cnsc_Cita = Convert.ToInt32(row["Id_Cnsc_Cita"]),
                        Bit_Arribo = Convert.ToInt32(row["Bit_Arribo"]),
                        Bit_Salida = Convert.ToInt32(row["Bit_Salida"])

                    };
                    lista.Add(oRequest);
                }
                return lista;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
    }
}
