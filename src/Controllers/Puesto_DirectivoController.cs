/*
 * Serves the web screens and AJAX endpoints for listing, reading, adding, changing and deleting
 * Puesto_Directivo records through Puesto_DirectivoBL. Each action reads the current Acceso from
 * SessionHelper.DatosEntrada and hands it to the BL along with the request data. The screen and
 * list actions redirect to Acceso/Index when there is no session. The data actions skip that check
 * and reply with JSON in the shared Response shape, or with the raw list.
 */
using zallaza.BussinesLogic;
using zallaza.Helpers;
using zallaza.Models;
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace zallaza.Controllers
{
    public class Puesto_DirectivoController : Controller
    {

        public ActionResult Pantalla_Puesto_Directivo()
        {
            Acceso oAcceso = SessionHelper.DatosEntrada();
            // Only the login check is made here. No ViewBag.Administrador flag is set for this
            // screen.
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");
            else
                return View();
        }

        /// <summary>
        /// Returns the records as a partial view that the screen page loads into itself. If the BL
        /// throws, it returns a Response JSON instead, so the caller must handle both forms.
        /// </summary>
        public ActionResult Lista_Puesto_Directivo()
        {


            Puesto_DirectivoBL oPuesto_DirectivoBL = new Puesto_DirectivoBL();
            List<Puesto_Directivo> lstPuesto_Directivo = new List<Puesto_Directivo>();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");
            else
            {

                try
                {
                    lstPuesto_Directivo = oPuesto_DirectivoBL.Listar(oAcceso);
                    return PartialView(lstPuesto_Directivo);
                }
                catch (Exception ex)
                {
                    return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
                }
            }
        }

        public JsonResult Datos_Puesto_Directivo(String ID)
        {
            Puesto_DirectivoBL oPuesto_DirectivoBL = new Puesto_DirectivoBL();
            List<Puesto_Directivo> lstPuesto_Directivo = new List<Puesto_Directivo>();

            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();
                // A null ID converts to 0 and is passed on to Dato_Puesto_Directivo. A non-numeric
                // ID throws a FormatException, which becomes an IsSuccess=false reply with Id -1.
                Int32 iID_Puesto_Directivo = Convert.ToInt32(ID);

                lstPuesto_Directivo = oPuesto_DirectivoBL.Dato_Puesto_Directivo(oAcceso, iID_Puesto_Directivo);

                return Json(lstPuesto_Directivo, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response()
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = -1
                }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult Add()
        {
            return View();
        }
        /// <summary>
        /// Model binding fills oPuesto_Directivo from the posted form fields before Registrar
        /// stores it.
        /// </summary>
        [HttpPost]
        public ActionResult Add(Puesto_Directivo oPuesto_Directivo)
        {
            Puesto_DirectivoBL oPuesto_DirectivoBL = new Puesto_DirectivoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            // id is never changed, so every reply from Add, Modify and Delete carries Id 0,
            // whether the call succeeded or failed.
            int id = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool status = false;
            try
            {
                // A false result from Registrar, without an exception, leaves the default "try
                // later" message in the reply.
                status = oPuesto_DirectivoBL.Registrar(oAcceso, oPuesto_Directivo);
            }
            catch (Exception ex)
            {
                return Json(new Response()
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = id
                }, JsonRequestBehavior.AllowGet);
            }

            if (status)
            {
                mensaje = "Se ingreso la información";
            }

            return Json(new Response()
            {
                IsSuccess = status,
                Message = mensaje,
                Id = id
            }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Modify()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Modify(Puesto_Directivo oPuesto_Directivo)
        {
            Puesto_DirectivoBL oPuesto_DirectivoBL = new Puesto_DirectivoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int id = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool status = false;
            try
            {
                // Same flow as Add, but Actualizar is called and "Se actualizó la información" is
                // sent on success.
                status = oPuesto_DirectivoBL.Actualizar(oAcceso, oPuesto_Directivo);
            }
            catch (Exception ex)
            {
                return Json(new Response()
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = id
                }, JsonRequestBehavior.AllowGet);
            }

            if (status)
            {
                mensaje = "Se actualizó la información";
            }

            return Json(new Response()
            {
                IsSuccess = status,
                Message = mensaje,
                Id = id
            }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Delete()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Delete(String ID)
        {
            Puesto_DirectivoBL oPuesto_DirectivoBL = new Puesto_DirectivoBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int id = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool status = false;
            try
            {
                int iID_Puesto_Directivo = Convert.ToInt32(ID);
                // Ids of 0 or less never reach Eliminar. For example, ID "-3" gives -3, which
                // skips the call and replies IsSuccess=false with "No existe la información a
                // eliminar".
                if (iID_Puesto_Directivo > 0)
                {
                    status = oPuesto_DirectivoBL.Eliminar(oAcceso, iID_Puesto_Directivo);
                    if (status)
                    {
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
                // Any exception, a bad ID format included, is reported with IsSuccess=false and
                // the exception's own message.
                return Json(new Response()
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = id
                }, JsonRequestBehavior.AllowGet);
            }

            return Json(new Response()
            {
                IsSuccess = status,
                Message = mensaje,
                Id = id
            }, JsonRequestBehavior.AllowGet);
        }
    }
}
