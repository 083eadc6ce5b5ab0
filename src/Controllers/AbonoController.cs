/*
 * Serves the payments and charges screens of an ASP.NET MVC site: page actions return views, list
 * actions return partial views, and JSON actions feed lookups and record changes. Nearly every
 * action first reads the logged-in user's Acceso from SessionHelper.DatosEntrada(), passes it to
 * the business-logic call, and, on page and list actions, redirects to Acceso/Index when there is
 * no session. Data comes from AbonoBL or ComboBL and is either rendered, serialized to JSON, or,
 * for the export, written into an in-memory Excel workbook with ClosedXML. Authorising, rejecting,
 * adding and modifying a payment also build a Correo_Parametro and send a notification mail, but
 * only after the business-logic call reports success. Failures are reported as a Response JSON
 * object with IsSuccess false and the exception message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using zallaza.BussinesLogic;
using zallaza.Models;
using zallaza.Helpers;

using ClosedXML.Excel;
using zallaza.Clases;
using System.Configuration;

namespace zallaza.Controllers {
    public class AbonoController : Controller {
        // GET: Abono
        public ActionResult Pantalla_Pagos() {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }
            return View();
        }
        /// <summary>
        /// List actions share one pattern: check session, expose the admin flag to the view, ask
        /// AbonoBL for rows scoped by the Acceso, render them as a partial. On an exception the
        /// caller gets JSON instead of HTML, so client code must be ready for either.
        /// </summary>
        public ActionResult Listar_Pagos_Pendientes() {
            AbonoBL oAbonoBL = new AbonoBL();
            List<Pago> oListAbono = new List<Pago>();
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }

            // The view reads ViewBag.Administrador as 1 or 0, derived from Bit_Admin_Col, to
            // decide what admin-only controls to show.
            if (entrada.Bit_Admin_Col) {
                ViewBag.Administrador = 1;
            }
            else {
                ViewBag.Administrador = 0;
            }
            try {
                oListAbono = oAbonoBL.Listar_Pagos_Pendientes(entrada);
                return PartialView(oListAbono);
            }
            catch (Exception ex) {
                // Id -1 marks a failed list load; the message is the raw exception text.
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Session-checked page shell; unlike some other page actions it sets no admin flag.
        /// </summary>
        public ActionResult Pantalla_PagPendiente()
        {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }
            return View();
        }
        /// <summary>
        /// Same flow as Listar_Pagos_Pendientes, but the rows come from
        /// AbonoBL.Listar_Pagos_Pendientes_Autorizar.
        /// </summary>
        public ActionResult Listar_Pagos_Pendientes_Autorizar() {
            AbonoBL oAbonoBL = new AbonoBL();
            List<Pago> oListAbono = new List<Pago>();
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }

            if (entrada.Bit_Admin_Col) {
                ViewBag.Administrador = 1;
            }
            else {
                ViewBag.Administrador = 0;
            }
            try {
                oListAbono = oAbonoBL.Listar_Pagos_Pendientes_Autorizar(entrada);
                return PartialView(oListAbono);
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
           
        }
        /// <summary>
        /// Session-checked page shell with no admin flag.
        /// </summary>
        public ActionResult Pantalla_PagPorAut() {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }
            return View();
        }
        /// <summary>
        /// Same flow again, with rows from AbonoBL.Listar_Pagos_Autorizados.
        /// </summary>
        public ActionResult Listar_Pagos_Autorizados() {
            AbonoBL oAbonoBL = new AbonoBL();
            List<Pago> oListAbono = new List<Pago>();
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }

            if (entrada.Bit_Admin_Col) {
                ViewBag.Administrador = 1;
            }
            else {
                ViewBag.Administrador = 0;
            }
            try {
                oListAbono = oAbonoBL.Listar_Pagos_Autorizados(entrada);
                return PartialView(oListAbono);
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Session-checked page shell with no admin flag.
        /// </summary>
        public ActionResult Pantalla_PagAut() {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }
            return View();
        }

        /// <summary>
        /// Builds an .xlsx download of the same rows Lista_Cargos_Con_Saldo shows, without its
        /// search filter or sorting, so the file keeps the order returned by AbonoBL.
        /// </summary>
        public ActionResult Exportar_Cargos_Con_Saldo() {

            AbonoBL oAbonoBL = new AbonoBL();
            List<Abono> oListAbono = new List<Abono>();
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }

            if (entrada.Bit_Admin_Col) {
                ViewBag.Administrador = 1;
            }
            else {
                ViewBag.Administrador = 0;
            }
            try {
                oListAbono = oAbonoBL.Listar_Cargos_Con_Saldo(entrada);

                // Projects each Abono onto DocumentoResult so only these six values reach the
                // DataTable and the worksheet built from it; adding a column to the export means
                // adding it both here and to DocumentoResult.
                IEnumerable<DocumentoResult> Cobranza = from item in oListAbono.AsEnumerable()
                                                        select new DocumentoResult 
                                                        {
                                                            Id_Cnsc_Cargo = item.Id_Cnsc_Cargo ,
                                                            cbResidenciaadd = item.cbResidenciaadd ,
                                                            cbTipo_Cargoadd = item.cbTipo_Cargoadd ,
                                                            Imp_Saldo = item.Imp_Saldo,
                                                            Estatus = item.Estatus ,
                                                            Con_Abonos = item.Con_Abonos
                                                        };

                // Create the Excel file that will contain a sheet with our dataset
                DataTable dt = Cobranza.CopyToDataTable();

                // Every export downloads under this same fixed name.
                string fileName = "Cargos_Con_Saldo.xlsx";

                using (XLWorkbook wb = new XLWorkbook()) {

                    // Create a Worksheet in the workbook passing the dataset
                    wb.Worksheets.Add(dt);

                    using (MemoryStream ms = new MemoryStream()) {

                        //Stream the Excel file for download     
                        wb.SaveAs(ms);
                        // ToArray copies the workbook bytes out before the using blocks dispose
                        // the stream, so the FileResult holds its own array rather than a closed
                        // stream.
                        return File(ms.ToArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", fileName);
                    }

                }
            }
            catch {
                // Any failure in loading, conversion or workbook creation is swallowed and
                // answered with an empty partial view, with no error message.
                return PartialView(null);
            }

        }

        /// <summary>
        /// Releases a COM object through Marshal.ReleaseComObject; if the release throws, the
        /// exception is swallowed.
        /// </summary>
        void releaseObject(Object obj) {
            try {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch {
                obj = null;
            }
            finally {
                // Runs in finally, so a full garbage collection is forced whether or not the
                // release succeeded.
                GC.Collect();
            }
        }

        /// <summary>
        /// Page shell for the charges-with-balance grid; sets the admin flag before rendering.
        /// </summary>
        public ActionResult Pantalla_Cargos_Con_Saldo() {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }

            if (entrada.Bit_Admin_Col) {
                ViewBag.Administrador = 1;
            }
            else {
                ViewBag.Administrador = 0;
            }

            return View();
        }

        /// <summary>
        /// Grid action: loads charges with a balance, filters by valSearch, sorts by the column key
        /// in val, and renders the partial. The result depends only on the session scope and these
        /// two strings.
        /// </summary>
        public ActionResult Lista_Cargos_Con_Saldo(String val, String valSearch, String ID) {
            // Stored before val is defaulted below, so CurrentSort stays null or empty on first
            // load while Order receives the effective key.
            ViewBag.CurrentSort = val;
            ViewBag.Buscar = valSearch;

            AbonoBL oAbonoBL = new AbonoBL();
            List<Abono> oListAbono = new List<Abono>();
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }
            if (entrada.Bit_Admin_Col) {
                ViewBag.Administrador = 1;
            }
            else {
                ViewBag.Administrador = 0;
            }


            try {

                oListAbono = oAbonoBL.Listar_Cargos_Con_Saldo(entrada);

                // Text search over two values, ordinal and case-sensitive: with valSearch "12", a
                // row stays if its residence text contains "12" or its charge id written as text
                // does, such as 312 or 1205. An empty or null search keeps every row.
                if (!String.IsNullOrEmpty(valSearch)) {
                    oListAbono = oListAbono.FindAll(x => x.cbResidenciaadd.Contains(valSearch) || x.Id_Cnsc_Cargo.ToString().Contains(valSearch));
                }

                // A missing sort key falls back to ascending charge id, so the first load has a
                // defined order.
                if (val == "Id_Cnsc_Cargo" || String.IsNullOrEmpty(val)) { val = "Id_Cnsc_Cargo"; }

                // Each column has an ascending key and a "Desc" variant. An unrecognised key
                // matches no case, leaving the business-logic order untouched while still being
                // echoed into ViewBag.Order.
                switch (val) {
                    case "Id_Cnsc_Cargo": oListAbono = oListAbono.OrderBy(c => c.Id_Cnsc_Cargo).ToList(); break;
                    case "Id_Cnsc_CargoDesc": oListAbono = oListAbono.OrderByDescending(c => c.Id_Cnsc_Cargo).ToList(); break;
                    case "cbResidenciaadd": oListAbono = oListAbono.OrderBy(c => c.cbResidenciaadd).ToList(); break;
                    case "cbResidenciaaddDesc": oListAbono = oListAbono.OrderByDescending(c => c.cbResidenciaadd).ToList(); break;
                    case "cbTipo_Cargoadd": oListAbono = oListAbono.OrderBy(c => c.cbTipo_Cargoadd).ToList(); break;
                    case "cbTipo_CargoaddDesc": oListAbono = oListAbono.OrderByDescending(c => c.cbTipo_Cargoadd).ToList(); break;
                    case "Imp_Saldo": oListAbono = oListAbono.OrderBy(c => c.Imp_Saldo).ToList(); break;
                    case "Imp_SaldoDesc": oListAbono = oListAbono.OrderByDescending(c => c.Imp_Saldo).ToList(); break;
                    case "Estatus": oListAbono = oListAbono.OrderBy(c => c.Estatus).ToList(); break;
                    case "EstatusDesc": oListAbono = oListAbono.OrderByDescending(c => c.Estatus).ToList(); break;
                    case "Con_Abonos": oListAbono = oListAbono.OrderBy(c => c.Con_Abonos).ToList(); break;
                    case "Con_AbonosDesc": oListAbono = oListAbono.OrderByDescending(c => c.Con_Abonos).ToList(); break;
                    case "Fec_Abono": oListAbono = oListAbono.OrderBy(c => c.Fec_Abono).ToList(); break;
                    case "Fec_AbonoDesc": oListAbono = oListAbono.OrderByDescending(c => c.Fec_Abono).ToList(); break;
                    case "Imp_Cargo": oListAbono = oListAbono.OrderBy(c => c.Imp_Cargo).ToList(); break;
                    case "Imp_CargoDesc": oListAbono = oListAbono.OrderByDescending(c => c.Imp_Cargo).ToList(); break;
                    case "Imp_Abono": oListAbono = oListAbono.OrderBy(c => c.Imp_Abono).ToList(); break;
                    case "Imp_AbonoDesc": oListAbono = oListAbono.OrderByDescending(c => c.Imp_Abono).ToList(); break;
                }

                // The view uses Order to know the current sort and build the next toggle key.
                ViewBag.Order = val;

                return PartialView(oListAbono);
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the rows for one charge as JSON. It does not check for a session; the Acceso,
        /// null or not, goes straight to AbonoBL.
        /// </summary>
        public JsonResult Datos_Cargo(string ID) {
            AbonoBL oAbonoBL = new AbonoBL();
            List<Abono> oAbono = new List<Abono>();
            try {
                Acceso entrada = SessionHelper.DatosEntrada();
                // Convert.ToInt32 turns a null ID into 0; a non-numeric ID throws FormatException,
                // which the catch below turns into the error JSON.
                int iID = Convert.ToInt32(ID);
                oAbono = oAbonoBL.Datos_Cargo(entrada, iID);
                return Json(oAbono, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }

        }


        /// <summary>
        /// Page shell for charges with payments; sets the admin flag.
        /// </summary>
        public ActionResult Pantalla_Cargos_Con_Abono() {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }

            if (entrada.Bit_Admin_Col) {
                ViewBag.Administrador = 1;
            }
            else {
                ViewBag.Administrador = 0;
            }

            return View();
        }
        /// <summary>
        /// Partial list of the payments against one charge, chosen by pId_Cnsc_Cargo; a null id
        /// converts to 0 and is passed to AbonoBL as such.
        /// </summary>
        public ActionResult Listar_Cargos_Con_Abono(String pId_Cnsc_Cargo) {
            AbonoBL oAbonoBL = new AbonoBL();
            List<Abono> oListAbono = new List<Abono>();
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }
            if (entrada.Bit_Admin_Col) {
                ViewBag.Administrador = 1;
            }
            else {
                ViewBag.Administrador = 0;
            }

            try {
                int wId_Cnsc_Cargo = Convert.ToInt32(pId_Cnsc_Cargo);
                oListAbono = oAbonoBL.Listar_Cargos_Con_Abono(entrada, wId_Cnsc_Cargo);
                return PartialView(oListAbono);
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// JSON detail for one charge-and-payment record, with the same id conversion rules and no
        /// session check as Datos_Cargo.
        /// </summary>
        public JsonResult Datos_Cargo_Abono(string ID) {
            AbonoBL oAbonoBL = new AbonoBL();
            List<Abono> oAbono = new List<Abono>();
            try {
                Acceso entrada = SessionHelper.DatosEntrada();
                int iID = Convert.ToInt32(ID);
                oAbono = oAbonoBL.Datos_Cargo_Abono(entrada, iID);
                return Json(oAbono, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }

        }

        /// <summary>
        /// Page shell for captured payments; sets the admin flag.
        /// </summary>
        public ActionResult Pantalla_Abonos_Capturados() {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }

            if (entrada.Bit_Admin_Col) {
                ViewBag.Administrador = 1;
            }
            else {
                ViewBag.Administrador = 0;
            }

            return View();
        }
        /// <summary>
        /// Partial list of captured payments from AbonoBL.Listar_Abonos_Capturados; same error
        /// handling as the other lists.
        /// </summary>
        public ActionResult Listar_Abonos_Capturados() {
            AbonoBL oAbonoBL = new AbonoBL();
            List<Abono> oListAbono = new List<Abono>();
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }

            if (entrada.Bit_Admin_Col) {
                ViewBag.Administrador = 1;
            }
            else {
                ViewBag.Administrador = 0;
            }

            try {
                oListAbono = oAbonoBL.Listar_Abonos_Capturados(entrada);
                return PartialView(oListAbono);
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// GET counterpart that only renders the view; the work happens in the POST overload.
        /// </summary>
        public ActionResult Rechazar_Captura_Abono() {
            return View();
        }
        /// <summary>
        /// Marks a captured payment as rejected, then mails the residence. The JSON reports whether
        /// the business-logic update succeeded.
        /// </summary>
        [HttpPost]
        public ActionResult Rechazar_Captura_Abono(string ID ,string Id_Residencia, string Imp_Abono) {
            AbonoBL oAbonoBL = new AbonoBL();
            Acceso entrada = SessionHelper.DatosEntrada();
            // iId is never changed, so every response from this action carries Id 0.
            int iId = 0;
            String strMensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool bResultado = false;

            try {
                int jId = Convert.ToInt32(ID);
                // Ids of zero or below, including a null ID, skip the update and return IsSuccess
                // false with the "does not exist" message.
                if (jId > 0) {
                    bResultado = oAbonoBL.Rechazar_Captura_Abono(entrada, jId);
                    if (bResultado) {
                        Correo_Parametro parametro = new Correo_Parametro();
                        parametro.entrada = entrada;
                        parametro.TipoCorreo = (int)TipoCorreo.Captura_Pago_Rechazado;
                        parametro.Id = 0;
                        // These conversions run only after the update has returned true, so a
                        // non-numeric residence or amount at this point produces the error JSON
                        // even though the record was already changed.
                        parametro.Id_Residencia = Convert.ToInt32(Id_Residencia);
                        parametro.Importe = (float)Convert.ToDouble(Imp_Abono);
                        // Period text comes from the server clock and current culture: four-digit
                        // year, a hyphen, then the full month name.
                        parametro.Periodo = DateTime.Now.ToString("yyyy-MMMM");
                        parametro.Fecha = DateTime.Now;

                        Correo oCorreo = new Correo(parametro);
                        // The value returned by NetSendMail is ignored here; the success message
                        // is set regardless.
                        oCorreo.NetSendMail();

                        strMensaje = "Se actualizó la información";
                    }
                }
                else {
                    strMensaje = "No existe la información a eliminar";
                }
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = iId }, JsonRequestBehavior.AllowGet);
            }
            return Json(new Response() { IsSuccess = bResultado, Message = strMensaje, Id = iId }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// GET counterpart that only renders the view.
        /// </summary>
        public ActionResult Autorizar_Captura_Abono() {
            return View();
        }
        /// <summary>
        /// Same steps as Rechazar_Captura_Abono, but calls AbonoBL.Autorizar_Captura_Abono and
        /// sends the Confirmacion_Pago_Capturado mail type instead of the rejection one.
        /// </summary>
        [HttpPost]
        public ActionResult Autorizar_Captura_Abono(string ID, string Id_Residencia, string Imp_Abono) {
            AbonoBL oAbonoBL = new AbonoBL();
            Acceso entrada = SessionHelper.DatosEntrada();
            int iId = 0;
            String strMensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool bResultado = false;

            try {
                int jId = Convert.ToInt32(ID);
                if (jId > 0) {
                    bResultado = oAbonoBL.Autorizar_Captura_Abono(entrada, jId);
                    if (bResultado) {
                        Correo_Parametro parametro = new Correo_Parametro();
                        parametro.entrada = entrada;
                        parametro.TipoCorreo = (int)TipoCorreo.Confirmacion_Pago_Capturado;
                        parametro.Id = 0;
                        parametro.Id_Residencia = Convert.ToInt32(Id_Residencia);
                        parametro.Importe = (float)Convert.ToDouble(Imp_Abono);
                        parametro.Periodo = DateTime.Now.ToString("yyyy-MMMM");
                        parametro.Fecha = DateTime.Now;

                        Correo oCorreo = new Correo(parametro);
                        oCorreo.NetSendMail();

                        strMensaje = "Se actualizó la información";
                    }
                }
                else {
                    strMensaje = "No existe la información a eliminar";
                }
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = iId }, JsonRequestBehavior.AllowGet);
            }
            return Json(new Response() { IsSuccess = bResultado, Message = strMensaje, Id = iId }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Page shell for the payment list; sets the admin flag.
        /// </summary>
        public ActionResult Pantalla_Abono() {
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }

            if (entrada.Bit_Admin_Col) {
                ViewBag.Administrador = 1;
            }
            else {
                ViewBag.Administrador = 0;
            }

            return View();
        }
        /// <summary>
        /// Partial list of all payments visible to the session, from AbonoBL.Listar.
        /// </summary>
        public ActionResult Lista_Abono() {
            AbonoBL oAbonoBL = new AbonoBL();
            List<Abono> oListAbono = new List<Abono>();
            Acceso entrada = SessionHelper.DatosEntrada();
            if (entrada == null) { return RedirectToAction("Index", "Acceso"); }

            if (entrada.Bit_Admin_Col) {
                ViewBag.Administrador = 1;
            }
            else {
                ViewBag.Administrador = 0;
            }

            try {
                oListAbono = oAbonoBL.Listar(entrada);
                return PartialView(oListAbono);
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Dropdown source: returns ComboBL rows as JSON, or the error Response on failure. It does
        /// not check for a session, and the two combo actions below follow the same pattern.
        /// </summary>
        public JsonResult Combo_Residencia() {
            ComboBL oComboBL = new ComboBL();
            try {
                Acceso entrada = SessionHelper.DatosEntrada();
                List<Combo> oCombo = oComboBL.Listar_Residencia(entrada);
                return Json(oCombo, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        public JsonResult Combo_Tipo_Cargo() {
            ComboBL oComboBL = new ComboBL();
            try {
                Acceso entrada = SessionHelper.DatosEntrada();
                List<Combo> oCombo = oComboBL.Listar_Tipo_Cargo(entrada);
                return Json(oCombo, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        public JsonResult Combo_Tipo_Pago() {
            ComboBL oComboBL = new ComboBL();
            try {
                Acceso entrada = SessionHelper.DatosEntrada();
                List<Combo> oCombo = oComboBL.Listar_Tipo_Pago(entrada);
                return Json(oCombo, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// JSON detail for one payment; note the business-logic method is Dato_Abono, singular.
        /// </summary>
        public JsonResult Datos_Abono(string ID) {
            AbonoBL oAbonoBL = new AbonoBL();
            List<Abono> oAbono = new List<Abono>();
            try {
                Acceso entrada = SessionHelper.DatosEntrada();
                int iID = Convert.ToInt32(ID);
                oAbono = oAbonoBL.Dato_Abono(entrada, iID);
                return Json(oAbono, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }

        }
        /// <summary>
        /// GET counterpart that only renders the view.
        /// </summary>
        public ActionResult Add() {
            return View();
        }
        /// <summary>
        /// Registers a new payment from the model-bound Abono, then may notify the residence by
        /// mail.
        /// </summary>
        [HttpPost]
        public ActionResult Add(Abono oAbono) {
            AbonoBL oAbonoBL = new AbonoBL();
            Acceso entrada = SessionHelper.DatosEntrada();
            int iId = 0;
            String strMensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool bResultado = false;

            try {
                bResultado = oAbonoBL.Registrar(entrada, oAbono);

                // Normalises a null Estatus to empty text; this also changes the bound object
                // before the comparison below.
                if (oAbono.Estatus == null) { oAbono.Estatus = ""; }

                // Mail goes out only when registration succeeded and Estatus is anything other
                // than "1"; a null or empty Estatus therefore triggers the mail.
                if (bResultado && oAbono.Estatus != "1") {
                    Correo_Parametro parametro = new Correo_Parametro();
                    parametro.entrada = entrada;
                    parametro.TipoCorreo = (int)TipoCorreo.Confirmacion_Pago_Capturado;
                    parametro.Id = 0;
                    parametro.Id_Residencia = oAbono.Id_Residencia;
                    parametro.Importe = oAbono.Imp_Abono;
                    parametro.Periodo = DateTime.Now.ToString("yyyy-MMMM");
                    parametro.Fecha = DateTime.Now;

                    Correo oCorreo = new Correo(parametro);
                    String Mensaje = oCorreo.NetSendMail();
                    // Whatever NetSendMail returns is kept only briefly: on success it is
                    // overwritten by the fixed message below, so the mail result never reaches the
                    // client.
                    strMensaje = Mensaje;
                }
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = iId }, JsonRequestBehavior.AllowGet);
            }
            // bResultado decides the final message, so a failed registration keeps the default
            // "could not update" text.
            if (bResultado) { strMensaje = "Se ingreso la información"; }
            return Json(new Response() { IsSuccess = bResultado, Message = strMensaje, Id = iId }, JsonRequestBehavior.AllowGet);
        }
        public ActionResult Modify() {
            return View();
        }
        /// <summary>
        /// Updates an existing payment through AbonoBL.Actualizar and, on success, always sends the
        /// confirmation mail, with no Estatus check as in Add.
        /// </summary>
        [HttpPost]
        public ActionResult Modify(Abono oAbono) {
            AbonoBL oAbonoBL = new AbonoBL();
            Acceso entrada = SessionHelper.DatosEntrada();
            int iId = 0;
            String strMensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool bResultado = false;

            try {
                bResultado = oAbonoBL.Actualizar(entrada, oAbono);

                if (bResultado) {
                    Correo_Parametro parametro = new Correo_Parametro();
                    parametro.entrada = entrada;
                    parametro.TipoCorreo = (int)TipoCorreo.Confirmacion_Pago_Capturado;
                    parametro.Id = 0;
                    parametro.Id_Residencia = oAbono.Id_Residencia;
                    parametro.Importe = oAbono.Imp_Abono;
                    parametro.Periodo = DateTime.Now.ToString("yyyy-MMMM");
                    parametro.Fecha = DateTime.Now;

                    Correo oCorreo = new Correo(parametro);
                    String Mensaje = oCorreo.NetSendMail();

                    // As in Add, this mail result is replaced by the fixed success text below
                    // whenever bResultado is true.
                    strMensaje = Mensaje;
                }
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = iId }, JsonRequestBehavior.AllowGet);
            }
            if (bResultado) { strMensaje = "Se actualizó la información"; }
            return Json(new Response() { IsSuccess = bResultado, Message = strMensaje, Id = iId }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// GET counterpart that only renders the view.
        /// </summary>
        public ActionResult Delete() {
            return View();
        }
        /// <summary>
        /// Deletes a payment by id through AbonoBL.Eliminar; unlike reject and authorise, no mail
        /// is sent.
        /// </summary>
        [HttpPost]
        public ActionResult Delete(string ID) {
            AbonoBL oAbonoBL = new AbonoBL();
            Acceso entrada = SessionHelper.DatosEntrada();
            int iId = 0;
            String strMensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool bResultado = false;

            try {
                int jId = Convert.ToInt32(ID);
                // A null or zero ID converts to 0 and lands in the "does not exist" branch without
                // calling the business layer.
                if (jId > 0) {
                    bResultado = oAbonoBL.Eliminar(entrada, jId);
                    if (bResultado) {
                        strMensaje = "Se actualizó la información";
                    }
                }
                else {
                    strMensaje = "No existe la información a eliminar";
                }
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = iId }, JsonRequestBehavior.AllowGet);
            }
            return Json(new Response() { IsSuccess = bResultado, Message = strMensaje, Id = iId }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Saves uploaded files under the folder named by the Archivo_Imagen app setting and
        /// returns the generated file name for the client to store with the payment.
        /// </summary>
        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file) {
            // The "~" prefix makes the setting app-relative so Server.MapPath can resolve it under
            // the site root.
            string rutaImagenes = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string ln_file = "";

            try {
                // A null file array throws inside the try and comes back as the error JSON.
                foreach (var f in file) {
                    var dir = Server.MapPath(rutaImagenes);
                    // Creates the folder on first use, so a fresh deployment needs no manual
                    // setup.
                    if (!System.IO.Directory.Exists(dir)) { System.IO.Directory.CreateDirectory(dir); }

                    // ToolsHelper.NombreArchivo builds the stored name from the "Abono_" prefix
                    // and the client file name.
                    ln_file = ToolsHelper.NombreArchivo("Abono_", f.FileName);

                    // The name is appended directly to the mapped folder, with no Path.Combine.
                    f.SaveAs(dir + ln_file);
                }
            }
            catch (Exception ex) {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
            // With several files, ln_file holds only the name generated for the last one, so the
            // response reports that single name.
            return Json(new { success = true, ln_file });
        }
        /// <summary>
        /// Row shape for the Excel export; its six fields define the exported columns.
        /// </summary>
        private class DocumentoResult {
            public Int32 Id_Cnsc_Cargo;
            public string cbResidenciaadd;
            public string cbTipo_Cargoadd;
            public decimal Imp_Saldo;
            public string Estatus;
            public string Con_Abonos;
        }
    }
}
