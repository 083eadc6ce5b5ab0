/*
 * Handles the Tipo_Cita management screen, handing each request to a fresh Tipo_CitaBL along with
 * the Acceso value read by SessionHelper.DatosEntrada. The host page and the list both send the
 * user to Acceso/Index when that value is null. The list is rendered as a partial view, and the
 * single-record, add, modify and delete actions reply with JSON. Exceptions from the business
 * layer are caught and returned as a Response with IsSuccess false and the exception text, so
 * client code decides success from IsSuccess, not from the HTTP status.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using zallaza.BussinesLogic;
using zallaza.Models;
using zallaza.Helpers;

namespace zallaza.Controllers
{
    public class Tipo_CitaController : Controller
    {
        public ActionResult Pantalla_Tipo_Cita()
        {

            // A null result means no session data is available, and the user is sent to
            // Acceso/Index before the page is shown.
            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");


            return View();
        }

        /// <summary>
        /// Same session check as the host page; after it, a failure in Listar comes back as JSON
        /// with Id -1 in place of the partial view, so the caller has to tell the two apart.
        /// </summary>
        public ActionResult Lista_Tipo_Cita()
        {
            Tipo_CitaBL oTipo_CitaBL = new Tipo_CitaBL();
            List<Tipo_Cita> oListaTipo_Cita = new List<Tipo_Cita>();

            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");


            try
            {
                oListaTipo_Cita = oTipo_CitaBL.Listar(oAcceso);
                return PartialView(oListaTipo_Cita);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }


        /// <summary>
        /// Returns as JSON the list Dato_Tipo_Cita gives for the id; DatosEntrada's result is
        /// passed along even when null.
        /// </summary>
        public JsonResult Datos_Tipo_Cita(string ID)
        {
            Tipo_CitaBL oTipo_CitaBL = new Tipo_CitaBL();
            List<Tipo_Cita> oListaTipo_Cita = new List<Tipo_Cita>();

            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();

                // Convert.ToInt32 maps a null ID to 0 and "12" to 12, while "x1" (FormatException)
                // or "3000000000" (OverflowException) end in the catch block.
                int Id = Convert.ToInt32(ID);

                oListaTipo_Cita = oTipo_CitaBL.Dato_Tipo_Cita(oAcceso, Id);

                return Json(oListaTipo_Cita, JsonRequestBehavior.AllowGet);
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

        [HttpPost]
        public ActionResult Add(Tipo_Cita oTipo_Cita)
        {
            Tipo_CitaBL oTipo_CitaBL = new Tipo_CitaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            // registredId keeps its initial 0, since no step here assigns it, so callers cannot
            // read a new record's id from the reply.
            int registredId = 0;
            // Stays as the message whenever Registrar returns false rather than throwing.
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool isSuccess = false;

            try
            {
                isSuccess = oTipo_CitaBL.Registrar(oAcceso, oTipo_Cita);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = registredId }, JsonRequestBehavior.AllowGet);
            }

            if (isSuccess)
            {
                message = "Se ingreso la información";
            }

            return Json(new Response { IsSuccess = isSuccess, Message = message, Id = registredId }, JsonRequestBehavior.AllowGet);
        }


        public ActionResult Modify()
        {
            return View();
        }

        /// <summary>
        /// Works like Add but calls Actualizar and reports "Se actualizó la información" on
        /// success.
        /// </summary>
        [HttpPost]
        public ActionResult Modify(Tipo_Cita oTipo_Cita)
        {
            Tipo_CitaBL oTipo_CitaBL = new Tipo_CitaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int registredId = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool isSuccess = false;
            try
            {
                isSuccess = oTipo_CitaBL.Actualizar(oAcceso, oTipo_Cita);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = registredId }, JsonRequestBehavior.AllowGet);
            }

            if (isSuccess)
            {
                message = "Se actualizó la información";
            }
            return Json(new Response { IsSuccess = isSuccess, Message = message, Id = registredId }, JsonRequestBehavior.AllowGet);
        }



        public ActionResult Delete()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Delete(string ID)
        {
            Tipo_CitaBL oTipo_CitaBL = new Tipo_CitaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int registredId = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool isSuccess = false;

            try
            {
                int Id = Convert.ToInt32(ID);
                // Ids of zero or below never reach Eliminar: they leave isSuccess false and
                // replace the message with "No existe la información a eliminar".
                if (Id > 0)
                {
                    isSuccess = oTipo_CitaBL.Eliminar(oAcceso, Id);

                    if (isSuccess)
                    {
                        message = "Se actualizó la información";
                    }
                }
                else
                {

                    message = "No existe la información a eliminar";
                }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = registredId }, JsonRequestBehavior.AllowGet);
            }
            return Json(new Response { IsSuccess = isSuccess, Message = message, Id = registredId }, JsonRequestBehavior.AllowGet);
        }


    }



}
