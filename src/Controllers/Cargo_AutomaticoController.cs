/*
 * Serves the automatic-charge screens and the JSON endpoints behind them, with every action
 * reading the login data from SessionHelper.DatosEntrada and passing it to the business-logic
 * call. The list and detail actions get a list from Cargo_AutomaticoBL along with two integer
 * flags, which that call fills through ref parameters. The POST actions for add, modify and delete
 * return a Response whose IsSuccess mirrors the business-logic result, and any exception's message
 * goes to the client as a failed Response. The execution-plan actions use ConsultaBL, either to
 * show the current plan or, from one POST, to generate the plan or generate charges from it.
 */
using zallaza.BussinesLogic;
using zallaza.Helpers;
using zallaza.Models;
using System.Collections.Generic;
using System.Web.Mvc;

using System;

namespace zallaza.Controllers
{
    public class Cargo_AutomaticoController : Controller
    {
        /// <summary>
        /// Renders the main page, or sends the user to the login action if the session holds no
        /// access data. Both flags are set to zero here, and the real values are supplied later by
        /// Lista_Cargo_Automatico.
        /// </summary>
        public ActionResult Pantalla_Cargo_Automatico()
        {
            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");

            int Bit_Actual = 0;
            int Bit_Futura = 0;

            // Tomorrow is the current local time plus one day, so the time of day carries over but
            // only the date is shown.
            DateTime Maniana = DateTime.Now.AddDays(1);

            ViewBag.Bit_Actual = Bit_Actual;
            ViewBag.Bit_Futura = Bit_Futura;

            // The "dd-MMMM-yyyy" format gives a two-digit day, the full month name in the current
            // thread culture, and a four-digit year, separated by hyphens.
            ViewBag.Manana = Maniana.ToString("dd-MMMM-yyyy");

            return View();
        }
        /// <summary>
        /// Returns the partial view that lists the charges, along with the two flags and tomorrow's
        /// date in the ViewBag for that view to use.
        /// </summary>
        public ActionResult Lista_Cargo_Automatico()
        {
            int Bit_Actual = 0;
            int Bit_Futura = 0;

            DateTime Maniana = DateTime.Now.AddDays(1);

            Cargo_AutomaticoBL oCargo_AutomaticoBL = new Cargo_AutomaticoBL();
            List<Cargo_Automatico> lstCargo_Automatico = new List<Cargo_Automatico>();

            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");

            try
            {
                // Listar returns the rows and also writes both flags through ref, so the ViewBag
                // assignments below must come after this call.
                lstCargo_Automatico = oCargo_AutomaticoBL.Listar(oAcceso, ref Bit_Actual, ref Bit_Futura);

                ViewBag.Bit_Actual = Bit_Actual;
                ViewBag.Bit_Futura = Bit_Futura;

                ViewBag.Manana = Maniana.ToString("dd-MMMM-yyyy");

                return PartialView(lstCargo_Automatico);
            }
            catch (Exception ex)
            {
                // On error this action returns JSON rather than HTML, so the page that loads the
                // partial view must handle both kinds of response.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Fills the charge-type dropdown as JSON, with GET allowed. The session data is passed to
        /// ComboBL exactly as read, with no redirect when it is missing.
        /// </summary>
        public JsonResult Combo_Tipo_Cargo()
        {
            ComboBL oComboBL = new ComboBL();

            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();

                List<Combo> lstCombo = oComboBL.Listar_Tipo_Cargo(oAcceso);

                return Json(lstCombo, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Fills the calendar dropdown the same way Combo_Tipo_Cargo fills its list, through
        /// ComboBL.
        /// </summary>
        public JsonResult Combo_Calendario()
        {
            ComboBL oComboBL = new ComboBL();

            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();

                List<Combo> lstCombo = oComboBL.Listar_Calendario(oAcceso);

                return Json(lstCombo, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Returns the data for a single charge as a JSON list. The flags filled by the
        /// business-logic call go only to the ViewBag and are not part of the JSON.
        /// </summary>
        public JsonResult Datos_Cargo_Automatico(string ID)
        {
            int Bit_Actual = 0;
            int Bit_Futura = 0;
            Cargo_AutomaticoBL oCargo_AutomaticoBL = new Cargo_AutomaticoBL();
            List<Cargo_Automatico> lstCargo_Automatico = new List<Cargo_Automatico>();
            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();
                // Convert.ToInt32 returns 0 for a null string and throws FormatException for
                // non-numeric text, and the catch block returns that exception as a failed
                // Response.
                int id = Convert.ToInt32(ID);
                lstCargo_Automatico = oCargo_AutomaticoBL.Dato_Cargo_Automatico(oAcceso, id, ref Bit_Actual, ref Bit_Futura);

                ViewBag.Bit_Actual = Bit_Actual;
                ViewBag.Bit_Futura = Bit_Futura;

                return Json(lstCargo_Automatico, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        public ActionResult Add()
        {
            return View();
        }
        /// <summary>
        /// Inserts a charge bound from the posted form. Id in the response is always 0.
        /// </summary>
        [HttpPost]
        public ActionResult Add(Cargo_Automatico oCargo_Automatico)
        {
            Cargo_AutomaticoBL oCargo_AutomaticoBL = new Cargo_AutomaticoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int iResultCode = 0;
            // This default message is sent whenever Registrar returns false without throwing.
            String strResultMessage = "No se pudo actualizar la información, intentelo más tarde";

            bool isSuccess = false;
            try
            {
                isSuccess = oCargo_AutomaticoBL.Registrar(oAcceso, oCargo_Automatico);
            }
            catch (Exception ex)
            {
                // The exception text goes back to the client as the message, with IsSuccess false.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = iResultCode }, JsonRequestBehavior.AllowGet);
            }

            if (isSuccess)
            {
                strResultMessage = "Se ingreso la información";
            }
            return Json(new Response { IsSuccess = isSuccess, Message = strResultMessage, Id = iResultCode }, JsonRequestBehavior.AllowGet);
        }
        public ActionResult Modify()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Modify(Cargo_Automatico oCargo_Automatico)
        {
            Cargo_AutomaticoBL oCargo_AutomaticoBL = new Cargo_AutomaticoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int iResultCode = 0;
            String strResultMessage = "No se pudo actualizar la información, intentelo más tarde";

            bool isSuccess = false;
            try
            {
                isSuccess = oCargo_AutomaticoBL.Actualizar(oAcceso, oCargo_Automatico);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = iResultCode }, JsonRequestBehavior.AllowGet);
            }

            if (isSuccess)
            {
                strResultMessage = "Se actualizó la información";
            }
            return Json(new Response { IsSuccess = isSuccess, Message = strResultMessage, Id = iResultCode }, JsonRequestBehavior.AllowGet);
        }
        public ActionResult Delete()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Delete(string ID)
        {
            Cargo_AutomaticoBL oCargo_AutomaticoBL = new Cargo_AutomaticoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int iResultCode = 0;

            String strResultMessage = "No se pudo actualizar la información, intentelo más tarde";

            bool isSuccess = false;
            try
            {
                int id = Convert.ToInt32(ID);
                if (id > 0)
                {
                    isSuccess = oCargo_AutomaticoBL.Eliminar(oAcceso, id);

                    if (isSuccess)
                    {
                        strResultMessage = "Se actualizó la información";
                    }
                }
                else
                {
                    strResultMessage = "No existe la información a eliminar";
                }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = iResultCode }, JsonRequestBehavior.AllowGet);
            }

            return Json(new Response { IsSuccess = isSuccess, Message = strResultMessage, Id = iResultCode }, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Shows the current execution plan from ConsultaBL, or redirects to login when there is no
        /// session.
        /// </summary>
        public ActionResult Plan_Ejecucion()
        {
            ConsultaBL oConsultaBL = new ConsultaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");

            try
            {
                return View(oConsultaBL.Listado_PlanEjecucion(oAcceso));
            }
            catch (Exception ex)
            {
                // On failure the same view is rendered with an empty list and the error text in
                // ViewBag.Mensaje, instead of JSON.
                ViewBag.Mensaje = ex.Message;
                return View(new List<Ejecuta>());
            }
        }
        [HttpPost]
        public ActionResult Plan_Ejecucion(bool Genera_Cargos)
        {
            ConsultaBL oConsultaBL = new ConsultaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            bool isSuccess = false;
            try
            {
                isSuccess = Genera_Cargos ? oConsultaBL.GeneraCargosEnBasePlanEjecucion(oAcceso) : oConsultaBL.GeneraPlanEjecucion(oAcceso);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = 0 }, JsonRequestBehavior.AllowGet);
            }
            // The message is chosen only by the flag, and IsSuccess carries the business-logic
            // result.
            return Json(new Response { IsSuccess = isSuccess, Message = Genera_Cargos ? "Se generaron los cargos" : "Se generó el plan de ejecución", Id = 0 }, JsonRequestBehavior.AllowGet);
        }
    }
}
