/*
 * Fetches report, notice, marketplace, visit-log, dashboard, execution-plan and counter data from
 * a remote web API and turns the returned rows into model lists for the web layer. Every public
 * method follows the same path. It reads the base address from the Direccion_wa app setting and
 * fills an EntradaRequest with the caller's user, key and session from Acceso. It wraps that in a
 * ReporteRequest whose Cve_Operacion selects the query, POSTs it through RequestWebApi, and
 * rejects a zero result or an ERROR text. The listing methods then deserialize the JSON into a
 * DataSet and map Tables[0] row by row, while notice and marketplace queries also read Tables[1]
 * to attach image paths built from the Archivo_Imagen setting. The class keeps no state between
 * calls, and every failure reaches the caller as a plain Exception carrying only the message.
 */
using ClosedXML.Excel;
using zallaza.Clases;
using zallaza.Models;
using zallaza.Models.Request;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;


namespace zallaza.DataBase
{
    /// <summary>
    /// Holds no fields, so every method builds its own request objects and nothing carries over
    /// from one call to the next.
    /// </summary>
    public class ConsultaDB
    {

        /// <summary>
        /// Builds the colonia account statement for one year and month by sending operation LC.
        /// Each returned row becomes one rptEdoCuentaColonia, with dates turned into text and the
        /// petty-cash flag turned into Si or No.
        /// </summary>
        public List<rptEdoCuentaColonia> Estado_Cuenta_Colonia(Acceso entrada, int Año, int Mes)
        {
            // The list is created before the try, so a successful call with no rows returns an
            // empty list rather than null; on failure it is discarded because the catch rethrows.
            List<rptEdoCuentaColonia> myReturn = new List<rptEdoCuentaColonia>();

            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();


            try
            {

                // The setting is read on every call rather than cached, so a change to
                // Direccion_wa is picked up by the next request. A missing key makes the indexer
                // return null, and ToString then throws, which the catch rethrows as a plain
                // Exception.
                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                // Id_Ambiente and Aplicacion are fixed at 1 and Equipo at WEB in every method of
                // this class; only the user, key and session come from the caller.
                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                // Pantalla is a literal label sent with the request; each method writes its own
                // text here.
                En.Pantalla = "ConsultaDB.Estado_Cuenta_Colonia";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                // LC selects this statement on the shared Consultas_pUP endpoint. The other report
                // methods post to the same URL and differ mainly in this code and in what they put
                // in Año and Mes.
                Req.Cve_Operacion = "LC";
                // Both date fields get the current time while the period travels in Año and Mes;
                // Bitacora_Visitas is the only method here that sends caller-supplied dates.
                Req.Fec_Ini = DateTime.Now;
                Req.Fec_Fin = DateTime.Now;
                Req.Año = Año;
                Req.Mes = Mes;
                // Every method in this class that sets Bit_CajaChica passes false.
                Req.Bit_CajaChica = false;

                // The base address is joined to the route by plain concatenation, so Direccion_wa
                // must end with a slash for the path to come out as base plus
                // api/Reporte/Consultas_pUP.
                replyWS = oRequest.Send(URL_Base + "api/Reporte/Consultas_pUP", Req, "POST");

                // A result of zero counts as failure and its message becomes the exception text;
                // any other value goes on to the data check.
                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                // data is turned into a string before parsing; if the reply carries a null data
                // value, ToString throws and the error surfaces through the catch as its message.
                string data = replyWS.data.ToString();
                // Error text can arrive inside a reply whose result is not zero, so the payload is
                // searched for ERROR. Because Contains is a substring test, the word anywhere in
                // the JSON text ends the call, with the whole payload as the exception message.
                if (data.Contains("ERROR"))
                    throw new Exception(data);

                // Newtonsoft reads a JSON object of named row arrays as a DataSet with one table
                // per property. Only the first table is used here, and Tables[0] throws if the set
                // has no tables.
                var dsResult = JsonConvert.DeserializeObject<DataSet>(data);

                // Each row yields one list entry, in the order the server sent them.
                foreach (DataRow row in dsResult.Tables[0].Rows)
                {
                    // Convert.ToBoolean accepts a boolean or a number from the JSON, with non-zero
                    // meaning Si. A DBNull in this column throws InvalidCastException, whereas
                    // Ingresos_Colonia tests for DBNull first.
                    string Cargo = "No";
                    if (Convert.ToBoolean(row["Bit_CargoCajaChica"]))
                        Cargo = "Si";
                    


                    // Each Convert.To call here throws on DBNull or an unconvertible value, so one
                    // bad row aborts the whole list. Fec_Movimiento is rewritten as a two-digit
                    // day, the full month name in the current culture and a four-digit year,
                    // joined with hyphens.
                    rptEdoCuentaColonia oReg = new rptEdoCuentaColonia()
                    {
                        Id_Cnsc_EdoCta = Convert.ToInt32(row["Id_Cnsc_EdoCta"]),
                        Fec_Movimiento = Convert.ToDateTime(row["Fec_Movimiento"]).ToString("dd-MMMM-yyyy"),
                        Id_Colonia = Convert.ToInt32(row["Id_Colonia"]),
                        Id_TipoCargo = Convert.ToInt32(row["Id_TipoCargo"]),
                        Desc_TipoCargo = row["Desc_TipoCargo"].ToString(),
                        Id_TipoAbono = Convert.ToInt32(row["Id_TipoAbono"]),
                        Desc_TipoAbono = row["Desc_TipoAbono"].ToString(),
                        Bit_CargoCajaChica = Cargo,
                        Referencia = row["Referencia"].ToString(),
                        Saldo_Inicial = Convert.ToDecimal(row["Saldo_Inicial"]),
                        Abono = Convert.ToDecimal(row["Abono"]),
                        Gasto = Convert.ToDecimal(row["Gasto"]),
                        Saldo_Final = Convert.ToDecimal(row["Saldo_Final"])

                    };
                    myReturn.Add(oReg);
                }



                // This is reached only after every row has mapped without error; the method never
                // returns a partial list.
                return myReturn;

            }
            catch (Exception ex)
            {

                // Any failure, including the ones thrown on purpose above, is wrapped in a new
                // Exception that keeps only the message. Callers therefore lose the original
                // exception type and stack trace and cannot tell a server error from a parse error
                // by type.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// Same flow as Estado_Cuenta_Colonia but with operation LR. Each row maps to
        /// rptEdoCuentaResidencia, which adds Id_Residencia and has no petty-cash flag.
        /// </summary>
        public List<rptEdoCuentaResidencia> Estado_Cuenta_Residencia(Acceso entrada, int Año, int Mes)
        {
            List<rptEdoCuentaResidencia> myReturn = new List<rptEdoCuentaResidencia>();

            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();

            try
            {

                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                En.Pantalla = "ConsultaDB.Estado_Cuenta_Residencia";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                // LR returns a row shape different from LC, so each code and its column list below
                // must stay in step with what the server returns for it.
                Req.Cve_Operacion = "LR";
                Req.Fec_Ini = DateTime.Now;
                Req.Fec_Fin = DateTime.Now;
                Req.Año = Año;
                Req.Mes = Mes;
                Req.Bit_CajaChica = false;

                replyWS = oRequest.Send(URL_Base + "api/Reporte/Consultas_pUP", Req, "POST");

                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                string data = replyWS.data.ToString();
                if (data.Contains("ERROR"))
                    throw new Exception(data);

                var dsResult = JsonConvert.DeserializeObject<DataSet>(data);

                // No Si/No conversion happens in this loop, but every column named below must
                // exist in the table or the DataRow indexer throws ArgumentException.
                foreach (DataRow row in dsResult.Tables[0].Rows)
                {
                 
                    rptEdoCuentaResidencia oReg = new rptEdoCuentaResidencia()
                    {
                        Id_Cnsc_EdoCta = Convert.ToInt32(row["Id_Cnsc_EdoCta"]),
                        Fec_Movimiento = Convert.ToDateTime(row["Fec_Movimiento"]).ToString("dd-MMMM-yyyy"),
                        Id_Residencia = Convert.ToInt32(row["Id_Residencia"]),
                        Id_Colonia = Convert.ToInt32(row["Id_Colonia"]),
                        Id_TipoCargo = Convert.ToInt32(row["Id_TipoCargo"]),
                        Desc_TipoCargo = row["Desc_TipoCargo"].ToString(),
                        Id_TipoAbono = Convert.ToInt32(row["Id_TipoAbono"]),
                        Desc_TipoAbono = row["Desc_TipoAbono"].ToString(),                      
                        Referencia = row["Referencia"].ToString(),
                        Saldo_Inicial = Convert.ToDecimal(row["Saldo_Inicial"]),
                        Abono = Convert.ToDecimal(row["Abono"]),
                        Gasto = Convert.ToDecimal(row["Gasto"]),
                        Saldo_Final = Convert.ToDecimal(row["Saldo_Final"])

                    };
                    myReturn.Add(oReg);
                }



                return myReturn;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists incoming payments for one year and month via operation R4. Each row maps to
        /// rptIngresosColonia, with its three attachment flags shown as Si or No.
        /// </summary>
        public List<rptIngresosColonia> Ingresos_Colonia(Acceso entrada, int Año, int Mes)
        {
            List<rptIngresosColonia> myReturn = new List<rptIngresosColonia>();

            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();


            try
            {

                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                En.Pantalla = "ConsultaDB.Ingresos_Colonia";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                // R4 belongs to this list, while R3 belongs to Gastos_Colonia below, so the codes
                // follow no order by method.
                Req.Cve_Operacion = "R4";
                Req.Fec_Ini = DateTime.Now;
                Req.Fec_Fin = DateTime.Now;
                Req.Año = Año;
                Req.Mes = Mes;
                Req.Bit_CajaChica = false;

                replyWS = oRequest.Send(URL_Base + "api/Reporte/Consultas_pUP", Req, "POST");

                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                string data = replyWS.data.ToString();
                if (data.Contains("ERROR"))
                    throw new Exception(data);

               
                var dsResult = JsonConvert.DeserializeObject<DataSet>(data);

                foreach (DataRow row in dsResult.Tables[0].Rows)
                {
                    // These three columns are tested for DBNull before converting, so a null reads
                    // as No instead of throwing; the other conversions in this row are not guarded
                    // this way.
                    string pdf = "No";
                    if (row["Bit_PDF"] != DBNull.Value && Convert.ToBoolean(row["Bit_PDF"]) == true)
                        pdf = "Si";
                    string xml = "No";
                    if (row["Bit_XML"] != DBNull.Value && Convert.ToBoolean(row["Bit_XML"]) == true)
                        xml = "Si";
                    string jpg = "No";
                    if (row["Bit_Imagen"] != DBNull.Value && Convert.ToBoolean(row["Bit_Imagen"]) == true)
                        jpg = "Si";



                    // Año, Mes and Dia are kept as the separate integers the server sends, and
                    // Fec_Abono is reformatted like the other dates. The observaciones column is
                    // read in lower case, and DataRow lookups by name fall back to a
                    // case-insensitive match when no column has that exact case.
                    rptIngresosColonia oReg = new rptIngresosColonia()
                    {
                        Id_Cnsc_Abono = Convert.ToInt32(row["Id_Cnsc_Abono"]),
                        Id_Cnsc_Cargo = Convert.ToInt32(row["Id_Cnsc_Cargo"]),
                        Id_Residencia = Convert.ToInt32(row["Id_Residencia"]),
                        Id_TipoCargo = Convert.ToInt32(row["Id_TipoCargo"]),
                        Desc_Residencia = row["Desc_Residencia"].ToString(),
                        Desc_TipoCargo = row["Desc_TipoCargo"].ToString(),
                        Año = Convert.ToInt32(row["Año"]),
                        Mes = Convert.ToInt32(row["Mes"]),
                        Dia = Convert.ToInt32(row["Dia"]),
                        Id_AbonoStat = Convert.ToInt32(row["Id_AbonoStat"]),
                        Desc_AbonoStat = row["Desc_AbonoStat"].ToString(),
                        Id_TipoPago = Convert.ToInt32(row["Id_TipoPago"]),
                        Desc_TipoPago = row["Desc_TipoPago"].ToString(),
                        Id_TipoAbono = Convert.ToInt32(row["Id_TipoAbono"]),
                        Desc_TipoAbono = row["Desc_TipoAbono"].ToString(),
                        Imp_Abono = Convert.ToDecimal(row["Imp_Abono"]),
                        Fec_Abono = Convert.ToDateTime(row["Fec_Abono"]).ToString("dd-MMMM-yyyy"),
                        Referencia = row["Referencia"].ToString(),
                        Observaciones = row["observaciones"].ToString(),
                        Id_Archivo = Convert.ToInt32(row["Id_Archivo"]),
                        Nom_Archivo = row["Nom_Archivo"].ToString(),
                        Ruta_Archivo = row["Ruta_Archivo"].ToString(),
                        Id_Archivo_GD = Convert.ToInt32(row["Id_Archivo_GD"]),
                        Bit_PDF = pdf,
                        Bit_XML = xml,
                        Bit_Imagen = jpg,
                        Referencia_Archivo = row["Referencia_Archivo"].ToString()

                    };
                    myReturn.Add(oReg);
                }



                return myReturn;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Lists expenses for one year and month via operation R3. Each row maps to
        /// rptGastosColonia, with its invoice amounts and attachment flags.
        /// </summary>
        public List<rptGastosColonia> Gastos_Colonia(Acceso entrada, int Año, int Mes)
        {
            List<rptGastosColonia> myReturn = new List<rptGastosColonia>();

            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();


            try
            {

                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                En.Pantalla = "ConsultaDB.Gastos_Colonia";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                Req.Cve_Operacion = "R3";
                Req.Fec_Ini = DateTime.Now;
                Req.Fec_Fin = DateTime.Now;
                Req.Año = Año;
                Req.Mes = Mes;
                Req.Bit_CajaChica = false;

                replyWS = oRequest.Send(URL_Base + "api/Reporte/Consultas_pUP", Req, "POST");

                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                string data = replyWS.data.ToString();
                if (data.Contains("ERROR"))
                    throw new Exception(data);

                var dsResult = JsonConvert.DeserializeObject<DataSet>(data);

                foreach (DataRow row in dsResult.Tables[0].Rows)
                {
                    // Here the flags are converted without a DBNull test, so a null in Bit_PDF,
                    // Bit_XML or Bit_Imagen throws InvalidCastException and fails the whole call.
                    string pdf = "No";
                    if (Convert.ToBoolean(row["Bit_PDF"]) == true)
                        pdf = "Si";
                    string xml = "No";
                    if (Convert.ToBoolean(row["Bit_XML"]) == true)
                        xml = "Si";
                    string jpg = "No";
                    if (Convert.ToBoolean(row["Bit_Imagen"]) == true)
                        jpg = "Si";


                    // SubTotal, IEPS, IVA and Total are copied as delivered; nothing here
                    // recomputes them or checks that the parts add up to Total.
                    rptGastosColonia oReg = new rptGastosColonia()
                    {
                        Id_Cnsc_Cargo = Convert.ToInt32(row["Id_Cnsc_Cargo"]),
                        Año = Convert.ToInt32(row["Año"]),
                        Mes = Convert.ToInt32(row["Mes"]),
                        Dia = Convert.ToInt32(row["Dia"]),
                        Id_TipoCargo = Convert.ToInt32(row["Id_TipoCargo"]),
                        Imp_Cargo = Convert.ToDecimal(row["Imp_Cargo"]),
                        Id_Factura = Convert.ToInt32(row["Id_Factura"]),
                        Id_Usuario = Convert.ToInt32(row["Id_Usuario"]),
                        RFC_Proveedor = row["RFC_Proveedor"].ToString(),
                        Desc_Proveedor = row["Desc_Proveedor"].ToString(),
                        No_Factura = row["No_Factura"].ToString(),
                        Clave_factura = row["Clave_factura"].ToString(),
                        Desc_Concepto = row["Desc_Concepto"].ToString(),
                        SubTotal = Convert.ToDecimal(row["SubTotal"]),
                        IEPS = Convert.ToDecimal(row["IEPS"]),
                        IVA = Convert.ToDecimal(row["IVA"]),
                        Total = Convert.ToDecimal(row["Total"]),
                        Id_Archivo = Convert.ToInt32(row["Id_Archivo"]),
                        Nom_Archivo = row["Nom_Archivo"].ToString(),
                        Ruta_Archivo = row["Ruta_Archivo"].ToString(),
                        Id_Archivo_GD = Convert.ToInt32(row["Id_Archivo_GD"]),
                        Bit_PDF = pdf,
                        Bit_XML = xml,
                        Bit_Imagen = jpg,
                        Referencia_Archivo = row["Referencia_Archivo"].ToString()

                    };
                    myReturn.Add(oReg);
                }



                return myReturn;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Returns the notices for operation AVC, each with up to two image paths taken from the
        /// second table of the reply.
        /// </summary>
        public List<cons_Aviso> Comunica_Complejo(Acceso entrada)
        {
            List<cons_Aviso> myReturn = new List<cons_Aviso>();

            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();


            try
            {

                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                En.Pantalla = "ConsultaDB.Comunica_Complejo";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                Req.Cve_Operacion = "AVC";
                Req.Fec_Ini = DateTime.Now;
                Req.Fec_Fin = DateTime.Now;
                // No period is passed for this query, so Año and Mes go out as 0.
                Req.Año = 0;
                Req.Mes = 0;
                Req.Bit_CajaChica = false;

                replyWS = oRequest.Send(URL_Base + "api/Reporte/Consultas_pUP", Req, "POST");

                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                string data = replyWS.data.ToString();
                // Here the test is StartsWith, so only a payload that begins with ERROR counts as
                // a failure. The report methods above use Contains, which matches the word
                // anywhere in the text.
                if (data.StartsWith("ERROR"))
                    throw new Exception(data);

                var dsResult = JsonConvert.DeserializeObject<DataSet>(data);

                // Each image path is this prefix plus the stored file name with no separator
                // added, so Archivo_Imagen must already end with whatever separator the file names
                // need.
                string sRutaImagenes = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow row in dsResult.Tables[0].Rows)
                {
                    // Each notice scans the whole image table, so the work grows with notices
                    // times images: 20 notices and 50 image rows give 1,000 comparisons.
                    int iIdAviso = Convert.ToInt32(row["Id_Aviso"]);
                    string img1 = string.Empty;
                    string img2 = string.Empty;
                    // nReg counts matches for the current notice only and is reset for each
                    // notice; it decides which of the two slots a match fills.
                    int nReg = 1;

                    // Tables[1] must exist; a reply holding only the notice table throws
                    // IndexOutOfRangeException here, even if no notice has images.
                    foreach (DataRow imag in dsResult.Tables[1].Rows)
                    {
                        if (iIdAviso == Convert.ToInt32(imag["Id_Aviso"]))
                        {
                            // The first matching image row fills img1 and the second fills img2.
                            // Later matches still increase nReg but are dropped, so a notice with
                            // three images keeps the first two in table order, and one with none
                            // keeps two empty strings.
                            if (nReg == 1)
                                img1 = sRutaImagenes + imag["Nom_Archivo"].ToString();
                            if (nReg == 2)
                                img2 = sRutaImagenes + imag["Nom_Archivo"].ToString();
                            nReg++;
                        }

                    }

                    // Id_Aviso is read from the row a second time, giving the same value as
                    // iIdAviso; FEV_Aviso gets the same day-month-year text format as the other
                    // dates.
                    cons_Aviso oReg = new cons_Aviso()
                    {
                        Id_Aviso = Convert.ToInt32(row["Id_Aviso"]),
                        Nombre = row["Nombre"].ToString(),
                        Titulo_Aviso = row["Titulo_Aviso"].ToString(),
                        Desc_Aviso = row["Desc_Aviso"].ToString(),
                        PiePagina_Aviso = row["PiePagina_Aviso"].ToString(),
                        FEV_Aviso = Convert.ToDateTime(row["FEV_Aviso"]).ToString("dd-MMMM-yyyy"),
                        Ruta_Imagen_01 = img1,
                        Ruta_Imagen_02 = img2

                    };
                    myReturn.Add(oReg);
                }


                return myReturn;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same flow and mapping as Comunica_Complejo, except that operation AVR is sent; a change
        /// to one of the two methods has to be repeated in the other to keep them alike.
        /// </summary>
        public List<cons_Aviso> Comunica_Residentes(Acceso entrada)
        {
            List<cons_Aviso> myReturn = new List<cons_Aviso>();

            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();


            try
            {

                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                En.Pantalla = "ConsultaDB.Comunica_Residentes";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                Req.Cve_Operacion = "AVR";
                Req.Fec_Ini = DateTime.Now;
                Req.Fec_Fin = DateTime.Now;
                Req.Año = 0;
                Req.Mes = 0;
                Req.Bit_CajaChica = false;

                replyWS = oRequest.Send(URL_Base + "api/Reporte/Consultas_pUP", Req, "POST");

                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                string data = replyWS.data.ToString();
                if (data.StartsWith("ERROR"))
                    throw new Exception(data);

                var dsResult = JsonConvert.DeserializeObject<DataSet>(data);

                string sRutaImagenes = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();


                foreach (DataRow row in dsResult.Tables[0].Rows)
                {
                    int iIdAviso = Convert.ToInt32(row["Id_Aviso"]);
                    string img1 = string.Empty;
                    string img2 = string.Empty;
                    int nReg = 1;

                    // This uses the same two-slot matching as Comunica_Complejo: the first match
                    // goes to img1, the second to img2, and the rest are ignored.
                    foreach (DataRow imag in dsResult.Tables[1].Rows)
                    {
                        if (iIdAviso == Convert.ToInt32(imag["Id_Aviso"]))
                        {
                            if (nReg == 1)
                                img1 = sRutaImagenes + imag["Nom_Archivo"].ToString();
                            if (nReg == 2)
                                img2 = sRutaImagenes + imag["Nom_Archivo"].ToString();
                            nReg++;
                        }

                    }

                    cons_Aviso oReg = new cons_Aviso()
                    {
                        Id_Aviso = Convert.ToInt32(row["Id_Aviso"]),
                        Nombre = row["Nombre"].ToString(),
                        Titulo_Aviso = row["Titulo_Aviso"].ToString(),
                        Desc_Aviso = row["Desc_Aviso"].ToString(),
                        PiePagina_Aviso = row["PiePagina_Aviso"].ToString(),
                        FEV_Aviso = Convert.ToDateTime(row["FEV_Aviso"]).ToString("dd-MMMM-yyyy"),
                        Ruta_Imagen_01 = img1,
                        Ruta_Imagen_02 = img2

                    };
                    myReturn.Add(oReg);
                }


                return myReturn;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Turns a category description into its id by loading the list from
        /// ComboDB.Listar_mp_Categoria and matching DescCombo exactly, case included. An unknown
        /// description yields 0, the same value Marketplace sends when there is no filter.
        /// </summary>
        private int GetIdCategoria(Acceso entrada, string DescCategoria)
        {
            ComboDB oComboDB = new ComboDB();

            List<Combo> categorias = oComboDB.Listar_mp_Categoria(entrada);

            // If several entries share a description, Find returns the first one in list order.
            Combo oReg = categorias.Find(delegate (Combo x) { return x.DescCombo == DescCategoria; });
            if (oReg != null)
            {
                // IdCombo goes through Convert.ToInt32, so it must hold a value convertible to
                // int. This helper has no catch of its own, so any error lands in the catch of
                // Marketplace.
                return Convert.ToInt32(oReg.IdCombo);
            }
            else
                return 0;
        }

        /// <summary>
        /// Lists marketplace ads for operation MKT, optionally narrowed to one category given by
        /// its description. Each ad carries the path of its first image.
        /// </summary>
        public List<Marketplace> Marketplace(Acceso entrada, string filtro)
        {
            List<Marketplace> myReturn = new List<Marketplace>();

            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();

            try
            {

                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                int iValor = 0;
                if (filtro.Length != 0)
                {
                    if (filtro.Contains("Todos") == false)
                    {
                        iValor = GetIdCategoria(entrada, filtro);
                    }
                }
                    


                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                En.Pantalla = "ConsultaDB.Marketplace";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                Req.Cve_Operacion = "MKT";
                Req.Fec_Ini = DateTime.Now;
                Req.Fec_Fin = DateTime.Now;
                Req.Año = 0;
                Req.Mes = 0;
                Req.Bit_CajaChica = false;
                // Valor_Combo carries the resolved category id; in this class only Marketplace and
                // Bitacora_Visitas set it.
                Req.Valor_Combo = iValor;


                replyWS = oRequest.Send(URL_Base + "api/Reporte/Consultas_pUP", Req, "POST");

                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                string data = replyWS.data.ToString();
                if (data.StartsWith("ERROR"))
                    throw new Exception(data);

                var dsResult = JsonConvert.DeserializeObject<DataSet>(data);

                // The prefix is read once per call before the loop and joined to file names with
                // no separator, as in the notice methods.
                string sRutaImagenes = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();

                foreach (DataRow row in dsResult.Tables[0].Rows)
                {
                    // The break keeps only the first image row that matches the ad. An ad without
                    // images keeps an empty path rather than the bare prefix.
                    int iIdAnuncio = Convert.ToInt32(row["Id_Anuncio"]);
                    string url = string.Empty;
                 
                    foreach (DataRow imag in dsResult.Tables[1].Rows)
                    {
                        if (iIdAnuncio == Convert.ToInt32(imag["Id_Anuncio"]))
                        {
                            url = sRutaImagenes + imag["Nom_Archivo"].ToString();
                            break;
                        }

                    }

                    Marketplace oReg = new Marketplace()
                    {
                        Id_Anuncio = Convert.ToInt32(row["Id_Anuncio"]),
                        FEV_Anuncio = Convert.ToDateTime(row["FEV_Anuncio"]).ToString("dd-MMMM-yyyy"),
                        Desc_Anuncio = row["Desc_Anuncio"].ToString(),
                        Nombre = row["Nombre"].ToString(),
                        Titulo_Anuncio = row["Titulo_Anuncio"].ToString(),
                        Ruta_Imagen_Anuncio = url
                    };
                    myReturn.Add(oReg);
                }


                return myReturn;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Works like GetIdCategoria but for appointment types: it loads the list from
        /// ComboDB.Listar_Tipo_Cita and returns the id of the first entry whose DescCombo equals
        /// the text exactly, or 0 when none does.
        /// </summary>
        private int GetIdTipoCita(Acceso entrada, string DescTipoCita)
        {
            ComboDB oComboDB = new ComboDB();

            List<Combo> tiposCita = oComboDB.Listar_Tipo_Cita(entrada);

            Combo oReg = tiposCita.Find(delegate (Combo x) { return x.DescCombo == DescTipoCita; });
            if (oReg != null)
            {
                return Convert.ToInt32(oReg.IdCombo);
            }
            else
                return 0;
        }

        /// <summary>
        /// Lists visit-log entries between two caller-supplied dates for operation CBV, optionally
        /// narrowed to one appointment type given by its description.
        /// </summary>
        public List<cons_Bitacora_Visitas> Bitacora_Visitas(Acceso entrada, DateTime FecIni, DateTime FecFin, string TipoCita)
        {
            List<cons_Bitacora_Visitas> myReturn = new List<cons_Bitacora_Visitas>();

            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();


            try
            {

                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                int iValor = 0;
                if (TipoCita.Length != 0)
                {
                    if (TipoCita.Contains("Todos") == false)
                    {
                        iValor = GetIdTipoCita(entrada, TipoCita);
                    }
                }


                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                En.Pantalla = "ConsultaDB.Bitacora_Visitas";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                Req.Cve_Operacion = "CBV";
                // The caller's dates go out as full DateTime values, time part included, so how
                // the bounds are applied is up to the server.
                Req.Fec_Ini = FecIni;
                Req.Fec_Fin = FecFin;
                Req.Año = 0;
                Req.Mes = 0;
                Req.Bit_CajaChica = false;
                Req.Valor_Combo = iValor;

                replyWS = oRequest.Send(URL_Base + "api/Reporte/Consultas_pUP", Req, "POST");

                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                string data = replyWS.data.ToString();
                if (data.Contains("ERROR"))
                    throw new Exception(data);

                var dsResult = JsonConvert.DeserializeObject<DataSet>(data);

        
                foreach (DataRow row in dsResult.Tables[0].Rows)
                {
                    // Bit_Terminada becomes Si or No; a DBNull in this column throws
                    // InvalidCastException.
                    string Terminada= "No";
                    if (Convert.ToBoolean(row["Bit_Terminada"]))
                        Terminada = "Si";
                    
                    // Hora_Cita is parsed as a DateTime and printed as 24-hour hours, minutes and
                    // seconds, without its date part. Visitantes, Llegaron and Salieron become
                    // labelled text such as Visitantes : 3 rather than numbers, so callers cannot
                    // do arithmetic on them without parsing.
                    cons_Bitacora_Visitas oReg = new cons_Bitacora_Visitas()
                    {
                        Id_Cita = Convert.ToInt32(row["Id_Cita"]),
                        Fec_Cita = Convert.ToDateTime(row["Fec_Cita"]).ToString("dd-MMMM-yyyy"),
                        Hora_Cita = Convert.ToDateTime(row["Hora_Cita"]).ToString("HH:mm:ss"),
                        Residencia = row["Desc_Residencia"].ToString(),
                        Residente = row["Residente"].ToString(),
                        TipoCita = row["Desc_TipoCita"].ToString(),
                        Motivo = row["Desc_Motivo"].ToString(),
                        Terminada = Terminada,
                        Visitantes ="Visitantes : " + row["Visitantes"].ToString(),
                        Llegaron = "Llegaron : " + row["Llegaron"].ToString(),
                        Salieron = "Salieron : " + row["Salieron"].ToString()
                    };
                    myReturn.Add(oReg);
                }


                return myReturn;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns payment progress figures for one year and month via operation APG, one Dashboard
        /// entry per row.
        /// </summary>
        public List<Dashboard> Avance_Pagos(Acceso entrada, int Año, int Mes)
        {
            List<Dashboard> myReturn = new List<Dashboard>();

            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();


            try
            {

                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                En.Pantalla = "ConsultaDB.Bitacora_Visitas";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                Req.Cve_Operacion = "APG";
                Req.Fec_Ini = DateTime.Now;
                Req.Fec_Fin = DateTime.Now;
                Req.Año = Año;
                Req.Mes = Mes;
                Req.Bit_CajaChica = false;


                replyWS = oRequest.Send(URL_Base + "api/Reporte/Consultas_pUP", Req, "POST");

                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                string data = replyWS.data.ToString();
                if (data.Contains("ERROR"))
                    throw new Exception(data);

                var dsResult = JsonConvert.DeserializeObject<DataSet>(data);


                foreach (DataRow row in dsResult.Tables[0].Rows)
                {
                  
                    // All figures are copied as decimals without checks; Porc_Avance is taken from
                    // the server and not recomputed from the cargo and abono totals here.
                    Dashboard oReg = new Dashboard()
                    {
                       Año = Convert.ToInt32(row["Año"]),
                       Mes = Convert.ToInt32(row["Mes"]),
                       Total_Cargos = Convert.ToDecimal(row["Total_Cargos"]),
                       Importe_Cargos = Convert.ToDecimal(row["Importe_Cargos"]),
                       Total_Abonos = Convert.ToDecimal(row["Total_Abonos"]),
                       Importe_Abonos = Convert.ToDecimal(row["Importe_Abonos"]),
                       Porc_Avance = Convert.ToDecimal(row["Porc_Avance"])
                    };
                    myReturn.Add(oReg);
                }


                return myReturn;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Same request shape and Dashboard mapping as Avance_Pagos but with operation GI, so both
        /// lists share one model and the same column names.
        /// </summary>
        public List<Dashboard> Gasto_vs_Ingreso(Acceso entrada, int Año, int Mes)
        {
            List<Dashboard> myReturn = new List<Dashboard>();

            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();


            try
            {

                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                En.Pantalla = "ConsultaDB.Bitacora_Visitas";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                Req.Cve_Operacion = "GI";
                Req.Fec_Ini = DateTime.Now;
                Req.Fec_Fin = DateTime.Now;
                Req.Año = Año;
                Req.Mes = Mes;
                Req.Bit_CajaChica = false;


                replyWS = oRequest.Send(URL_Base + "api/Reporte/Consultas_pUP", Req, "POST");

                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                string data = replyWS.data.ToString();
                if (data.Contains("ERROR"))
                    throw new Exception(data);

                var dsResult = JsonConvert.DeserializeObject<DataSet>(data);


                foreach (DataRow row in dsResult.Tables[0].Rows)
                {

                    Dashboard oReg = new Dashboard()
                    {
                        Año = Convert.ToInt32(row["Año"]),
                        Mes = Convert.ToInt32(row["Mes"]),
                        Total_Cargos = Convert.ToDecimal(row["Total_Cargos"]),
                        Importe_Cargos = Convert.ToDecimal(row["Importe_Cargos"]),
                        Total_Abonos = Convert.ToDecimal(row["Total_Abonos"]),
                        Importe_Abonos = Convert.ToDecimal(row["Importe_Abonos"]),
                        Porc_Avance = Convert.ToDecimal(row["Porc_Avance"])
                    };
                    myReturn.Add(oReg);
                }


                return myReturn;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Lists the execution-plan rows by posting operation RPE to the Ejecuta route instead of
        /// the report route.
        /// </summary>
        public List<Ejecuta> Listado_PlanEjecucion(Acceso entrada)
        {
            List<Ejecuta> myReturn = new List<Ejecuta>();

            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();


            try
            {

                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                En.Pantalla = "ConsultaDB.Estado_Cuenta_Colonia";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                // Only the operation code is set on the request; Fec_Ini, Fec_Fin, Año, Mes,
                // Bit_CajaChica and Valor_Combo keep whatever values ReporteRequest starts with.
                Req.Cve_Operacion = "RPE";


                // The same Ejecuta route also serves GeneraPlanEjecucion and
                // GeneraCargosEnBasePlanEjecucion; the codes RPE, EPE and GCC are what tell the
                // three calls apart.
                replyWS = oRequest.Send(URL_Base + "api/Ejecuta/EjecutarProcesos_pUP", Req, "POST");

                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                string data = replyWS.data.ToString();
                if (data.Contains("ERROR"))
                    throw new Exception(data);


                var dsResult = JsonConvert.DeserializeObject<DataSet>(data);

                foreach (DataRow row in dsResult.Tables[0].Rows)
                {
                    string bit = "No";
                    if (Convert.ToBoolean(row["Bit_Ejecutado"]))
                        bit = "Si";



                    // Fecha_Hora_Ejecucion and Id_FEV_Cargo both become day-month-year text, so
                    // the time of day in Fecha_Hora_Ejecucion is not shown. Bit_Ejecutado becomes
                    // Si or No and throws on DBNull.
                    Ejecuta oReg = new Ejecuta()
                    {
                        Id_TipoCargo = Convert.ToInt32(row["Id_TipoCargo"]),
                        Fecha_Hora_Ejecucion = Convert.ToDateTime(row["Fecha_Hora_Ejecucion"]).ToString("dd-MMMM-yyyy"),
                        Nom_Colonia = row["Nom_Colonia"].ToString(),
                        Desc_TipoCargo = row["Desc_TipoCargo"].ToString(),
                        Id_FEV_Cargo = Convert.ToDateTime(row["Id_FEV_Cargo"]).ToString("dd-MMMM-yyyy"),
                        Imp_Cargo = Convert.ToDecimal(row["Imp_Cargo"]),
                        Leyenda = row["Leyenda"].ToString(),
                        Bit_Ejecutado = bit
                    };
                    myReturn.Add(oReg);
                }



                return myReturn;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Posts operation EPE to the Ejecuta route and ignores any rows that come back. It returns
        /// true on success and throws otherwise, so a caller never receives false.
        /// </summary>
        public Boolean GeneraPlanEjecucion (Acceso entrada)
        {
            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();


            try
            {

                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                En.Pantalla = "ConsultaDB.Estado_Cuenta_Colonia";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                Req.Cve_Operacion = "EPE";


                replyWS = oRequest.Send(URL_Base + "api/Ejecuta/EjecutarProcesos_pUP", Req, "POST");

                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                // The payload is still searched for ERROR even though it is never parsed, so a
                // failure reported as text still surfaces as an exception.
                string data = replyWS.data.ToString();
                if (data.Contains("ERROR"))
                    throw new Exception(data);


                return true;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Posts operation GCC to the Ejecuta route and, like GeneraPlanEjecucion, returns true or
        /// throws. Nothing here calls the plan methods first, so any order needed between EPE and
        /// GCC is left to the caller and the server.
        /// </summary>
        public Boolean GeneraCargosEnBasePlanEjecucion(Acceso entrada)
        {
            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();


            try
            {

                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                En.Pantalla = "ConsultaDB.Estado_Cuenta_Colonia";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                Req.Cve_Operacion = "GCC";


                replyWS = oRequest.Send(URL_Base + "api/Ejecuta/EjecutarProcesos_pUP", Req, "POST");

                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                string data = replyWS.data.ToString();
                if (data.Contains("ERROR"))
                    throw new Exception(data);


                return true;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Fetches portal counters from the Consulta/ContadoresPortal_pUP route and maps each row
        /// to cons_Contadores with four integer counts.
        /// </summary>
        public List<cons_Contadores> Contadores(Acceso entrada)
        {
            

            List<cons_Contadores> myReturn = new List<cons_Contadores>();

            RequestWebApi oRequest = new RequestWebApi();
            Reply replyWS = new Reply();

            EntradaRequest En = new EntradaRequest();
            ReporteRequest Req = new ReporteRequest();


            try
            {

                string URL_Base = ConfigurationManager.AppSettings["Direccion_wa"].ToString();

                En.Id_Ambiente = 1;
                En.Usuario = entrada.Usuario;
                En.Clave = entrada.Clave;
                En.Aplicacion = 1;
                En.Equipo = "WEB";
                En.Sesion = entrada.Id_Num_cnxSesion;
                En.Pantalla = "ConsultaDB.Contadores";

                Req.oEntrada = En;
                Req.Id_Usuario = entrada.Id_Usuario;

                // Cve_Operacion is sent as an empty string; unlike the other methods, no code
                // selects the query, only the route does.
                Req.Cve_Operacion = "";


                replyWS = oRequest.Send(URL_Base + "api/Consulta/ContadoresPortal_pUP", Req, "POST");

                if (replyWS.result == 0)
                    throw new Exception(replyWS.message);


                string data = replyWS.data.ToString();
                if (data.Contains("ERROR"))
                    throw new Exception(data);


                var dsResult = JsonConvert.DeserializeObject<DataSet>(data);

             

                // Each row becomes one full set of the four counts; an empty table gives an empty
                // list, so callers must not assume there is at least one entry.
                foreach (DataRow row in dsResult.Tables[0].Rows)
                {


                    cons_Contadores oReg = new cons_Contadores()
                    {
                        Cant_Aviso_Colonia = Convert.ToInt32(row["Cant_Aviso_Colonia"]),
                        Cant_Aviso_Residente = Convert.ToInt32(row["Cant_Aviso_Residente"]),
                        Cant_Anuncio = Convert.ToInt32(row["Cant_Anuncio"]),
                        Cant_Usuarios_Pendietes = Convert.ToInt32(row["Cant_Usuarios_Pendietes"])

                    };
                    myReturn.Add(oReg);
                }

                return myReturn;

            }
            catch (Exception ex)
            {

                throw new Exception(ex.Message);
            }
        }

    }
}
