/*
 * Handles the Tipo_Abono screens and endpoints, passing the session's Acceso from
 * SessionHelper.DatosEntrada to Tipo_AbonoBL to list, read, add, update and delete records. Only
 * the list action redirects to Acceso/Index when the session is missing; the others hand the
 * session value on as is. Write actions reply with a Response whose Id is 0 and whose IsSuccess is
 * the business call's bool. Any exception is turned into IsSuccess false with the exception's
 * message.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using zallaza.Models;
using zallaza.BussinesLogic;
using zallaza.Helpers;

namespace zallaza.Controllers
{
    public class Tipo_AbonoController : Controller
    {
        /// <summary>
        /// This screen is returned without a session check and without setting
        /// ViewBag.Administrador.
        /// </summary>
        public ActionResult Pantalla_Tipo_Abono()
        {
            return View();
        }

        public ActionResult Lista_Tipo_Abono()
        {
            Tipo_AbonoBL oTipo_AbonoBL = new Tipo_AbonoBL();
            List<Tipo_Abono> lst = new List<Tipo_Abono>();

            // A null Acceso sends the user to Acceso/Index before any data is requested.
            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");

            try
            {
                lst = oTipo_AbonoBL.Listar(oAcceso);
                // On success the caller gets a partial view; on an exception it gets JSON with Id
                // -1, so the client has to handle both.
                return PartialView(lst);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 },
                          JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult Datos_Tipo_Abono(string ID)
        {
            Tipo_AbonoBL oTipo_AbonoBL = new Tipo_AbonoBL();
            List<Tipo_Abono> lstTipo_Abono = new List<Tipo_Abono>();

            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();
                // A null ID becomes 0, and non-numeric text throws, which the catch turns into a
                // Response with Id -1.
                int id = Convert.ToInt32(ID);
                // The result is a list, so the reply is a JSON array even when one record is asked
                // for.
                lstTipo_Abono = oTipo_AbonoBL.Dato_Tipo_Abono(oAcceso, id);
                return Json(lstTipo_Abono,
                          JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 },
                          JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult Add()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Add(Tipo_Abono oTipo_Abono)
        {
            Tipo_AbonoBL oTipo_AbonoBL = new Tipo_AbonoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            // Id is never changed in this action, so every reply reports 0.
            int Id = 0;
            // The failure text is kept unless Registrar returns true. A false result without an
            // exception still replies IsSuccess false with it.
            String mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool Resultado = false;
            try
            {
                Resultado = oTipo_AbonoBL.Registrar(oAcceso, oTipo_Abono);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = Id },
                          JsonRequestBehavior.AllowGet);
            }
            if (Resultado)
            {
                mensaje = "Se ingreso la información";
            }
            return Json(new Response { IsSuccess = Resultado, Message = mensaje, Id = Id },
                                      JsonRequestBehavior.AllowGet);

        }
        public ActionResult Modify()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Modify(Tipo_Abono oTipo_Abono)
        {
            Tipo_AbonoBL oTipo_AbonoBL = new Tipo_AbonoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int Id = 0;
            String mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool Resultado = false;
            try
            {
                // This is the same reply pattern as Add, with Actualizar deciding IsSuccess.
                Resultado = oTipo_AbonoBL.Actualizar(oAcceso, oTipo_Abono);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = Id },
                          JsonRequestBehavior.AllowGet);
            }
            if (Resultado)
            {
                mensaje = "Se actualizó la información";
            }
            return Json(new Response { IsSuccess = Resultado, Message = mensaje, Id = Id },
                                      JsonRequestBehavior.AllowGet);
        }
        public ActionResult Delete()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Delete(string ID)
        {
            Tipo_AbonoBL oTipo_AbonoBL = new Tipo_AbonoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int Id = 0;
            String mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool Resultado = false;
            try
            {
                int id = Convert.ToInt32(ID);
                // An ID of 0 or less, including a missing ID mapped to 0, skips Eliminar and
                // replies IsSuccess false with the not-found text.
                if (id > 0)
                {
                    Resultado = oTipo_AbonoBL.Eliminar(oAcceso, id);
                    if (Resultado)
                    {
                        // The success text matches the one Modify uses.
                        mensaje = "Se actualizó la información";
                    }
                }
                else
                {
                    mensaje = "No existe la información a eliminar";
                }

            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = Id },
                          JsonRequestBehavior.AllowGet);
            }
            return Json(new Response { IsSuccess = Resultado, Message = mensaje, Id = Id },
                                      JsonRequestBehavior.AllowGet);
        }
    }
}
