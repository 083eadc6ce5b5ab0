/*
 * Serves the pages and JSON endpoints for Caja_Chica records. Each action reads the current Acceso
 * from SessionHelper.DatosEntrada and passes it to Caja_ChicaBL or ComboBL. Only
 * Pantalla_Caja_Chica and Lista_Caja_Chica redirect to Acceso/Index when that value is null; the
 * other actions pass it on as it is. The write actions return a Response whose Id is always 0. Any
 * exception becomes a Response with IsSuccess false and the exception's message.
 */
using zallaza.BussinesLogic;
using zallaza.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using zallaza.Helpers;
using zallaza;
namespace zallaza.Controllers
{
    public class Caja_ChicaController : Controller
    {
        public ActionResult Pantalla_Caja_Chica()
        {
            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");
            // Both flags stay 0 on this page shell; their real values come from Lista_Caja_Chica,
            // which fills them from Caja_ChicaBL.Listar.
            int Bit_Actual = 0;
            int Bit_Futura = 0;
            DateTime fecha_manana = DateTime.Now.AddDays(1);
            ViewBag.Bit_Actual = Bit_Actual;
            ViewBag.Bit_Futura = Bit_Futura;
            // "dd-MMMM-yyyy" writes the full month name in the current culture, so the fifth day
            // gives "05-" followed by that name and a four-digit year.
            ViewBag.Manana = fecha_manana.ToString("dd-MMMM-yyyy");
            return View();
        }

        public ActionResult Lista_Caja_Chica()
        {
            int Bit_Actual = 0;
            int Bit_Futura = 0;
            DateTime fecha_manana = DateTime.Now.AddDays(1);
            
            Caja_ChicaBL oCBL = new Caja_ChicaBL();
            List<Caja_Chica> Lista = new List<Caja_Chica>();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");
            try
            {
                // Listar sets Bit_Actual and Bit_Futura through ref. ViewBag receives them only
                // after it returns, so an exception leaves them unset.
                Lista = oCBL.Listar(oAcceso, ref Bit_Actual, ref Bit_Futura);
                ViewBag.Bit_Actual = Bit_Actual;
                ViewBag.Bit_Futura = Bit_Futura;
                ViewBag.Manana = fecha_manana.ToString("dd-MMMM-yyyy");
                return PartialView(Lista);
            }
            catch (Exception ex)
            {
                // On failure the client gets JSON with Id -1 instead of the partial view, so the
                // calling script has to handle both response shapes.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult Combo_Periodo()
        {
            ComboBL oCBL = new ComboBL();
            List<Combo> ocombo = new List<Combo>();
            try
            {
                // There is no null check here, so a missing session reaches Listar_Periodo as a
                // null Acceso.
                Acceso oAcceso = SessionHelper.DatosEntrada();
                ocombo = oCBL.Listar_Periodo(oAcceso);
                return Json(ocombo, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult Datos_Caja_Chica(string ID)
        {
            int Bit_Actual = 0;
            int Bit_Futura = 0;
            Caja_ChicaBL oCBL = new Caja_ChicaBL();
            List<Caja_Chica> Lista = new List<Caja_Chica>();
            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();
                // Convert.ToInt32 returns 0 for a null ID and throws FormatException for
                // non-numeric text. The catch below turns that exception into an Id -1 response.
                int IDCC = Convert.ToInt32(ID);
                Lista = oCBL.Dato_Caja_Chica(oAcceso, IDCC, ref Bit_Actual, ref Bit_Futura);
                ViewBag.Bit_Actual = Bit_Actual;
                ViewBag.Bit_Futura = Bit_Futura;
                return Json(Lista, JsonRequestBehavior.AllowGet);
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
        /// Model binding fills oCaja_Chica from the posted fields before Registrar receives it.
        /// </summary>
        [HttpPost]
        public ActionResult Add(Caja_Chica oCaja_Chica)
        {
            Caja_ChicaBL oCBL = new Caja_ChicaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int estado = 0;
            // This message stays in place whenever Registrar returns false without throwing, and
            // IsSuccess is false in that case.
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool Realizado = false;
            try
            {
                Realizado = oCBL.Registrar(oAcceso, oCaja_Chica);
            }
            catch (Exception ex)
            {
                // Failures from the write actions report Id 0 (estado), not the -1 used by the
                // read endpoints.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = estado }, JsonRequestBehavior.AllowGet);
            }
            if (Realizado)
            {
                mensaje = "Se ingreso la información";
            }
            return Json(new Response { IsSuccess = Realizado, Message = mensaje, Id = estado }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Modify()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Modify(Caja_Chica oCaja_Chica)
        {
            Caja_ChicaBL oCBL = new Caja_ChicaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int estado = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool Realizado = false;
            try
            {
                // Actualizar's boolean result decides both IsSuccess and which message is
                // returned.
                Realizado = oCBL.Actualizar(oAcceso, oCaja_Chica);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = estado }, JsonRequestBehavior.AllowGet);
            }
            if (Realizado)
            {
                mensaje = "Se actualizó la información";
            }
            return Json(new Response { IsSuccess = Realizado, Message = mensaje, Id = estado }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Delete()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Delete(string ID)
        {
            Caja_ChicaBL oCBL = new Caja_ChicaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int estado = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool Realizado = false;
            try
            {
                int IDCC = Convert.ToInt32(ID);
                // An ID of 0 or less, including a null ID that converts to 0, skips Eliminar. It
                // returns IsSuccess false with the "no existe" message.
                if(IDCC > 0)
                {
                    Realizado = oCBL.Eliminar(oAcceso,IDCC);
                    if (Realizado)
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
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = estado }, JsonRequestBehavior.AllowGet);
            }
            // This response carries IsSuccess, Message and Id back to the caller whether Eliminar
            // ran or was skipped.
            return Json(new Response { IsSuccess = Realizado, Message = mensaje, Id = estado }, JsonRequestBehavior.AllowGet);
        }

    }
}
