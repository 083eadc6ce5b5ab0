/*
 * Manages Anuncio records. It renders a page and a partial list, serves a category combo and a
 * single-record lookup as JSON, and handles posted inserts, updates and deletes. Each data action
 * takes the current login from SessionHelper.DatosEntrada and hands it to AnuncioBL or ComboBL,
 * which do the work. Write replies share one Response shape: IsSuccess comes from the business
 * call, and Message is either a fixed Spanish text or the exception text. FileUpload stores images
 * under the configured folder with an "Anuncio_" prefixed name and returns that name.
 */
using zallaza.BussinesLogic;
using zallaza.Helpers;
using zallaza.Models;
using System.Collections.Generic;
using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace zallaza.Controllers
{
    public class AnuncioController : Controller
    {
        /// <summary>
        /// Only the session is checked before the empty view is rendered. Without a login the user
        /// is sent to Acceso/Index.
        /// </summary>
        public ActionResult Pantalla_Anuncio()
        {
            Acceso oSesion = SessionHelper.DatosEntrada();
            if (oSesion == null) return RedirectToAction("Index", "Acceso");

            return View();
        }

        /// <summary>
        /// ViewBag.EnProceso is set to 0 before rendering, so the partial view can read it. A
        /// missing session redirects to login, and a listing error returns a JSON Response with Id
        /// -1 instead of the partial.
        /// </summary>
        public ActionResult Lista_Anuncio()
        {
            AnuncioBL oAnuncioBL = new AnuncioBL();
            List<Anuncio> Lista = new List<Anuncio>();

            Acceso oSesion = SessionHelper.DatosEntrada();
            if (oSesion == null) return RedirectToAction("Index", "Acceso");

            try
            {
                Lista = oAnuncioBL.Listar(oSesion);
                ViewBag.EnProceso = 0;
                return PartialView(Lista);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the ComboBL category list for a dropdown as JSON. Any exception is returned as a
        /// Response with Id -1 in place of the list.
        /// </summary>
        public JsonResult Combo_Categoria()
        {
            ComboBL oComboBL = new ComboBL();

            try
            {
                Acceso oSesion = SessionHelper.DatosEntrada();

                List<Combo> lstRetorno = oComboBL.Listar_Categoria(oSesion);
                return Json(lstRetorno, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Converts ID to an int and returns AnuncioBL.Dato_Anuncio's list as JSON. Non-numeric
        /// text throws inside the try and yields the failure Response, while null becomes 0 and
        /// still reaches the business layer.
        /// </summary>
        public JsonResult Datos_Anuncio(string ID)
        {
            AnuncioBL oAnuncioBL = new AnuncioBL();
            List<Anuncio> Lista = new List<Anuncio>();

            try
            {
                Acceso oSesion = SessionHelper.DatosEntrada();
                int nID_Anuncio = Convert.ToInt32(ID);
                Lista = oAnuncioBL.Dato_Anuncio(oSesion, nID_Anuncio);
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
        /// Id in the reply stays 0 in every case. A false result from Registrar without an
        /// exception keeps the default failure message.
        /// </summary>
        [HttpPost]
        public ActionResult Add(Anuncio oAnuncio)
        {
            AnuncioBL oAnuncioBL = new AnuncioBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                estatus = oAnuncioBL.Registrar(oSesion, oAnuncio);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = ID }, JsonRequestBehavior.AllowGet);
            }

            if (estatus)
            {
                mensaje = "Se ingreso la información";
            }

            return Json(new Response { IsSuccess = estatus, Message = mensaje, Id = ID }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Modify()
        {
            return View();
        }

        /// <summary>
        /// Mirrors Add but calls Actualizar, reporting "Se actualizó la información" on success.
        /// </summary>
        [HttpPost]
        public ActionResult Modify(Anuncio oAnuncio)
        {
            AnuncioBL oAnuncioBL = new AnuncioBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                estatus = oAnuncioBL.Actualizar(oSesion, oAnuncio);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = ID }, JsonRequestBehavior.AllowGet);
            }

            if (estatus)
            {
                mensaje = "Se actualizó la información";
            }

            return Json(new Response { IsSuccess = estatus, Message = mensaje, Id = ID }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Delete()
        {
            return View();
        }

        /// <summary>
        /// Positive ids go to Eliminar. For 0 or below, for example an empty form field posted as
        /// null, the reply says nothing exists to delete and IsSuccess stays false.
        /// </summary>
        [HttpPost]
        public ActionResult Delete(string ID)
        {
            AnuncioBL oAnuncioBL = new AnuncioBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID_Respuesta = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                int nID_Anuncio = Convert.ToInt32(ID);

                if (nID_Anuncio > 0)
                {
                    estatus = oAnuncioBL.Eliminar(oSesion, nID_Anuncio);
                    if (estatus)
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
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = ID_Respuesta }, JsonRequestBehavior.AllowGet);
            }

            return Json(new Response { IsSuccess = estatus, Message = mensaje, Id = ID_Respuesta }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {

            // The configured setting is read outside the try, so a missing key is not turned into
            // a JSON reply.
            string sRutaImagenes = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string NombreArchivo = "";

            try
            {
                // Each file is saved under its own generated name, and the folder is created on
                // the first pass if needed.
                foreach (var archivo in file)
                {
                    var fullPath = Server.MapPath(sRutaImagenes);
                    if (!Directory.Exists(fullPath))
                    {
                        Directory.CreateDirectory(fullPath);
                    }

                    NombreArchivo = ToolsHelper.NombreArchivo("Anuncio_", archivo.FileName);
                    archivo.SaveAs(fullPath + NombreArchivo);
                }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }

            // The reply carries only the last file's generated name, or an empty string when no
            // file was posted.
            return Json(new { success = true, anNombreArchivo = NombreArchivo });
        }
    }
}
