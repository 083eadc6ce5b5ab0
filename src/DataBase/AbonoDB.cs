/*
 * Sends abono and cargo queries and changes to a remote web API and turns the replies into UI
 * models. Every public method copies the caller's Acceso credentials and session into an
 * EntradaRequest, wraps it in a ReporteRequest or AbonoRequest whose Cve_Operacion selects the
 * server operation, and POSTs it through RequestWebApi to a path under the Direccion_wa setting. A
 * reply is accepted only when its result is nonzero and its data text lacks "ERROR". Read methods
 * then parse the data as a JSON DataSet, map each row of the first table to a model, and where a
 * second table exists join its file rows back by id under the Archivo_Imagen prefix. Write methods
 * return true or throw, and the class keeps no state between calls.
 */
using ClosedXML.Excel;
using zallaza.Clases;
using zallaza.Models.Request;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;

namespace zallaza.DataBase
{
    /// <summary>
    /// Has no fields, so instances are interchangeable and each call builds its own request
    /// objects. Every method converts any failure into a plain Exception that carries only the
    /// original message.
    /// </summary>
    public class AbonoDB
    {
        #region ConsultasGraficas
        /// <summary>
        /// Returns one Pago per row of the first table that the PagPend report yields for the
        /// calling user. The caller cannot choose a period: the dates are sent as the current time
        /// and Año and Mes as 0.
        /// </summary>
        public List<zallaza.Models.Pago> Listar_Pagos_Pendientes(zallaza.Models.Acceso entrada)
        {
            // Returned as built, so an empty first table gives an empty list, not null.
            List<zallaza.Models.Pago> lista = new List<zallaza.Models.Pago>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ReporteRequest oReporte = new ReporteRequest();
            try
            {
                // Read on every call, so a changed Direccion_wa setting applies to the next
                // request. If the key is missing, the indexer returns null and ToString throws,
                // and the catch below rethrows that as a plain Exception.
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                // Id_Ambiente and Aplicacion are fixed at 1 and Equipo at WEB for every request in
                // this class. Only the user, key, session and user id vary with the caller.
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                // Pantalla carries the class and method name as a text label for the request.
                oEntrada.Pantalla = "AbonoDB.Listar_Pagos_Pendientes";
                oReporte.oEntrada = oEntrada;
                oReporte.Id_Usuario = entrada.Id_Usuario;
                // PagPend is the operation key. The three Pago list methods differ only in this
                // key and in which columns they read back.
                oReporte.Cve_Operacion = "PagPend";
                oReporte.Fec_Ini = DateTime.Now;
                oReporte.Fec_Fin = DateTime.Now;
                oReporte.Año = 0;
                oReporte.Mes = 0;
                oReporte.Bit_CajaChica = false;
                // The relative path is appended with no separator, so Direccion_wa must already
                // end with a slash for the joined address to be well formed.
                reply = request.Send(direccionWA + "api/Reporte/Consultas_pUP", oReporte, "POST");
                // A zero result marks a failure reported by the API layer, and its message becomes
                // the exception text.
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                // The whole reply payload is treated as text before parsing, so the check below
                // sees every table and value at once.
                String datos = reply.data.ToString();
                // This is a case-sensitive substring test over the entire JSON. The word ERROR
                // inside any returned value, such as an Observaciones text, also makes the call
                // throw, while "error" in lower case does not.
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                // Json.NET builds one DataTable per top-level property and infers column types
                // from the values. That is why every field below goes through ToString or Convert
                // rather than a direct cast.
                DataSet tablaGlobal = JsonConvert.DeserializeObject<System.Data.DataSet>(datos);

                // Only Tables[0] is read. A reply with no tables makes this index throw, and the
                // catch rethrows it.
                foreach (System.Data.DataRow rows in tablaGlobal.Tables[0].Rows)
                {
                    zallaza.Models.Pago datosPago = new zallaza.Models.Pago();
                    // A DBNull text column becomes an empty string through ToString. A DBNull
                    // passed to Convert.ToInt32 throws instead, so the numeric columns must never
                    // be null.
                    datosPago.Desc_TipoCargo = rows["Desc_TipoCargo"].ToString();
                    // Fecha keeps the server's text as is, so its format is whatever the JSON
                    // carried.
                    datosPago.Fecha = rows["Fecha"].ToString();
                    datosPago.Id_Cnsc_Cargo = Convert.ToInt32(rows["Id_Cnsc_Cargo"]);
                    // Amounts are held as int. If the JSON carries a fractional amount, Convert
                    // rounds it to the nearest whole number with halves going to the even side:
                    // 150.5 becomes 150 and 151.5 becomes 152.
                    datosPago.Imp_Cargo = Convert.ToInt32(rows["Imp_Cargo"]);
                    datosPago.Imp_Pago = Convert.ToInt32(rows["Imp_Pago"]);
                    datosPago.Imp_Saldo = Convert.ToInt32(rows["Imp_Saldo"]);
                    // Id_Residencia is kept as text here, while the Abono readers below convert
                    // the same column to int.
                    datosPago.Id_Residencia = rows["Id_Residencia"].ToString();
                    lista.Add(datosPago);
                }
                return lista;
            }
            catch (Exception e)
            {
                // Wrapping in a new Exception keeps only the message and drops the original type,
                // stack trace and inner exception. Callers can only tell failures apart by their
                // text.
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Same request shape as Listar_Pagos_Pendientes but with key PagPendAut. Each row carries
        /// both cargo and abono columns, and the model is filled from both.
        /// </summary>
        public List<zallaza.Models.Pago> Listar_Pagos_Pendientes_Autorizar(zallaza.Models.Acceso entrada)
        {
            List<zallaza.Models.Pago> lista = new List<zallaza.Models.Pago>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ReporteRequest oReporte = new ReporteRequest();
            try
            {
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Listar_Pagos_Pendientes_Autorizar";
                oReporte.oEntrada = oEntrada;
                oReporte.Id_Usuario = entrada.Id_Usuario;
                // PagPendAut selects the list of pending abonos; the date, year and month fields
                // stay at the current time and zero.
                oReporte.Cve_Operacion = "PagPendAut";
                oReporte.Fec_Ini = DateTime.Now;
                oReporte.Fec_Fin = DateTime.Now;
                oReporte.Año = 0;
                oReporte.Mes = 0;
                oReporte.Bit_CajaChica = false;
                reply = request.Send(direccionWA + "api/Reporte/Consultas_pUP", oReporte, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                DataSet tablaGlobal = JsonConvert.DeserializeObject<System.Data.DataSet>(datos);

                foreach (System.Data.DataRow rows in tablaGlobal.Tables[0].Rows)
                {
                    zallaza.Models.Pago datosPago = new zallaza.Models.Pago();
                    datosPago.Desc_TipoCargo = rows["Desc_TipoCargo"].ToString();
                    datosPago.Fecha = rows["Fecha"].ToString();
                    datosPago.Id_Cnsc_Cargo = Convert.ToInt32(rows["Id_Cnsc_Cargo"]);
                    datosPago.Imp_Cargo = Convert.ToInt32(rows["Imp_Cargo"]);
                    datosPago.Imp_Pago = Convert.ToInt32(rows["Imp_Pago"]);
                    datosPago.Imp_Saldo = Convert.ToInt32(rows["Imp_Saldo"]);
                    // From here the abono columns are read. Each must exist in the result, because
                    // indexing a DataRow by a missing column name throws ArgumentException.
                    datosPago.Id_Cnsc_Abono = Convert.ToInt32(rows["Id_Cnsc_Abono"]);
                    datosPago.Desc_AbonoStat = rows["Desc_AbonoStat"].ToString();
                    datosPago.Imp_Abono = Convert.ToInt32(rows["Imp_Abono"]);
                    datosPago.Desc_TipoAbono = rows["Desc_TipoAbono"].ToString();
                    // Fec_Abono stays text here, whereas the Abono readers parse the same column
                    // with Convert.ToDateTime.
                    datosPago.Fec_Abono = rows["Fec_Abono"].ToString();
                    datosPago.Referencia = rows["Referencia"].ToString();
                    datosPago.Observaciones = rows["Observaciones"].ToString();
                    lista.Add(datosPago);
                }
                return lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Column-for-column the same mapping as Listar_Pagos_Pendientes_Autorizar under key
        /// PagAut, so the two results must expose the same column names.
        /// </summary>
        public List<zallaza.Models.Pago> Listar_Pagos_Autorizados(zallaza.Models.Acceso entrada)
        {
            List<zallaza.Models.Pago> lista = new List<zallaza.Models.Pago>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            ReporteRequest oReporte = new ReporteRequest();
            try
            {
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Listar_Pagos_Autorizados";
                oReporte.oEntrada = oEntrada;
                oReporte.Id_Usuario = entrada.Id_Usuario;
                // PagAut is the only request value that differs from the pending-authorization
                // list.
                oReporte.Cve_Operacion = "PagAut";
                oReporte.Fec_Ini = DateTime.Now;
                oReporte.Fec_Fin = DateTime.Now;
                oReporte.Año = 0;
                oReporte.Mes = 0;
                oReporte.Bit_CajaChica = false;
                reply = request.Send(direccionWA + "api/Reporte/Consultas_pUP", oReporte, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                DataSet tablaGlobal = JsonConvert.DeserializeObject<System.Data.DataSet>(datos);

                foreach (System.Data.DataRow rows in tablaGlobal.Tables[0].Rows)
                {
                    zallaza.Models.Pago datosPago = new zallaza.Models.Pago();
                    datosPago.Desc_TipoCargo = rows["Desc_TipoCargo"].ToString();
                    datosPago.Fecha = rows["Fecha"].ToString();
                    datosPago.Id_Cnsc_Cargo = Convert.ToInt32(rows["Id_Cnsc_Cargo"]);
                    datosPago.Imp_Cargo = Convert.ToInt32(rows["Imp_Cargo"]);
                    datosPago.Imp_Pago = Convert.ToInt32(rows["Imp_Pago"]);
                    datosPago.Imp_Saldo = Convert.ToInt32(rows["Imp_Saldo"]);
                    // Id_Cnsc_Abono and Imp_Abono must be non-null numbers in every row, or
                    // Convert.ToInt32 throws and the whole list fails.
                    datosPago.Id_Cnsc_Abono = Convert.ToInt32(rows["Id_Cnsc_Abono"]);
                    datosPago.Desc_AbonoStat = rows["Desc_AbonoStat"].ToString();
                    datosPago.Imp_Abono = Convert.ToInt32(rows["Imp_Abono"]);
                    datosPago.Desc_TipoAbono = rows["Desc_TipoAbono"].ToString();
                    datosPago.Fec_Abono = rows["Fec_Abono"].ToString();
                    datosPago.Referencia = rows["Referencia"].ToString();
                    datosPago.Observaciones = rows["Observaciones"].ToString();
                    lista.Add(datosPago);
                }
                return lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion
        #region Captura Abono
        /// <summary>
        /// Lists abonos under key LAPA and attaches one picture path to each. The reply must carry
        /// two tables: abono rows in Tables[0] and file rows in Tables[1].
        /// </summary>
        public List<zallaza.Models.Abono> Listar_Abonos_Capturados(zallaza.Models.Acceso entrada)
        {
            List<zallaza.Models.Abono> lista = new List<zallaza.Models.Abono>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AbonoRequest oAbono = new AbonoRequest();
            try
            {
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Listar_Abonos_Capturados";
                oAbono.oEntrada = oEntrada;
                oAbono.Id_Usuario = entrada.Id_Usuario;
                // Every AbonoRequest field is set even when the operation may not use it, so the
                // serialized request always carries the full field set. LAPA passes no ids and is
                // driven only by the user and session.
                oAbono.Cve_Operacion = "LAPA";
                oAbono.Id_Cnsc_Abono = 0;
                oAbono.Id_Cnsc_Cargo = 0;
                oAbono.Id_Colonia = 0;
                oAbono.Id_Residencia = 0;
                oAbono.Fec_Movimiento = DateTime.Now;
                oAbono.Id_TipoCargo = 0;
                oAbono.Imp_Cargo = 0;
                oAbono.Bit_Pagado = false;
                oAbono.Fec_pago = DateTime.Now;
                oAbono.Id_Abono_Stat = 0;
                oAbono.Id_TipoPago = 0;
                oAbono.Imp_Abono = 0;
                oAbono.Referencia = "";
                oAbono.Observaciones = "";
                oAbono.Archivos_IMG = "";
                // All abono operations share this one endpoint, and Cve_Operacion alone tells them
                // apart.
                reply = request.Send(direccionWA + "api/Abono/Abono_pUP", oAbono, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                DataSet tablaGlobal = JsonConvert.DeserializeObject<System.Data.DataSet>(datos);
                // Archivo_Imagen is joined directly in front of each Ruta_Archivo value, so it
                // must already end with whatever separator the file names need.
                String ruta_img = System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                foreach (System.Data.DataRow rows in tablaGlobal.Tables[0].Rows)
                {
                    // File rows are matched on Id_Cnsc_Cargo alone here, so abonos of the same
                    // cargo receive the same first picture.
                    int idCnscCargoP = Convert.ToInt32(rows["Id_Cnsc_Cargo"]);
                    String fotoP = String.Empty;
                    String file_imagenP = String.Empty;
                    bool primerP = true;
                    // This is a full scan of Tables[1] for every row of Tables[0], so the cost is
                    // rows times files: 200 abonos and 500 files mean 100,000 comparisons.
                    foreach (System.Data.DataRow rowsArchivo in tablaGlobal.Tables[1].Rows)
                    {
                        int idCnscCargoArchivo = Convert.ToInt32(rowsArchivo["Id_Cnsc_Cargo"]);
                        if (idCnscCargoP == idCnscCargoArchivo)
                        {
                            file_imagenP = file_imagenP + "|" + ruta_img + rowsArchivo["Ruta_Archivo"].ToString();
                            // The first matching file in Tables[1] order becomes the picture, and
                            // later matches never replace it.
                            if (primerP)
                            {
                                fotoP = ruta_img + rowsArchivo["Ruta_Archivo"].ToString();
                                primerP = false;
                            }
                        }
                    }
                    // With no matching file, fotoP is still empty and the default picture under
                    // the same prefix is used: a prefix P gives P followed by No_Foto_256.png.
                    if (fotoP.Length == 0)
                    {
                        String noFoto = "No_Foto_256.png";
                        fotoP = ruta_img + noFoto;
                    }
                    // Fields that LAPA does not supply are filled with fixed values: 0, false, the
                    // current time and empty strings. Each description goes into both its add and
                    // mod field, so both start with the row's value.
                    zallaza.Models.Abono datosAbono = new zallaza.Models.Abono
                    {
                        Id_Cnsc_Abono = Convert.ToInt32(rows["Id_Cnsc_Abono"]),
                        Id_Cnsc_Cargo = Convert.ToInt32(rows["Id_Cnsc_Cargo"]),
                        Con_Abonos = "",
                        Id_Colonia = 0,
                        Id_Residencia = Convert.ToInt32(rows["Id_Residencia"]),
                        Fec_Movimiento = DateTime.Now,
                        Id_TipoCargo = Convert.ToInt32(rows["Id_TipoCargo"]),
                        Imp_Cargo = Convert.ToInt32(rows["Imp_Cargo"]),
                        Bit_Pagado = false,
                        Fec_pago = DateTime.Now,
                        Id_Abono_Stat = 0,
                        Id_TipoPago = Convert.ToInt32(rows["Id_TipoPago"]),
                        Imp_Abono = Convert.ToInt32(rows["Imp_Abono"]),
                        Referencia = rows["Referencia"].ToString(),
                        Observaciones = rows["Observaciones"].ToString(),
                        Imp_Saldo = Convert.ToInt32(rows["Imp_Saldo"]),
                        Estatus = rows["Estatus"].ToString(),
                        Fec_Abono = Convert.ToDateTime(rows["Fec_Abono"]),
                        cbResidenciaadd = rows["Desc_Residencia"].ToString(),
                        cbResidenciamod = rows["Desc_Residencia"].ToString(),
                        cbTipo_Cargoadd = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Cargomod = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Pagoadd = rows["Desc_TipoPago"].ToString(),
                        cbTipo_Pagomod = rows["Desc_TipoPago"].ToString(),
                        Archivos_IMG_add = "",
                        Archivos_IMG_mod = "",
                        Foto = fotoP,
                    };
                    // Each abono row yields exactly one model, even when it matched several file
                    // rows.
                    lista.Add(datosAbono);
                }
                return lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion
        #region Administracion Abono
        /// <summary>
        /// Key LCCS returns cargos with their running totals. Only Tables[0] is read, and
        /// Con_Abonos is copied as text.
        /// </summary>
        public List<zallaza.Models.Abono> Listar_Cargos_Con_Saldo(zallaza.Models.Acceso entrada)
        {
            List<zallaza.Models.Abono> lista = new List<zallaza.Models.Abono>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AbonoRequest oAbono = new AbonoRequest();
            try
            {
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Listar_Cargos_Con_Saldo";
                oAbono.oEntrada = oEntrada;
                oAbono.Id_Usuario = entrada.Id_Usuario;
                // LCCS takes no ids from the caller; the user and session are the only inputs that
                // vary.
                oAbono.Cve_Operacion = "LCCS";
                oAbono.Id_Cnsc_Abono = 0;
                oAbono.Id_Cnsc_Cargo = 0;
                oAbono.Id_Colonia = 0;
                oAbono.Id_Residencia = 0;
                oAbono.Fec_Movimiento = DateTime.Now;
                oAbono.Id_TipoCargo = 0;
                oAbono.Imp_Cargo = 0;
                oAbono.Bit_Pagado = false;
                oAbono.Fec_pago = DateTime.Now;
                oAbono.Id_Abono_Stat = 0;
                oAbono.Id_TipoPago = 0;
                oAbono.Imp_Abono = 0;
                oAbono.Referencia = "";
                oAbono.Observaciones = "";
                oAbono.Archivos_IMG = "";
                reply = request.Send(direccionWA + "api/Abono/Abono_pUP", oAbono, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                // Nothing here touches Tables[1], so a reply with a single table is enough.
                DataSet tablaGlobal = JsonConvert.DeserializeObject<System.Data.DataSet>(datos);
                foreach (System.Data.DataRow rows in tablaGlobal.Tables[0].Rows)
                {
                    // This mapping reads no payment-type column. Id_TipoPago stays 0 and both
                    // payment descriptions stay empty.
                    zallaza.Models.Abono datosAbono = new zallaza.Models.Abono
                    {
                        Id_Cnsc_Abono = Convert.ToInt32(rows["Id_Cnsc_Abono"]),
                        Id_Cnsc_Cargo = Convert.ToInt32(rows["Id_Cnsc_Cargo"]),
                        Con_Abonos = rows["Con_Abonos"].ToString(),
                        Id_Colonia = 0,
                        Id_Residencia = Convert.ToInt32(rows["Id_Residencia"]),
                        Fec_Movimiento = DateTime.Now,
                        Id_TipoCargo = Convert.ToInt32(rows["Id_TipoCargo"]),
                        Imp_Cargo = Convert.ToInt32(rows["Imp_Cargo"]),
                        Bit_Pagado = false,
                        Fec_pago = DateTime.Now,
                        Id_Abono_Stat = 0,
                        Id_TipoPago = 0,
                        Imp_Abono = Convert.ToInt32(rows["Imp_Abono"]),
                        Referencia = rows["Referencia"].ToString(),
                        Observaciones = rows["Observaciones"].ToString(),
                        Imp_Saldo = Convert.ToInt32(rows["Imp_Saldo"]),
                        Estatus = rows["Estatus"].ToString(),
                        Fec_Abono = Convert.ToDateTime(rows["Fec_Abono"]),
                        cbResidenciaadd = rows["Desc_Residencia"].ToString(),
                        cbResidenciamod = rows["Desc_Residencia"].ToString(),
                        cbTipo_Cargoadd = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Cargomod = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Pagoadd = "",
                        cbTipo_Pagomod = "",
                        Archivos_IMG_add = "",
                        Archivos_IMG_mod = "",
                    };
                    lista.Add(datosAbono);
                }
                return lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Key LCCSD with pId sent as Id_Cnsc_Cargo. The result is still a list, which is empty if
        /// no row comes back for that id.
        /// </summary>
        public List<zallaza.Models.Abono> Datos_Cargo(zallaza.Models.Acceso entrada, int pId)
        {
            List<zallaza.Models.Abono> lista = new List<zallaza.Models.Abono>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AbonoRequest oAbono = new AbonoRequest();
            try
            {
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Datos_Cargo";
                oAbono.oEntrada = oEntrada;
                oAbono.Id_Usuario = entrada.Id_Usuario;
                // LCCSD differs from LCCS only in carrying the cargo id in Id_Cnsc_Cargo.
                oAbono.Cve_Operacion = "LCCSD";
                oAbono.Id_Cnsc_Abono = 0;
                oAbono.Id_Cnsc_Cargo = pId;
                oAbono.Id_Colonia = 0;
                oAbono.Id_Residencia = 0;
                oAbono.Fec_Movimiento = DateTime.Now;
                oAbono.Id_TipoCargo = 0;
                oAbono.Imp_Cargo = 0;
                oAbono.Bit_Pagado = false;
                oAbono.Fec_pago = DateTime.Now;
                oAbono.Id_Abono_Stat = 0;
                oAbono.Id_TipoPago = 0;
                oAbono.Imp_Abono = 0;
                oAbono.Referencia = "";
                oAbono.Observaciones = "";
                oAbono.Archivos_IMG = "";
                reply = request.Send(direccionWA + "api/Abono/Abono_pUP", oAbono, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                DataSet tablaGlobal = JsonConvert.DeserializeObject<System.Data.DataSet>(datos);
                String ruta_img = System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                foreach (System.Data.DataRow rows in tablaGlobal.Tables[0].Rows)
                {
                    // The ids are also copied into Id_Cnsc_Abono_mod and Id_Cnsc_Cargo_mod, so the
                    // mod-side keys start equal to the originals.
                    zallaza.Models.Abono datosAbono = new zallaza.Models.Abono
                    {
                        Id_Cnsc_Abono = Convert.ToInt32(rows["Id_Cnsc_Abono"]),
                        Id_Cnsc_Cargo = Convert.ToInt32(rows["Id_Cnsc_Cargo"]),
                        Id_Cnsc_Abono_mod = Convert.ToInt32(rows["Id_Cnsc_Abono"]),
                        Id_Cnsc_Cargo_mod = Convert.ToInt32(rows["Id_Cnsc_Cargo"]),
                        Con_Abonos = rows["Con_Abonos"].ToString(),
                        Id_Colonia = 0,
                        Id_Residencia = Convert.ToInt32(rows["Id_Residencia"]),
                        Fec_Movimiento = DateTime.Now,
                        Id_TipoCargo = Convert.ToInt32(rows["Id_TipoCargo"]),
                        Imp_Cargo = Convert.ToInt32(rows["Imp_Cargo"]),
                        Bit_Pagado = false,
                        Fec_pago = DateTime.Now,
                        Id_Abono_Stat = 0,
                        Id_TipoPago = 0,
                        Imp_Abono = Convert.ToInt32(rows["Imp_Abono"]),
                        Referencia = rows["Referencia"].ToString(),
                        Observaciones = rows["Observaciones"].ToString(),
                        Imp_Saldo = Convert.ToInt32(rows["Imp_Saldo"]),
                        Estatus = rows["Estatus"].ToString(),
                        Fec_Abono = Convert.ToDateTime(rows["Fec_Abono"]),
                        cbResidenciaadd = rows["Desc_Residencia"].ToString(),
                        cbResidenciamod = rows["Desc_Residencia"].ToString(),
                        cbTipo_Cargoadd = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Cargomod = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Pagoadd = "",
                        cbTipo_Pagomod = "",
                        Archivos_IMG_add = "",
                        Archivos_IMG_mod = "",
                    };
                    lista.Add(datosAbono);
                }
                return lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Key LCAR with pId as Id_Cnsc_Cargo. Unlike the saldo readers, it reads Id_TipoPago and
        /// Desc_TipoPago, so those columns must be present.
        /// </summary>
        public List<zallaza.Models.Abono> Listar_Cargos_Con_Abono(zallaza.Models.Acceso entrada, int pId)
        {
            List<zallaza.Models.Abono> lista = new List<zallaza.Models.Abono>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AbonoRequest oAbono = new AbonoRequest();
            try
            {
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Listar_Cargos_Con_Abono";
                oAbono.oEntrada = oEntrada;
                oAbono.Id_Usuario = entrada.Id_Usuario;
                // pId travels in Id_Cnsc_Cargo; Id_Cnsc_Abono stays 0.
                oAbono.Cve_Operacion = "LCAR";
                oAbono.Id_Cnsc_Abono = 0;
                oAbono.Id_Cnsc_Cargo = pId;
                oAbono.Id_Colonia = 0;
                oAbono.Id_Residencia = 0;
                oAbono.Fec_Movimiento = DateTime.Now;
                oAbono.Id_TipoCargo = 0;
                oAbono.Imp_Cargo = 0;
                oAbono.Bit_Pagado = false;
                oAbono.Fec_pago = DateTime.Now;
                oAbono.Id_Abono_Stat = 0;
                oAbono.Id_TipoPago = 0;
                oAbono.Imp_Abono = 0;
                oAbono.Referencia = "";
                oAbono.Observaciones = "";
                oAbono.Archivos_IMG = "";
                reply = request.Send(direccionWA + "api/Abono/Abono_pUP", oAbono, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                DataSet tablaGlobal = JsonConvert.DeserializeObject<System.Data.DataSet>(datos);
                foreach (System.Data.DataRow rows in tablaGlobal.Tables[0].Rows)
                {
                    // Con_Abonos is read as text, while Fec_Movimiento and Fec_pago are filled
                    // with the current time rather than from the row.
                    zallaza.Models.Abono datosAbono = new zallaza.Models.Abono
                    {
                        Id_Cnsc_Abono = Convert.ToInt32(rows["Id_Cnsc_Abono"]),
                        Id_Cnsc_Cargo = Convert.ToInt32(rows["Id_Cnsc_Cargo"]),
                        Con_Abonos = rows["Con_Abonos"].ToString(),
                        Id_Colonia = 0,
                        Id_Residencia = Convert.ToInt32(rows["Id_Residencia"]),
                        Fec_Movimiento = DateTime.Now,
                        Id_TipoCargo = Convert.ToInt32(rows["Id_TipoCargo"]),
                        Imp_Cargo = Convert.ToInt32(rows["Imp_Cargo"]),
                        Bit_Pagado = false,
                        Fec_pago = DateTime.Now,
                        Id_Abono_Stat = 0,
                        Id_TipoPago = Convert.ToInt32(rows["Id_TipoPago"]),
                        Imp_Abono = Convert.ToInt32(rows["Imp_Abono"]),
                        Referencia = rows["Referencia"].ToString(),
                        Observaciones = rows["Observaciones"].ToString(),
                        Imp_Saldo = Convert.ToInt32(rows["Imp_Saldo"]),
                        Estatus = rows["Estatus"].ToString(),
                        Fec_Abono = Convert.ToDateTime(rows["Fec_Abono"]),
                        cbResidenciaadd = rows["Desc_Residencia"].ToString(),
                        cbResidenciamod = rows["Desc_Residencia"].ToString(),
                        cbTipo_Cargoadd = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Cargomod = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Pagoadd = rows["Desc_TipoPago"].ToString(),
                        cbTipo_Pagomod = rows["Desc_TipoPago"].ToString(),
                        Archivos_IMG_add = "",
                        Archivos_IMG_mod = "",
                    };
                    lista.Add(datosAbono);
                }
                return lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Key LCARD with pId sent as Id_Cnsc_Abono. It returns the abono rows together with every
        /// stored file path for each row.
        /// </summary>
        public List<zallaza.Models.Abono> Datos_Cargo_Abono(zallaza.Models.Acceso entrada, int pId)
        {
            List<zallaza.Models.Abono> lista = new List<zallaza.Models.Abono>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AbonoRequest oAbono = new AbonoRequest();
            try
            {
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Datos_Cargo";
                oAbono.oEntrada = oEntrada;
                oAbono.Id_Usuario = entrada.Id_Usuario;
                oAbono.Cve_Operacion = "LCARD";
                // Here the id goes into Id_Cnsc_Abono and Id_Cnsc_Cargo is 0, the reverse of the
                // LCCSD and LCAR calls.
                oAbono.Id_Cnsc_Abono = pId;
                oAbono.Id_Cnsc_Cargo = 0;
                oAbono.Id_Colonia = 0;
                oAbono.Id_Residencia = 0;
                oAbono.Fec_Movimiento = DateTime.Now;
                oAbono.Id_TipoCargo = 0;
                oAbono.Imp_Cargo = 0;
                oAbono.Bit_Pagado = false;
                oAbono.Fec_pago = DateTime.Now;
                oAbono.Id_Abono_Stat = 0;
                oAbono.Id_TipoPago = 0;
                oAbono.Imp_Abono = 0;
                oAbono.Referencia = "";
                oAbono.Observaciones = "";
                oAbono.Archivos_IMG = "";
                reply = request.Send(direccionWA + "api/Abono/Abono_pUP", oAbono, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                // The reply must contain at least two tables, because the loop below indexes
                // Tables[1].
                DataSet tablaGlobal = JsonConvert.DeserializeObject<System.Data.DataSet>(datos);
                String ruta_img = System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                foreach (System.Data.DataRow rows in tablaGlobal.Tables[0].Rows)
                {
                    int idCnscAbono = Convert.ToInt32(rows["Id_Cnsc_Abono"]);
                    int idCnscCargo = Convert.ToInt32(rows["Id_Cnsc_Cargo"]);
                    // The list starts empty and gains a '|' before each path. Files a.jpg and
                    // b.jpg under prefix P give '|Pa.jpg|Pb.jpg', and with no files the list stays
                    // empty. The leading separator produces an empty first entry when the list is
                    // split.
                    String file_imagenP = String.Empty;
                    foreach (System.Data.DataRow rowsArchivo in tablaGlobal.Tables[1].Rows)
                    {
                        int idCnscAbonoArchivo = Convert.ToInt32(rowsArchivo["Id_Cnsc_Abono"]);
                        int idCnscCargoArchivo = Convert.ToInt32(rowsArchivo["Id_Cnsc_Cargo"]);
                        // A file belongs to the row only when both its abono id and its cargo id
                        // match. A file with the right abono id but another cargo id is left out.
                        if ((idCnscAbono == idCnscAbonoArchivo)
                         && (idCnscCargo == idCnscCargoArchivo))
                        {
                            file_imagenP = file_imagenP + "|" + ruta_img + rowsArchivo["Ruta_Archivo"].ToString();
                        }
                    }
                    // The joined path list goes into both Archivos_IMG_add and Archivos_IMG_mod.
                    // Registrar and Actualizar later split that same '|' format back apart.
                    zallaza.Models.Abono datosAbono = new zallaza.Models.Abono
                    {
                        Id_Cnsc_Abono = Convert.ToInt32(rows["Id_Cnsc_Abono"]),
                        Id_Cnsc_Cargo = Convert.ToInt32(rows["Id_Cnsc_Cargo"]),
                        Id_Cnsc_Abono_mod = Convert.ToInt32(rows["Id_Cnsc_Abono"]),
                        Id_Cnsc_Cargo_mod = Convert.ToInt32(rows["Id_Cnsc_Cargo"]),
                        Id_Colonia = 0,
                        Id_Residencia = Convert.ToInt32(rows["Id_Residencia"]),
                        Fec_Movimiento = DateTime.Now,
                        Id_TipoCargo = Convert.ToInt32(rows["Id_TipoCargo"]),
                        Imp_Cargo = Convert.ToInt32(rows["Imp_Cargo"]),
                        Bit_Pagado = false,
                        Fec_pago = DateTime.Now,
                        Id_Abono_Stat = 0,
                        Id_TipoPago = Convert.ToInt32(rows["Id_TipoPago"]),
                        Imp_Abono = Convert.ToInt32(rows["Imp_Abono"]),
                        Referencia = rows["Referencia"].ToString(),
                        Observaciones = rows["Observaciones"].ToString(),
                        Imp_Saldo = Convert.ToInt32(rows["Imp_Saldo"]),
                        Estatus = rows["Estatus"].ToString(),
                        Fec_Abono = Convert.ToDateTime(rows["Fec_Abono"]),
                        cbResidenciaadd = rows["Desc_Residencia"].ToString(),
                        cbResidenciamod = rows["Desc_Residencia"].ToString(),
                        cbTipo_Cargoadd = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Cargomod = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Pagoadd = rows["Desc_TipoPago"].ToString(),
                        cbTipo_Pagomod = rows["Desc_TipoPago"].ToString(),
                        Archivos_IMG_add = file_imagenP,
                        Archivos_IMG_mod = file_imagenP,
                    };
                    lista.Add(datosAbono);
                }
                return lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Key LCP with no ids. It reads the widest column set: Id_Colonia, Fec_Movimiento,
        /// Bit_Pagado, Fec_pago and Id_Abono_Stat come from the row instead of being filled with
        /// defaults.
        /// </summary>
        public List<zallaza.Models.Abono> Listar(zallaza.Models.Acceso entrada)
        {
            List<zallaza.Models.Abono> lista = new List<zallaza.Models.Abono>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AbonoRequest oAbono = new AbonoRequest();
            try
            {
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Listar";
                oAbono.oEntrada = oEntrada;
                oAbono.Id_Usuario = entrada.Id_Usuario;
                // LCP leaves every id at 0, so the result set depends only on the calling user.
                oAbono.Cve_Operacion = "LCP";
                oAbono.Id_Cnsc_Abono = 0;
                oAbono.Id_Cnsc_Cargo = 0;
                oAbono.Id_Colonia = 0;
                oAbono.Id_Residencia = 0;
                oAbono.Fec_Movimiento = DateTime.Now;
                oAbono.Id_TipoCargo = 0;
                oAbono.Imp_Cargo = 0;
                oAbono.Bit_Pagado = false;
                oAbono.Fec_pago = DateTime.Now;
                oAbono.Id_Abono_Stat = 0;
                oAbono.Id_TipoPago = 0;
                oAbono.Imp_Abono = 0;
                oAbono.Referencia = "";
                oAbono.Observaciones = "";
                reply = request.Send(direccionWA + "api/Abono/Abono_pUP", oAbono, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                // Both tables are required, because the file join below indexes Tables[1].
                DataSet tablaGlobal = JsonConvert.DeserializeObject<System.Data.DataSet>(datos);
                String ruta_img = System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                foreach (System.Data.DataRow rows in tablaGlobal.Tables[0].Rows)
                {
                    int idCnscAbono = Convert.ToInt32(rows["Id_Cnsc_Abono"]);
                    int idCnscCargo = Convert.ToInt32(rows["Id_Cnsc_Cargo"]);
                    String file_imagenP = String.Empty;
                    foreach (System.Data.DataRow rowsArchivo in tablaGlobal.Tables[1].Rows)
                    {
                        int idCnscAbonoArchivo = Convert.ToInt32(rowsArchivo["Id_Cnsc_Abono"]);
                        int idCnscCargoArchivo = Convert.ToInt32(rowsArchivo["Id_Cnsc_Cargo"]);
                        // Files are joined on both ids, as in Datos_Cargo_Abono, so each abono
                        // gets only its own paths.
                        if ((idCnscAbono == idCnscAbonoArchivo)
                         && (idCnscCargo == idCnscCargoArchivo))
                        {
                            file_imagenP = file_imagenP + "|" + ruta_img + rowsArchivo["Ruta_Archivo"].ToString();
                        }
                    }
                    // When Json.NET has already produced a DateTime, Convert.ToDateTime just
                    // unboxes it. A DBNull date throws. Bit_Pagado accepts a JSON boolean, or a
                    // number where nonzero is true.
                    zallaza.Models.Abono datosAbono = new zallaza.Models.Abono
                    {
                        Id_Cnsc_Abono = Convert.ToInt32(rows["Id_Cnsc_Abono"]),
                        Id_Cnsc_Cargo = Convert.ToInt32(rows["Id_Cnsc_Cargo"]),
                        Id_Colonia = Convert.ToInt32(rows["Id_Colonia"]),
                        Id_Residencia = Convert.ToInt32(rows["Id_Residencia"]),
                        Fec_Movimiento = Convert.ToDateTime(rows["Fec_Movimiento"]),
                        Id_TipoCargo = Convert.ToInt32(rows["Id_TipoCargo"]),
                        Imp_Cargo = Convert.ToInt32(rows["Imp_Cargo"]),
                        Bit_Pagado = Convert.ToBoolean(rows["Bit_Pagado"]),
                        Fec_pago = Convert.ToDateTime(rows["Fec_pago"]),
                        Id_Abono_Stat = Convert.ToInt32(rows["Id_Abono_Stat"]),
                        Id_TipoPago = Convert.ToInt32(rows["Id_TipoPago"]),
                        Imp_Abono = Convert.ToInt32(rows["Imp_Abono"]),
                        Referencia = rows["Referencia"].ToString(),
                        Observaciones = rows["Observaciones"].ToString(),
                        Imp_Saldo = Convert.ToInt32(rows["Imp_Saldo"]),
                        Estatus = rows["Estatus"].ToString(),
                        Fec_Abono = Convert.ToDateTime(rows["Fec_Abono"]),
                        cbResidenciaadd = rows["Desc_Residencia"].ToString(),
                        cbResidenciamod = rows["Desc_Residencia"].ToString(),
                        cbTipo_Cargoadd = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Cargomod = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Pagoadd = rows["Desc_TipoPago"].ToString(),
                        cbTipo_Pagomod = rows["Desc_TipoPago"].ToString(),
                        Archivos_IMG_add = file_imagenP,
                        Archivos_IMG_mod = file_imagenP,
                    };
                    lista.Add(datosAbono);
                }
                return lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Key LCPD with pId sent as Id_Cnsc_Cargo. The mapping matches Listar and also fills the
        /// _mod ids, so the model can be handed back to Actualizar.
        /// </summary>
        public List<zallaza.Models.Abono> Dato_Abono(zallaza.Models.Acceso entrada, int pId)
        {
            List<zallaza.Models.Abono> lista = new List<zallaza.Models.Abono>();
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AbonoRequest oAbono = new AbonoRequest();
            try
            {
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Dato_Abono";
                oAbono.oEntrada = oEntrada;
                oAbono.Id_Usuario = entrada.Id_Usuario;
                // The id travels in Id_Cnsc_Cargo, not Id_Cnsc_Abono, even though the method
                // returns abono rows.
                oAbono.Cve_Operacion = "LCPD";
                oAbono.Id_Cnsc_Abono = 0;
                oAbono.Id_Cnsc_Cargo = pId;
                oAbono.Id_Colonia = 0;
                oAbono.Id_Residencia = 0;
                oAbono.Fec_Movimiento = DateTime.Now;
                oAbono.Id_TipoCargo = 0;
                oAbono.Imp_Cargo = 0;
                oAbono.Bit_Pagado = false;
                oAbono.Fec_pago = DateTime.Now;
                oAbono.Id_Abono_Stat = 0;
                oAbono.Id_TipoPago = 0;
                oAbono.Imp_Abono = 0;
                oAbono.Referencia = "";
                oAbono.Observaciones = "";
                oAbono.Archivos_IMG = "";
                reply = request.Send(direccionWA + "api/Abono/Abono_pUP", oAbono, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                DataSet tablaGlobal = JsonConvert.DeserializeObject<System.Data.DataSet>(datos);
                String ruta_img = System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                foreach (System.Data.DataRow rows in tablaGlobal.Tables[0].Rows)
                {
                    int idCnscAbono = Convert.ToInt32(rows["Id_Cnsc_Abono"]);
                    int idCnscCargo = Convert.ToInt32(rows["Id_Cnsc_Cargo"]);
                    String file_imagenP = String.Empty;
                    // Same two-key join as Listar: a file counts only when its abono id and cargo
                    // id both match the row.
                    foreach (System.Data.DataRow rowsArchivo in tablaGlobal.Tables[1].Rows)
                    {
                        int idCnscAbonoArchivo = Convert.ToInt32(rowsArchivo["Id_Cnsc_Abono"]);
                        int idCnscCargoArchivo = Convert.ToInt32(rowsArchivo["Id_Cnsc_Cargo"]);
                        if ((idCnscAbono == idCnscAbonoArchivo)
                         && (idCnscCargo == idCnscCargoArchivo))
                        {
                            file_imagenP = file_imagenP + "|" + ruta_img + rowsArchivo["Ruta_Archivo"].ToString();
                        }
                    }
                    // Archivos_IMG_mod gets the prefixed paths. Actualizar strips each entry back
                    // to its last '/' segment before sending it.
                    zallaza.Models.Abono datosAbono = new zallaza.Models.Abono
                    {
                        Id_Cnsc_Abono = Convert.ToInt32(rows["Id_Cnsc_Abono"]),
                        Id_Cnsc_Abono_mod = Convert.ToInt32(rows["Id_Cnsc_Abono"]),
                        Id_Cnsc_Cargo = Convert.ToInt32(rows["Id_Cnsc_Cargo"]),
                        Id_Cnsc_Cargo_mod = Convert.ToInt32(rows["Id_Cnsc_Cargo"]),
                        Id_Colonia = Convert.ToInt32(rows["Id_Colonia"]),
                        Id_Residencia = Convert.ToInt32(rows["Id_Residencia"]),
                        Fec_Movimiento = Convert.ToDateTime(rows["Fec_Movimiento"]),
                        Id_TipoCargo = Convert.ToInt32(rows["Id_TipoCargo"]),
                        Imp_Cargo = Convert.ToInt32(rows["Imp_Cargo"]),
                        Bit_Pagado = Convert.ToBoolean(rows["Bit_Pagado"]),
                        Fec_pago = Convert.ToDateTime(rows["Fec_pago"]),
                        Id_Abono_Stat = Convert.ToInt32(rows["Id_Abono_Stat"]),
                        Id_TipoPago = Convert.ToInt32(rows["Id_TipoPago"]),
                        Imp_Abono = Convert.ToInt32(rows["Imp_Abono"]),
                        Referencia = rows["Referencia"].ToString(),
                        Observaciones = rows["Observaciones"].ToString(),
                        Imp_Saldo = Convert.ToInt32(rows["Imp_Saldo"]),
                        Estatus = rows["Estatus"].ToString(),
                        Fec_Abono = Convert.ToDateTime(rows["Fec_Abono"]),
                        cbResidenciaadd = rows["Desc_Residencia"].ToString(),
                        cbResidenciamod = rows["Desc_Residencia"].ToString(),
                        cbTipo_Cargoadd = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Cargomod = rows["Desc_TipoCargo"].ToString(),
                        cbTipo_Pagoadd = rows["Desc_TipoPago"].ToString(),
                        cbTipo_Pagomod = rows["Desc_TipoPago"].ToString(),
                        Archivos_IMG_add = file_imagenP,
                        Archivos_IMG_mod = file_imagenP,
                    };
                    lista.Add(datosAbono);
                }
                return lista;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Looks up a residence id by exact, case-sensitive description in the ComboDB residence
        /// list. It returns 0 when nothing matches and fetches the whole list again on every call.
        /// </summary>
        private int GetIdResidencia(zallaza.Models.Acceso entrada, String Desc_Residencia)
        {
            ComboDB combodb = new ComboDB();
            List<zallaza.Models.Combo> listaGlobal = combodb.Listar_Residencia(entrada);
            // Find returns the first match, so duplicate descriptions resolve to the earliest
            // entry in the list.
            zallaza.Models.Combo combo = listaGlobal.Find(x => x.DescCombo == Desc_Residencia);
            if (combo != null)
            {
                return Convert.ToInt32(combo.IdCombo);
            }
            return 0;
        }
        /// <summary>
        /// Same lookup pattern against the cargo-type list, with the same rules: an exact match
        /// returns the first hit's IdCombo and a miss returns 0.
        /// </summary>
        private int GetIdTipo_Cargo(zallaza.Models.Acceso entrada, String Desc_TipoCargo)
        {
            ComboDB combodb = new ComboDB();
            List<zallaza.Models.Combo> listaGlobal = combodb.Listar_Tipo_Cargo(entrada);// Catalogo donde está el combo
            zallaza.Models.Combo combo = listaGlobal.Find(x => x.DescCombo == Desc_TipoCargo);
            if (combo != null)
            {
                return Convert.ToInt32(combo.IdCombo);
            }
            return 0;
        }
        /// <summary>
        /// Same lookup against the payment-type list, and the only one of the three that Registrar
        /// and Actualizar call. A description with a trailing space matches nothing and gives 0.
        /// </summary>
        private int GetIdTipo_Pago(zallaza.Models.Acceso entrada, String Desc_TipoPago)
        {
            ComboDB combodb = new ComboDB();
            List<zallaza.Models.Combo> listaGlobal = combodb.Listar_Tipo_Pago(entrada);// Catalogo donde está el combo
            zallaza.Models.Combo combo = listaGlobal.Find(x => x.DescCombo == Desc_TipoPago);
            if (combo != null)
            {
                return Convert.ToInt32(combo.IdCombo);
            }
            return 0;
        }
        public bool Registrar(zallaza.Models.Acceso entrada, zallaza.Models.Abono abono)
        {
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AbonoRequest oAbono = new AbonoRequest();
            try
            {
                String file_imagen = String.Empty;
                // A null image list becomes empty. Splitting an empty string gives one empty
                // entry, which the filter below drops.
                if (abono.Archivos_IMG_add != null) file_imagen = abono.Archivos_IMG_add;
                String[] imagenes = file_imagen.Split('|');
                file_imagen = String.Empty;
                foreach (String imagen in imagenes)
                {
                    // Only entries containing "Abono", case-sensitive, are kept. The empty entry
                    // from a leading '|' and any path without that text are dropped.
                    if (imagen.Contains("Abono"))
                    {
                        // Paths are cut to the text after the last '/'.
                        // '|P/Abono_7.jpg|P/x.png|Abono_8.jpg' becomes '|Abono_7.jpg|Abono_8.jpg',
                        // and a path like 'img/Abono/x.png' is kept as 'x.png'. Backslashes are
                        // not split.
                        if (imagen.Contains("/"))
                        {
                            String[] arreglo_nombre = imagen.Split('/');
                            String file_nombre = arreglo_nombre[arreglo_nombre.Length - 1];
                            file_imagen = file_imagen + "|" + file_nombre;
                        }
                        else
                        {
                            file_imagen = file_imagen + "|" + imagen;
                        }
                    }
                }
                // Residence and cargo type are sent as 0; only the payment type is looked up.
                int idResidencia = 0;
                int idTipoCargo = 0;
                // An unmatched description returns 0, and that 0 is sent as Id_TipoPago.
                int idTipoPago = GetIdTipo_Pago(entrada, abono.cbTipo_Pagoadd);
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Registrar";
                oAbono.oEntrada = oEntrada;
                oAbono.Id_Usuario = entrada.Id_Usuario;
                // Id_Cnsc_Abono is 0 on insert, and Fec_Movimiento is stamped with the web
                // server's clock, not taken from the model.
                oAbono.Cve_Operacion = "I";
                oAbono.Id_Cnsc_Abono = 0;
                oAbono.Id_Cnsc_Cargo = abono.Id_Cnsc_Cargo;
                oAbono.Id_Colonia = 0;
                oAbono.Fec_Movimiento = DateTime.Now;
                oAbono.Imp_Cargo = abono.Imp_Cargo;
                oAbono.Bit_Pagado = abono.Bit_Pagado;
                oAbono.Fec_pago = abono.Fec_pago;
                oAbono.Id_Abono_Stat = abono.Id_Abono_Stat;
                oAbono.Imp_Abono = abono.Imp_Abono;
                oAbono.Referencia = abono.Referencia;
                oAbono.Observaciones = abono.Observaciones;
                oAbono.Id_Residencia = idResidencia;
                oAbono.Id_TipoCargo = idTipoCargo;
                oAbono.Id_TipoPago = idTipoPago;
                oAbono.Archivos_IMG = file_imagen;
                reply = request.Send(direccionWA + "api/Abono/Abono_pUP", oAbono, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                // Success only means the reply passed both checks. No id of the new row is read
                // back.
                return true;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Updates an abono under key U. The type and images come from the mod fields, and the ids
        /// from Id_Cnsc_Abono and Id_Cnsc_Cargo rather than their _mod copies.
        /// </summary>
        public bool Actualizar(zallaza.Models.Acceso entrada, zallaza.Models.Abono abono)
        {
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AbonoRequest oAbono = new AbonoRequest();
            try
            {
                int idResidencia = 0;
                int idTipoCargo = 0;
                // Uses the mod-side payment description. The same rule applies: a miss yields 0.
                int idTipoPago = GetIdTipo_Pago(entrada, abono.cbTipo_Pagomod);
                String file_imagen = String.Empty;
                // Same filter as Registrar. Only entries containing "Abono" survive, reduced to
                // their last path segment, so prefixed paths built by Dato_Abono come back as bare
                // file names.
                if (abono.Archivos_IMG_mod != null) file_imagen = abono.Archivos_IMG_mod;
                String[] imagenes = file_imagen.Split('|');
                file_imagen = String.Empty;
                foreach (String imagen in imagenes)
                {
                    if (imagen.Contains("Abono"))
                    {
                        if (imagen.Contains("/"))
                        {
                            String[] arreglo_nombre = imagen.Split('/');
                            String file_nombre = arreglo_nombre[arreglo_nombre.Length - 1];
                            file_imagen = file_imagen + "|" + file_nombre;
                        }
                        else
                        {
                            file_imagen = file_imagen + "|" + imagen;
                        }
                    }
                }
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Actualizar";
                oAbono.oEntrada = oEntrada;
                oAbono.Id_Usuario = entrada.Id_Usuario;
                oAbono.Cve_Operacion = "U";
                oAbono.Id_Cnsc_Abono = abono.Id_Cnsc_Abono;
                oAbono.Id_Cnsc_Cargo = abono.Id_Cnsc_Cargo;
                oAbono.Id_Colonia = abono.Id_Colonia;
                // Unlike Registrar, Fec_Movimiento and Id_Colonia come from the model, so values
                // read back by Dato_Abono are passed through unchanged.
                oAbono.Fec_Movimiento = abono.Fec_Movimiento;
                oAbono.Imp_Cargo = abono.Imp_Cargo;
                oAbono.Bit_Pagado = abono.Bit_Pagado;
                oAbono.Fec_pago = abono.Fec_pago;
                oAbono.Id_Abono_Stat = abono.Id_Abono_Stat;
                oAbono.Imp_Abono = abono.Imp_Abono;
                oAbono.Referencia = abono.Referencia;
                oAbono.Observaciones = abono.Observaciones;
                oAbono.Id_Residencia = idResidencia;
                oAbono.Id_TipoCargo = idTipoCargo;
                oAbono.Id_TipoPago = idTipoPago;
                oAbono.Archivos_IMG = file_imagen;
                reply = request.Send(direccionWA + "api/Abono/Abono_pUP", oAbono, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                // This method never returns false; any failed check throws.
                return true;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Deletes under key D with pId as Id_Cnsc_Abono. Every other field is sent as 0, false,
        /// the current time or empty.
        /// </summary>
        public bool Eliminar(zallaza.Models.Acceso entrada, int pId)
        {
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AbonoRequest oAbono = new AbonoRequest();
            try
            {
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Eliminar";
                oAbono.oEntrada = oEntrada;
                oAbono.Id_Usuario = entrada.Id_Usuario;
                // D, RZO and AUT send requests of the same shape, differing only in this key and
                // the Pantalla label.
                oAbono.Cve_Operacion = "D";
                oAbono.Id_Cnsc_Abono = pId;
                oAbono.Id_Cnsc_Cargo = 0;
                oAbono.Id_Colonia = 0;
                oAbono.Fec_Movimiento = DateTime.Now;
                oAbono.Imp_Cargo = 0;
                oAbono.Bit_Pagado = false;
                oAbono.Fec_pago = DateTime.Now;
                oAbono.Id_Abono_Stat = 0;
                oAbono.Imp_Abono = 0;
                oAbono.Referencia = "";
                oAbono.Observaciones = "";
                oAbono.Id_Residencia = 0;
                oAbono.Id_TipoCargo = 0;
                oAbono.Id_TipoPago = 0;
                oAbono.Archivos_IMG = "";
                reply = request.Send(direccionWA + "api/Abono/Abono_pUP", oAbono, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                // true once the reply passes both checks; a failure always surfaces as an
                // exception.
                return true;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Rejects a captured abono under key RZO, with pId as Id_Cnsc_Abono and all other fields
        /// neutral. It returns true or throws.
        /// </summary>
        public bool Rechazar_Captura_Abono(zallaza.Models.Acceso entrada, int pId)
        {
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AbonoRequest oAbono = new AbonoRequest();
            try
            {
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Rechazar_Captura_Abono";
                oAbono.oEntrada = oEntrada;
                oAbono.Id_Usuario = entrada.Id_Usuario;
                // RZO is the only difference from the Eliminar request apart from the label.
                oAbono.Cve_Operacion = "RZO";
                oAbono.Id_Cnsc_Abono = pId;
                oAbono.Id_Cnsc_Cargo = 0;
                oAbono.Id_Colonia = 0;
                oAbono.Fec_Movimiento = DateTime.Now;
                oAbono.Imp_Cargo = 0;
                oAbono.Bit_Pagado = false;
                oAbono.Fec_pago = DateTime.Now;
                oAbono.Id_Abono_Stat = 0;
                oAbono.Imp_Abono = 0;
                oAbono.Referencia = "";
                oAbono.Observaciones = "";
                oAbono.Id_Residencia = 0;
                oAbono.Id_TipoCargo = 0;
                oAbono.Id_TipoPago = 0;
                oAbono.Archivos_IMG = "";
                reply = request.Send(direccionWA + "api/Abono/Abono_pUP", oAbono, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                return true;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Authorizes a captured abono under key AUT, with pId as Id_Cnsc_Abono. Like the other
        /// write methods, it returns true or throws.
        /// </summary>
        public bool Autorizar_Captura_Abono(zallaza.Models.Acceso entrada, int pId)
        {
            RequestWebApi request = new RequestWebApi();
            Reply reply = new Reply();
            EntradaRequest oEntrada = new EntradaRequest();
            AbonoRequest oAbono = new AbonoRequest();
            try
            {
                String direccionWA = System.Configuration.ConfigurationManager.AppSettings["Direccion_wa"].ToString();
                oEntrada.Id_Ambiente = 1;
                oEntrada.Usuario = entrada.Usuario;
                oEntrada.Clave = entrada.Clave;
                oEntrada.Aplicacion = 1;//APP DESARROLLO
                oEntrada.Equipo = "WEB";
                oEntrada.Sesion = entrada.Id_Num_cnxSesion;
                oEntrada.Pantalla = "AbonoDB.Autorizar_Captura_Abono";
                oAbono.oEntrada = oEntrada;
                oAbono.Id_Usuario = entrada.Id_Usuario;
                // AUT is the only difference from the Rechazar request apart from the label.
                oAbono.Cve_Operacion = "AUT";
                oAbono.Id_Cnsc_Abono = pId;
                oAbono.Id_Cnsc_Cargo = 0;
                oAbono.Id_Colonia = 0;
                oAbono.Fec_Movimiento = DateTime.Now;
                oAbono.Imp_Cargo = 0;
                oAbono.Bit_Pagado = false;
                oAbono.Fec_pago = DateTime.Now;
                oAbono.Id_Abono_Stat = 0;
                oAbono.Imp_Abono = 0;
                oAbono.Referencia = "";
                oAbono.Observaciones = "";
                oAbono.Id_Residencia = 0;
                oAbono.Id_TipoCargo = 0;
                oAbono.Id_TipoPago = 0;
                oAbono.Archivos_IMG = "";
                reply = request.Send(direccionWA + "api/Abono/Abono_pUP", oAbono, "POST");
                if (reply.result == 0)
                {// Messaje manejado por la aplicacion web
                    throw new Exception(reply.message);
                }
                String datos = reply.data.ToString();
                if (datos.Contains("ERROR"))
                {// Messaje de SQL Server
                    throw new Exception(datos);
                }
                // No data is read from a successful reply; only the two error checks are applied.
                return true;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        #endregion
    }
}
