/*
 * Routes the Tipo_Pago maintenance screen's requests to a new Tipo_PagoBL per call, each time
 * passing the Acceso value that SessionHelper.DatosEntrada supplies. Listing produces a partial
 * view, and the read, add, modify and delete actions return JSON. The write actions build a
 * Response whose Id stays 0. Any exception raised in the business layer is caught and turned into
 * a Response with IsSuccess false and the exception message, so callers learn of failures from
 * IsSuccess rather than from the status code.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using zallaza.BussinesLogic;
using zallaza.Models;
using zallaza.Helpers;

namespace zallaza.Controllers
{
    public class Tipo_PagoController : Controller
    {
        /// <summary>
        /// Returns the host view with no session lookup.
        /// </summary>
        public ActionResult Pantalla_Tipo_Pago()
        {
            return View();
        }

        /// <summary>
        /// Sends the user to Acceso/Index if DatosEntrada yields null; an exception from Listar
        /// swaps the partial view for a JSON Response with Id -1, so the caller must handle both
        /// HTML and JSON.
        /// </summary>
        public ActionResult Lista_Tipo_Pago()
        {
            Tipo_PagoBL oTipo_PagoBL = new Tipo_PagoBL();
            List<Tipo_Pago> oListaTipo_Pago = new List<Tipo_Pago>();

            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");


            try
            {
                oListaTipo_Pago = oTipo_PagoBL.Listar(oAcceso);
                return PartialView(oListaTipo_Pago);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }


        /// <summary>
        /// Serializes the records from Dato_Tipo_Pago for the id as JSON; the session value is
        /// handed over without checking it for null.
        /// </summary>
        public JsonResult Datos_Tipo_Pago(string ID)
        {
            Tipo_PagoBL oTipo_PagoBL = new Tipo_PagoBL();
            List<Tipo_Pago> oListaTipo_Pago = new List<Tipo_Pago>();

            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();

                // A null ID yields 0, while non-numeric text or a value beyond int range throws,
                // and the catch turns it into a failed Response with Id -1.
                int Id = Convert.ToInt32(ID);

                oListaTipo_Pago = oTipo_PagoBL.Dato_Tipo_Pago(oAcceso, Id);

                return Json(oListaTipo_Pago, JsonRequestBehavior.AllowGet);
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
        public ActionResult Add(Tipo_Pago oTipo_Pago)
        {
            Tipo_PagoBL oTipo_PagoBL = new Tipo_PagoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int registredId = 0;
            // Returned unchanged when Registrar reports false without throwing.
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool isSuccess = false;

            try
            {
                isSuccess = oTipo_PagoBL.Registrar(oAcceso, oTipo_Pago);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = registredId }, JsonRequestBehavior.AllowGet);
            }

            // On true the message changes to the insert text, and the reply carries Id 0 either
            // way.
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
        /// Same pattern as Add with Actualizar; the default failure text and Id 0 are reused.
        /// </summary>
        [HttpPost]
        public ActionResult Modify(Tipo_Pago oTipo_Pago)
        {
            Tipo_PagoBL oTipo_PagoBL = new Tipo_PagoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int registredId = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool isSuccess = false;
            try
            {
                isSuccess = oTipo_PagoBL.Actualizar(oAcceso, oTipo_Pago);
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
            Tipo_PagoBL oTipo_PagoBL = new Tipo_PagoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int registredId = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool isSuccess = false;

            try
            {
                int Id = Convert.ToInt32(ID);
                // Zero or negative ids, including a null ID converted to 0, skip Eliminar and
                // reply with isSuccess false and "No existe la información a eliminar".
                if (Id > 0)
                {
                    isSuccess = oTipo_PagoBL.Eliminar(oAcceso, Id);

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
