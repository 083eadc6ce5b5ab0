/*
 * Handles the residence screens and their AJAX endpoints: GET actions render views, and the other
 * actions call ResidenciaBL and answer with a JSON Response. Almost every action first reads the
 * logged-in Acceso from SessionHelper.DatosEntrada, sends it on to each business call, and copies
 * its Id_TipoColonia into ViewBag for the view. Where the session is null, most actions redirect
 * to Acceso/Index. Exceptions from the business layer become a Response with IsSuccess false and
 * the exception's own message.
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
    public class ResidenciaController : Controller
    {
        /// <summary>
        /// GET screen for bulk generation; it only checks the session and exposes the colony type
        /// to the view.
        /// </summary>
        public ActionResult Pantalla_Residencia_Automatica()
        {
            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");

            ViewBag.Id_TipoColonia = oAcceso.Id_TipoColonia;

            return View();
        }

        [HttpPost]
        public ActionResult Generar_Residencia_Automatica(string calle, string no_inicial, string no_final, string no_piso, string dpto_inicial, string dpto_final)
        {
            Acceso oAcceso = SessionHelper.DatosEntrada();
            ResidenciaBL oBusiness = new ResidenciaBL();

            if (oAcceso == null) return RedirectToAction("Index", "Acceso");

            ViewBag.Id_TipoColonia = oAcceso.Id_TipoColonia;

            int id = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool success = false;

            try
            {
                success = oBusiness.Registrar_Masivo(oAcceso, calle, no_inicial, no_final, no_piso, dpto_inicial, dpto_final);
            }
            catch (Exception ex)
            {
                // On an exception, the client gets the exception text instead of the default
                // failure message; Id stays 0.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }

            // A false result from the business layer keeps the default "No se pudo actualizar"
            // text, so the client cannot tell a rejected request from a failed one.
            if (success) { message = "Se ingreso la información"; }
            return Json(new Response { IsSuccess = success, Message = message, Id = id }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Pantalla_Residencia()
        {
            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");

            ViewBag.Id_TipoColonia = oAcceso.Id_TipoColonia;

            return View();
        }

        /// <summary>
        /// Returns an HTML partial on success but JSON with Id -1 on an exception, so the calling
        /// script must handle both response types.
        /// </summary>
        public ActionResult Lista_Residencia()
        {
            ResidenciaBL oBusiness = new ResidenciaBL();
            List<Residencia> oList = new List<Residencia>();

            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");

            ViewBag.Id_TipoColonia = oAcceso.Id_TipoColonia;

            try
            {
                oList = oBusiness.Listar(oAcceso);
                return PartialView(oList);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Has no redirect: with no session, reading Id_TipoColonia throws, and the catch returns
        /// the JSON error with Id -1.
        /// </summary>
        public JsonResult Datos_Residencia(string ID)
        {
            ResidenciaBL oBusiness = new ResidenciaBL();
            List<Residencia> oList = new List<Residencia>();

            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();
                ViewBag.Id_TipoColonia = oAcceso.Id_TipoColonia;

                // Convert.ToInt32 turns a null ID into 0, and it throws FormatException on
                // non-numeric text, which the catch also reports.
                int id_residencia = Convert.ToInt32(ID);
                oList = oBusiness.Dato_Residencia(oAcceso, id_residencia);

                // Serializes the whole list, so the client receives an array even when one
                // residence matches.
                return Json(oList, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Renders the form without checking the session; only the POST overload redirects
        /// unauthenticated users.
        /// </summary>
        public ActionResult Add()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Add(Residencia oResidencia)
        {
            ResidenciaBL oBusiness = new ResidenciaBL();

            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");
            ViewBag.Id_TipoColonia = oAcceso.Id_TipoColonia;

            int id = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool success = false;

            try
            {
                success = oBusiness.Registrar(oAcceso, oResidencia);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }

            if (success) { message = "Se ingreso la información"; }
            return Json(new Response { IsSuccess = success, Message = message, Id = id }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Modify()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Modify(Residencia oResidencia)
        {
            ResidenciaBL oBusiness = new ResidenciaBL();

            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");
            ViewBag.Id_TipoColonia = oAcceso.Id_TipoColonia;

            int id = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool success = false;

            try
            {
                // Same flow as Add, but it calls Actualizar and uses a different success message.
                success = oBusiness.Actualizar(oAcceso, oResidencia);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }

            if (success) { message = "Se actualizó la información"; }
            return Json(new Response { IsSuccess = success, Message = message, Id = id }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Delete()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Delete(string ID)
        {
            ResidenciaBL oBusiness = new ResidenciaBL();

            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");
            ViewBag.Id_TipoColonia = oAcceso.Id_TipoColonia;

            int id = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool success = false;

            try
            {
                // For example, ID "0" or a missing ID becomes 0 and takes the else branch, so
                // Eliminar is never called and success stays false.
                int id_delete = Convert.ToInt32(ID);
                if (id_delete > 0)
                {
                    success = oBusiness.Eliminar(oAcceso, id_delete);
                    // Deletion reuses the "Se actualizó" success text, and it does not use a
                    // delete-specific message.
                    if (success) { message = "Se actualizó la información"; }
                }
                else
                {
                    message = "No existe la información a eliminar";
                }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }

            // Id is 0 in every response from this action, whatever was deleted.
            return Json(new Response { IsSuccess = success, Message = message, Id = id }, JsonRequestBehavior.AllowGet);
        }
    }
}
