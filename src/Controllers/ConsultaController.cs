/*
 * Serves the query screens of the application: page actions, partial HTML lists and JSON
 * endpoints. Each action reads the logged-in user from `SessionHelper.DatosEntrada()` on every
 * request and passes it to a business-logic object (`ConsultaBL`, `AvisoBL`, `AnuncioBL` or
 * `ComboBL`) that it creates itself. Page actions (`Pantalla_*`) send a missing session back to
 * `Acceso/Index`, and most of them set `ViewBag.Administrador` for the view. The month-and-year
 * report actions turn a Spanish month name into a number before they query. Errors are caught and
 * returned as a JSON `Response` with `IsSuccess` false.
 */
using zallaza.BussinesLogic;
using zallaza.Helpers;
using zallaza.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace zallaza.Controllers
{
    /// <summary>
    /// The controller has no fields. Every action builds its own business-logic object and rereads
    /// the session, so nothing on the controller carries from one request to the next.
    /// </summary>
    public class ConsultaController : Controller
    {
        /// <summary>
        /// This is the pattern every `Pantalla_*` action follows: redirect when there is no session
        /// user, otherwise render the view named after the action. This one and the other report
        /// screens also pass an admin flag to the view.
        /// </summary>
        public ActionResult Pantalla_EdoCta_Complejo()
        {
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            // The view gets a number, not a bool. A user with `Bit_Admin_Col` true gives
            // `ViewBag.Administrador` = 1, and any other user gives 0.
            if (_Usuario.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            return View();
        }

        /// <summary>
        /// Builds the complex account statement for one month as an HTML fragment. It parses the
        /// year, maps the month name to 1–12, asks `ConsultaBL.Estado_Cuenta_Colonia` for the rows
        /// and renders them as a partial view.
        /// </summary>
        public ActionResult Lista_EdoCta_Complejo(string pAño, string pMes)
        {
            ConsultaBL _Datos = new ConsultaBL();
            List<rptEdoCuentaColonia> Lista = new List<rptEdoCuentaColonia>();
            var _Usuario = SessionHelper.DatosEntrada();

            // The session check and the admin flag sit outside the try block. Reading
            // `Bit_Admin_Col` on a null user would throw an exception that this action does not
            // catch, so the null check must stay before it.
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            if (_Usuario.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            try
            {
                // `Convert.ToInt32` returns 0 for a null string and parses "2023" to 2023.
                // Non-numeric text such as "abc" throws a `FormatException`, which the catch below
                // turns into the JSON error response.
                int Año = Convert.ToInt32(pAño);
                int Id_Mes = 0;
                // `ToUpper` makes the match case-insensitive, so "marzo" becomes "MARZO" and gives
                // 3. A name that matches no case, such as "March", leaves `Id_Mes` at 0, and that
                // 0 goes to the business layer unchanged. A null `pMes` throws and ends in the
                // catch.
                switch (pMes.ToUpper())
                {
                    case "ENERO":
                        Id_Mes = 1;
                        break;

                    case "FEBRERO":
                        Id_Mes = 2;
                        break;

                    case "MARZO":
                        Id_Mes = 3;
                        break;

                    case "ABRIL":
                        Id_Mes = 4;
                        break;

                    case "MAYO":
                        Id_Mes = 5;
                        break;

                    case "JUNIO":
                        Id_Mes = 6;
                        break;

                    case "JULIO":
                        Id_Mes = 7;
                        break;

                    case "AGOSTO":
                        Id_Mes = 8;
                        break;

                    case "SEPTIEMBRE":
                        Id_Mes = 9;
                        break;

                    case "OCTUBRE":
                        Id_Mes = 10;
                        break;

                    case "NOVIEMBRE":
                        Id_Mes = 11;
                        break;

                    case "DICIEMBRE":
                        Id_Mes = 12;
                        break;
                }

                // The result is whatever list `ConsultaBL` returns for this user, year and month
                // number. The empty list created above only remains if this call is never reached.
                Lista = _Datos.Estado_Cuenta_Colonia(_Usuario, Año, Id_Mes);

                // The partial view is resolved by the action name, so the view file must be named
                // `Lista_EdoCta_Complejo`.
                return PartialView(Lista);
            }
            catch (Exception ex)
            {
                // On any exception the caller gets JSON, with `IsSuccess` false, the exception
                // text as `Message` and `Id` -1, instead of HTML. Client code that loads this
                // fragment must handle both shapes.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        //Estado de Cuenta por Residencia**********

        public ActionResult Pantalla_EdoCta_Residencia()
        {
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            if (_Usuario.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            return View();
        }

        /// <summary>
        /// This repeats the complex statement action but returns `rptEdoCuentaResidencia` rows from
        /// `Estado_Cuenta_Residencia`. The month switch below is a separate copy, so a change to
        /// one mapping has to be made in each of the four report actions.
        /// </summary>
        public ActionResult Lista_EdoCta_Residencia(string pAño, string pMes)
        {
            ConsultaBL _Datos = new ConsultaBL();
            List<rptEdoCuentaResidencia> Lista = new List<rptEdoCuentaResidencia>();

            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            if (_Usuario.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            try
            {
                int Año = Convert.ToInt32(pAño);
                int Id_Mes = 0;
                // The mapping is the same as in the complex statement. An unknown month name
                // yields 0, and a null name throws into the catch.
                switch (pMes.ToUpper())
                {
                    case "ENERO":
                        Id_Mes = 1;
                        break;

                    case "FEBRERO":
                        Id_Mes = 2;
                        break;

                    case "MARZO":
                        Id_Mes = 3;
                        break;

                    case "ABRIL":
                        Id_Mes = 4;
                        break;

                    case "MAYO":
                        Id_Mes = 5;
                        break;

                    case "JUNIO":
                        Id_Mes = 6;
                        break;

                    case "JULIO":
                        Id_Mes = 7;
                        break;

                    case "AGOSTO":
                        Id_Mes = 8;
                        break;

                    case "SEPTIEMBRE":
                        Id_Mes = 9;
                        break;

                    case "OCTUBRE":
                        Id_Mes = 10;
                        break;

                    case "NOVIEMBRE":
                        Id_Mes = 11;
                        break;

                    case "DICIEMBRE":
                        Id_Mes = 12;
                        break;
                }

                // The business layer receives the same user, year and month triple as the other
                // reports. Only the method called and the row type differ.
                Lista = _Datos.Estado_Cuenta_Residencia(_Usuario, Año, Id_Mes);

                return PartialView(Lista);
            }
            catch (Exception ex)
            {
                // The error response has the same shape as the other report actions, with `Id`
                // fixed at -1.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        //Ingresos****************

        public ActionResult Pantalla_Ingresos()
        {
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            if (_Usuario.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;
            return View();
        }

        /// <summary>
        /// Income report for one month. The flow is the same: session check, admin flag, year
        /// parse, month mapping, then `ConsultaBL.Ingresos_Colonia`, rendered as a partial view.
        /// </summary>
        public ActionResult Lista_Ingresos_Colonia(string pAño, string pMes)
        {
            ConsultaBL _Datos = new ConsultaBL();
            List<rptIngresosColonia> Lista = new List<rptIngresosColonia>();
            var _Usuario = SessionHelper.DatosEntrada();

            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            if (_Usuario.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            try
            {
                int Año = Convert.ToInt32(pAño);
                int Id_Mes = 0;
                // For example, "AGOSTO" gives 8, while a blank string gives 0 and is still passed
                // on.
                switch (pMes.ToUpper())
                {
                    case "ENERO":
                        Id_Mes = 1;
                        break;

                    case "FEBRERO":
                        Id_Mes = 2;
                        break;

                    case "MARZO":
                        Id_Mes = 3;
                        break;

                    case "ABRIL":
                        Id_Mes = 4;
                        break;

                    case "MAYO":
                        Id_Mes = 5;
                        break;

                    case "JUNIO":
                        Id_Mes = 6;
                        break;

                    case "JULIO":
                        Id_Mes = 7;
                        break;

                    case "AGOSTO":
                        Id_Mes = 8;
                        break;

                    case "SEPTIEMBRE":
                        Id_Mes = 9;
                        break;

                    case "OCTUBRE":
                        Id_Mes = 10;
                        break;

                    case "NOVIEMBRE":
                        Id_Mes = 11;
                        break;

                    case "DICIEMBRE":
                        Id_Mes = 12;
                        break;
                }

                // The rows come back as `rptIngresosColonia` and feed the `Lista_Ingresos_Colonia`
                // partial view.
                Lista = _Datos.Ingresos_Colonia(_Usuario, Año, Id_Mes);

                return PartialView(Lista);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        //Gastos****************

        public ActionResult Pantalla_Gastos()
        {
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            if (_Usuario.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;
            return View();
        }

        /// <summary>
        /// Expense report for one month. It follows the same steps as the income report but calls
        /// `ConsultaBL.Gastos_Colonia` and returns `rptGastosColonia` rows.
        /// </summary>
        public ActionResult Lista_Gastos_Colonia(string pAño, string pMes)
        {
            ConsultaBL _Datos = new ConsultaBL();
            List<rptGastosColonia> Lista = new List<rptGastosColonia>();

            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            if (_Usuario.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            try
            {
                int Año = Convert.ToInt32(pAño);
                int Id_Mes = 0;
                // "diciembre" becomes "DICIEMBRE" and maps to 12. Anything outside the twelve
                // names leaves 0.
                switch (pMes.ToUpper())
                {
                    case "ENERO":
                        Id_Mes = 1;
                        break;

                    case "FEBRERO":
                        Id_Mes = 2;
                        break;

                    case "MARZO":
                        Id_Mes = 3;
                        break;

                    case "ABRIL":
                        Id_Mes = 4;
                        break;

                    case "MAYO":
                        Id_Mes = 5;
                        break;

                    case "JUNIO":
                        Id_Mes = 6;
                        break;

                    case "JULIO":
                        Id_Mes = 7;
                        break;

                    case "AGOSTO":
                        Id_Mes = 8;
                        break;

                    case "SEPTIEMBRE":
                        Id_Mes = 9;
                        break;

                    case "OCTUBRE":
                        Id_Mes = 10;
                        break;

                    case "NOVIEMBRE":
                        Id_Mes = 11;
                        break;

                    case "DICIEMBRE":
                        Id_Mes = 12;
                        break;
                }

                // `Año` can be 0 here when `pAño` was null, because `Convert.ToInt32` does not
                // throw in that case.
                Lista = _Datos.Gastos_Colonia(_Usuario, Año, Id_Mes);

                return PartialView(Lista);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The attribute limits this action to POST requests. A GET to this URL is not matched.
        /// </summary>
        [HttpPost]
        public ActionResult MarcaAvisoVisto(string Id_Aviso)
        {
            AvisoBL _Datos = new AvisoBL();
            var _Usuario = SessionHelper.DatosEntrada();

            // `Id` is never reassigned, so every response from this action, success or error,
            // carries `Id` 0.
            int Id = 0;
            // This default message is returned unchanged whenever `MarcaAvisoVisto` in `AvisoBL`
            // returns false.
            string Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool _Result = false;

            try
            {
                // "15" parses to 15 and a null id becomes 0. Non-numeric text throws and goes to
                // the catch.
                int _Id = Convert.ToInt32(Id_Aviso);
                _Result = _Datos.MarcaAvisoVisto(_Usuario, _Id);
            }
            catch (Exception ex)
            {
                // Unlike the query actions, this error response uses `Id` 0 rather than -1.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = Id }, JsonRequestBehavior.AllowGet);
            }

            // `IsSuccess` mirrors the bool returned by the business layer. Only a true result
            // replaces the message.
            if (_Result == true)
            {
                Mensaje = "Se ingreso la información";
            }

            return Json(new Response { IsSuccess = _Result, Message = Mensaje, Id = Id }, JsonRequestBehavior.AllowGet);
        }

        //Comunicación Complejo***********

        public ActionResult Pantalla_Comunica_Complejo()
        {
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            return View();
        }

        /// <summary>
        /// Returns the complex notices as a JSON array of `cons_Aviso`.
        /// `JsonRequestBehavior.AllowGet` is needed because MVC refuses to return JSON for a GET
        /// request by default.
        /// </summary>
        public JsonResult Comunica_Complejo()
        {
            ConsultaBL _Datos = new ConsultaBL();
            List<cons_Aviso> lista = new List<cons_Aviso>();
            var _Usuario = SessionHelper.DatosEntrada();
            try
            {
                lista = _Datos.Comunica_Complejo(_Usuario);

                return Json(lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        //Comunicación Residentes***********

        public ActionResult Pantalla_Comunica_Residentes()
        {
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            return View();
        }

        /// <summary>
        /// Same as the complex notices endpoint, but the list comes from
        /// `ConsultaBL.Comunica_Residentes`. The response is the raw array on success, or a
        /// `Response` object on error.
        /// </summary>
        public JsonResult Comunica_Residentes()
        {
            ConsultaBL _Datos = new ConsultaBL();
            List<cons_Aviso> lista = new List<cons_Aviso>();
            var _Usuario = SessionHelper.DatosEntrada();
            try
            {
                lista = _Datos.Comunica_Residentes(_Usuario);

                return Json(lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Renders the notice detail page after the session check only. This page sets no admin
        /// flag in `ViewBag`.
        /// </summary>
        public ActionResult Pantalla_Detalle_Aviso(string pId_Aviso)
        {
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            return View();
        }

        /// <summary>
        /// Parses the notice id and returns the list from `AvisoBL.Dato_Aviso_Consulta` as JSON.
        /// The session read is inside the try block, so an exception there is also reported as a
        /// JSON error.
        /// </summary>
        public JsonResult Datos_Aviso(string pId_Aviso, string pTipo)
        {
            AvisoBL _Datos = new AvisoBL();
            List<Aviso> Aviso = new List<Models.Aviso>();
            try
            {
                var _Usuario = SessionHelper.DatosEntrada();
                int _Id_Aviso = Convert.ToInt32(pId_Aviso);
                Aviso = _Datos.Dato_Aviso_Consulta(_Usuario, _Id_Aviso);
                return Json(Aviso, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        //Anuncios*****************

        [HttpPost]
        public ActionResult MarcaAnuncioVisto(string Id_Anuncio)
        {
            // This mirrors `MarcaAvisoVisto` for ads and uses `AnuncioBL`. It is POST only, `Id`
            // is always 0, and the same default and success messages apply.
            AnuncioBL _Datos = new AnuncioBL();
            var _Usuario = SessionHelper.DatosEntrada();

            int Id = 0;
            string Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool _Result = false;

            try
            {
                int _Id = Convert.ToInt32(Id_Anuncio);
                _Result = _Datos.MarcaAnuncioVisto(_Usuario, _Id);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = Id }, JsonRequestBehavior.AllowGet);
            }

            if (_Result == true)
            {
                Mensaje = "Se ingreso la información";
            }

            return Json(new Response { IsSuccess = _Result, Message = Mensaje, Id = Id }, JsonRequestBehavior.AllowGet);
        }

        //Marketplace

        public ActionResult Pantalla_Marketplace()
        {
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            return View();
        }

        /// <summary>
        /// Renders the full marketplace list as an HTML fragment. It calls `ConsultaBL.Marketplace`
        /// with an empty filter string.
        /// </summary>
        public ActionResult Lista_Marketplace()
        {
            ConsultaBL _Datos = new ConsultaBL();
            List<Marketplace> Lista = new List<Marketplace>();

            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            try
            {
                // The empty string is the unfiltered case. The JSON `Marketplace` action below
                // calls the same method with the client's filter instead.
                Lista = _Datos.Marketplace(_Usuario, "");

                return PartialView(Lista);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the marketplace list as JSON, filtered by `filtro`. If the request has no
        /// `filtro` value, model binding supplies null, and null is passed to the business layer as
        /// is.
        /// </summary>
        public JsonResult Marketplace(string filtro)
        {
            ConsultaBL _Datos = new ConsultaBL();
            List<Marketplace> Lista = new List<Marketplace>();

            var _Usuario = SessionHelper.DatosEntrada();

            try
            {
                Lista = _Datos.Marketplace(_Usuario, filtro);

                return Json(Lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult Pantalla_Detalle_Marketplace(string pId_Anuncio)
        {
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            return View();
        }

        /// <summary>
        /// Parses the ad id and returns the list from `AnuncioBL.Dato_Anuncio_Consulta` as JSON.
        /// The ad detail page itself comes from `Pantalla_Detalle_Marketplace` above.
        /// </summary>
        public JsonResult Datos_Anuncio(string pId_Anuncio)
        {
            AnuncioBL _Datos = new AnuncioBL();
            List<Anuncio> Anuncio = new List<Models.Anuncio>();
            try
            {
                var _Usuario = SessionHelper.DatosEntrada();
                int _Id_Anuncio = Convert.ToInt32(pId_Anuncio);
                Anuncio = _Datos.Dato_Anuncio_Consulta(_Usuario, _Id_Anuncio);
                return Json(Anuncio, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        //Bitacora Visitas****************

        public ActionResult Pantalla_Bitacora_Visitantes()
        {
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            if (_Usuario.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;
            return View();
        }

        /// <summary>
        /// Renders the visitor log for a date range and visit type as a partial view. The admin
        /// flag is set before the query, as in the monthly reports.
        /// </summary>
        public ActionResult Lista_Bitacora_Visitantes(string pFecIni, string pFecFin, string TipoCita)
        {
            ConsultaBL _Datos = new ConsultaBL();
            List<cons_Bitacora_Visitas> Lista = new List<cons_Bitacora_Visitas>();

            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            if (_Usuario.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            try
            {
                // `Convert.ToDateTime` parses with the server's current culture, so "03/04/2024"
                // may be read as either March 4 or April 3. A null string gives
                // `DateTime.MinValue`, and unparsable text throws into the catch.
                DateTime FechaInicio = Convert.ToDateTime(pFecIni);
                DateTime FechaFin = Convert.ToDateTime(pFecFin);

                // `TipoCita` is passed exactly as received. Its values are listed for the client
                // by `Combo_Tipo_Cita`.
                Lista = _Datos.Bitacora_Visitas(_Usuario, FechaInicio, FechaFin, TipoCita);

                return PartialView(Lista);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        //Pendiente pago**********

        public ActionResult Pantalla_Pendiente_Pago()
        {
            // This page and the two that follow only check the session and set the admin flag. No
            // data action for them appears in this controller.
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            if (_Usuario.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;
            return View();
        }

        //Comunicación********************

        public ActionResult Pantalla_Comunicacion()
        {
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            if (_Usuario.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;
            return View();
        }

        //Directorio*************************

        public ActionResult Pantalla_Directorio()
        {
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            if (_Usuario.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;
            return View();
        }

        /// <summary>
        /// This and the following `Combo_*` actions feed dropdowns. Each returns a JSON list of
        /// `Combo` from `ComboBL` for the session user, or a `Response` with `Id` -1 on failure.
        /// </summary>
        public JsonResult Combo_Año()
        {
            ComboBL _Datos = new ComboBL();
            try
            {
                var _Usuario = SessionHelper.DatosEntrada();
                List<Combo> Lista = _Datos.Listar_Año(_Usuario);
                return Json(Lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// The month names the report actions expect in `pMes` must match the month values this
        /// list supplies. Otherwise those actions fall back to month 0.
        /// </summary>
        public JsonResult Combo_Mes()
        {
            ComboBL _Datos = new ComboBL();
            try
            {
                var _Usuario = SessionHelper.DatosEntrada();
                List<Combo> Lista = _Datos.Listar_Mes(_Usuario);
                return Json(Lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Supplies the visit types that `Lista_Bitacora_Visitantes` receives as `TipoCita`.
        /// </summary>
        public JsonResult Combo_Tipo_Cita()
        {
            ComboBL _Datos = new ComboBL();
            try
            {
                var _Usuario = SessionHelper.DatosEntrada();
                List<Combo> Lista = _Datos.Listar_Tipo_Cita(_Usuario);
                return Json(Lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Supplies the categories from `ComboBL.Listar_mp_Categoria` as JSON.
        /// </summary>
        public JsonResult Combo_Categoria()
        {
            ComboBL _Datos = new ComboBL();
            try
            {
                var _Usuario = SessionHelper.DatosEntrada();
                List<Combo> Lista = _Datos.Listar_mp_Categoria(_Usuario);
                return Json(Lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the `cons_Contadores` rows from `ConsultaBL.Contadores` as JSON. As with the
        /// other JSON endpoints, the session read happens inside the try block.
        /// </summary>
        public JsonResult Contadores()
        {
            ConsultaBL _Datos = new ConsultaBL();
            try
            {
                var _Usuario = SessionHelper.DatosEntrada();
                List<cons_Contadores> Lista = _Datos.Contadores(_Usuario);
                return Json(Lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
