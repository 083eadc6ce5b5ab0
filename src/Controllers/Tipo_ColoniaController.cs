/*
 * Exposes the Tipo_Colonia screen's actions, each creating a Tipo_ColoniaBL and passing it the
 * Acceso value obtained from SessionHelper.DatosEntrada. The list action renders HTML through a
 * partial view. Fetching one record and adding, modifying or deleting reply with JSON, the writes
 * using a Response with IsSuccess, Message and Id. Business-layer exceptions are caught in each of
 * those actions and reported as IsSuccess false with the exception's message, so a client script
 * checks IsSuccess instead of an HTTP error.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using zallaza.BussinesLogic;
using zallaza.Models;
using zallaza.Helpers;

namespace zallaza.Controllers
{
    public class Tipo_ColoniaController : Controller
    {
        /// <summary>
        /// Returns the host page directly; unlike the list action it does not look at the session.
        /// </summary>
        public ActionResult Pantalla_Tipo_Colonia()
        {
             return View();
        }

        /// <summary>
        /// A null session value redirects to Acceso/Index; otherwise the Listar result becomes the
        /// partial view's model, and an exception turns the reply into JSON with Id -1, so the
        /// caller may receive either HTML or JSON.
        /// </summary>
        public ActionResult Lista_Tipo_Colonia()
        {
            Tipo_ColoniaBL oTipo_ColoniaBL = new Tipo_ColoniaBL();
            List<Tipo_Colonia> oListaTipo_Colonia = new List<Tipo_Colonia>();

            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");


            try
            {
                oListaTipo_Colonia = oTipo_ColoniaBL.Listar(oAcceso);
                return PartialView(oListaTipo_Colonia);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }


        /// <summary>
        /// Replies with the Dato_Tipo_Colonia list for the id serialized as JSON; AllowGet lets a
        /// GET request receive it.
        /// </summary>
        public JsonResult Datos_Tipo_Colonia(string ID)
        {
            Tipo_ColoniaBL oTipo_ColoniaBL = new Tipo_ColoniaBL();
            List<Tipo_Colonia> oListaTipo_Colonia = new List<Tipo_Colonia>();

            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();

                // For a null ID the id becomes 0 and for "7" it becomes 7, while "siete" raises
                // FormatException, which is caught below like any other error.
                int Id = Convert.ToInt32(ID);

                oListaTipo_Colonia = oTipo_ColoniaBL.Dato_Tipo_Colonia(oAcceso, Id);

                return Json(oListaTipo_Colonia, JsonRequestBehavior.AllowGet);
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
        public ActionResult Add(Tipo_Colonia oTipo_Colonia)
        {
            Tipo_ColoniaBL oTipo_ColoniaBL = new Tipo_ColoniaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            // No statement in this action changes registredId, so every reply from it reports Id
            // 0.
            int registredId = 0;
            // Kept as the reply text if Registrar returns false without an exception.
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool isSuccess = false;

            try
            {
                isSuccess = oTipo_ColoniaBL.Registrar(oAcceso, oTipo_Colonia);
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
        /// Follows Add step for step, calling Actualizar and sending the update message when it
        /// returns true.
        /// </summary>
        [HttpPost]
        public ActionResult Modify(Tipo_Colonia oTipo_Colonia)
        {
            Tipo_ColoniaBL oTipo_ColoniaBL = new Tipo_ColoniaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int registredId = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool isSuccess = false;
            try
            {
                isSuccess = oTipo_ColoniaBL.Actualizar(oAcceso, oTipo_Colonia);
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
            Tipo_ColoniaBL oTipo_ColoniaBL = new Tipo_ColoniaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int registredId = 0;
            string message = "No se pudo actualizar la información, intentelo más tarde";
            bool isSuccess = false;

            try
            {
                int Id = Convert.ToInt32(ID);
                // The guard sends only positive ids to Eliminar; for ID "0" or a null ID, which
                // converts to 0, the reply is IsSuccess false with the "No existe" text.
                if (Id > 0)
                {
                    isSuccess = oTipo_ColoniaBL.Eliminar(oAcceso, Id);

                    if (isSuccess)
                    {
                        // Same success text as Modify.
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
