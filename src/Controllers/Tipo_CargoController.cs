/*
 * Serves the Tipo_Cargo management screen over HTTP. Each request is handed to a new Tipo_CargoBL
 * together with the Acceso value that SessionHelper.DatosEntrada returns. The list action renders
 * a partial view, while the read, add, modify and delete actions answer with JSON, the write
 * actions through a Response holding IsSuccess, Message and Id. Every action that calls the
 * business layer catches any exception and sends its message back as a failed Response, so page
 * scripts must read IsSuccess rather than rely on an HTTP error status.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using zallaza.BussinesLogic;
using zallaza.Models;
using zallaza.Helpers;

namespace zallaza.Controllers
{
    public class Tipo_CargoController : Controller
    {
        /// <summary>
        /// Returns the host page as is, without reading the session.
        /// </summary>
        public ActionResult Pantalla_Tipo_Cargo()
        {
            return View();
        }

        /// <summary>
        /// Redirects to Acceso/Index when DatosEntrada returns null, then renders the list as HTML;
        /// a failure in Listar instead sends a JSON Response with Id -1, so the caller must be
        /// ready for either kind of content.
        /// </summary>
        public ActionResult Lista_Tipo_Cargo()
        {
            Tipo_CargoBL oTipo_CargoBL = new Tipo_CargoBL();
            List<Tipo_Cargo> oListaTipo_Cargo = new List<Tipo_Cargo>();

            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");


            try
            {
                oListaTipo_Cargo = oTipo_CargoBL.Listar(oAcceso);
                return PartialView(oListaTipo_Cargo);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }


        /// <summary>
        /// Sends the list that Dato_Tipo_Cargo returns for the id as a JSON array, passing the
        /// session value on without the null check used by the list action.
        /// </summary>
        public JsonResult Datos_Tipo_Cargo(string ID)
        {
            Tipo_CargoBL oTipo_CargoBL = new Tipo_CargoBL();
            List<Tipo_Cargo> oListaTipo_Cargo = new List<Tipo_Cargo>();

            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();

                // A null ID converts to 0, while text such as "abc" raises FormatException and a
                // number past int range raises OverflowException; both are caught below.
                int Id = Convert.ToInt32(ID);

                oListaTipo_Cargo = oTipo_CargoBL.Dato_Tipo_Cargo(oAcceso, Id);

                return Json(oListaTipo_Cargo, JsonRequestBehavior.AllowGet);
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
        public ActionResult Add(Tipo_Cargo oTipo_Cargo)
        {
            Tipo_CargoBL oTipo_CargoBL = new Tipo_CargoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            // Nothing in this action assigns registredId, so each Response it sends carries Id 0.
            int registredId = 0;
            // This text is sent when Registrar returns false without throwing.
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool isSuccess = false;

            try
            {
                isSuccess = oTipo_CargoBL.Registrar(oAcceso, oTipo_Cargo);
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
        /// Same flow as Add, with Actualizar in place of Registrar and the update message on
        /// success.
        /// </summary>
        [HttpPost]
        public ActionResult Modify(Tipo_Cargo oTipo_Cargo)
        {
            Tipo_CargoBL oTipo_CargoBL = new Tipo_CargoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int registredId = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool isSuccess = false;
            try
            {
                isSuccess = oTipo_CargoBL.Actualizar(oAcceso, oTipo_Cargo);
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
            Tipo_CargoBL oTipo_CargoBL = new Tipo_CargoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int registredId = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool isSuccess = false;

            try
            {
                int Id = Convert.ToInt32(ID);
                // Only ids above zero reach Eliminar; "0", "-3" or a null ID (converted to 0) keep
                // isSuccess false and send the "No existe" message.
                if (Id > 0)
                {
                    isSuccess = oTipo_CargoBL.Eliminar(oAcceso, Id);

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
