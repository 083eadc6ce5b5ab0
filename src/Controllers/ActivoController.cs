/*
 * Exposes create, read, update and delete for Activo records, as a partial view for the list and
 * as JSON for everything else. Each data action reads the current login with
 * SessionHelper.DatosEntrada and passes it with the request data to ActivoBL, which does the real
 * listing, lookup, insert, update and delete. Write actions reply with a Response whose IsSuccess
 * mirrors the business-layer result and whose Message is a fixed Spanish text or the caught
 * exception's message. Images go through FileUpload, which saves them to a configured folder and
 * returns the generated file name.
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
    public class ActivoController : Controller
    {
        public ActionResult Pantalla_Activo()
        {
            return View();
        }

        /// <summary>
        /// Without a session this redirects to Acceso/Index. If listing throws, it returns a JSON
        /// Response with Id -1 instead of HTML, so the caller has to handle both shapes.
        /// </summary>
        public ActionResult Lista_Activo()
        {
            ActivoBL oActivoBL = new ActivoBL();
            List<Activo> Lista = new List<Activo>();

            Acceso oSesion = SessionHelper.DatosEntrada();
            if (oSesion == null) return RedirectToAction("Index", "Acceso");

            try
            {
                Lista = oActivoBL.Listar(oSesion);
                return PartialView(Lista);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Returns the business layer's list for one id as JSON. A non-numeric ID makes
        /// Convert.ToInt32 throw and ends in the failure Response. A null ID converts to 0 and is
        /// passed on as is. There is no redirect here when the session is missing.
        /// </summary>
        public JsonResult Datos_Activo(string ID)
        {
            ActivoBL oActivoBL = new ActivoBL();
            List<Activo> Lista = new List<Activo>();

            try
            {
                Acceso oSesion = SessionHelper.DatosEntrada();
                int nID_Activo = Convert.ToInt32(ID);
                Lista = oActivoBL.Dato_Activo(oSesion, nID_Activo);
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
        /// The reply's Id is always 0, because no new key is read back from Registrar. If Registrar
        /// returns false without throwing, the reply carries IsSuccess false and the default "try
        /// later" message.
        /// </summary>
        [HttpPost]
        public ActionResult Add(Activo oActivo)
        {
            ActivoBL oActivoBL = new ActivoBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                estatus = oActivoBL.Registrar(oSesion, oActivo);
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
        /// Same flow as Add, calling Actualizar instead; only the success text differs.
        /// </summary>
        [HttpPost]
        public ActionResult Modify(Activo oActivo)
        {
            ActivoBL oActivoBL = new ActivoBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                estatus = oActivoBL.Actualizar(oSesion, oActivo);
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
        /// An id of 0 or below, including a null ID that converts to 0, skips Eliminar and reports
        /// that there is nothing to delete, with IsSuccess false. For example, ID "15" calls
        /// Eliminar(oSesion, 15).
        /// </summary>
        [HttpPost]
        public ActionResult Delete(string ID)
        {
            ActivoBL oActivoBL = new ActivoBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID_Respuesta = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                int nID_Activo = Convert.ToInt32(ID);

                if (nID_Activo > 0)
                {
                    estatus = oActivoBL.Eliminar(oSesion, nID_Activo);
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
            // The "~" prefix makes Server.MapPath resolve the configured folder from the
            // application root. The setting has to exist, because this line runs outside the try
            // block.
            string sRutaImagenes = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string NombreArchivo = "";

            try
            {
                // Every pass maps the same folder and creates it only when it is absent.
                foreach (var archivo in file)
                {
                    var fullPath = Server.MapPath(sRutaImagenes);
                    if (!Directory.Exists(fullPath))
                    {
                        Directory.CreateDirectory(fullPath);
                    }

                    // The saved name comes from ToolsHelper.NombreArchivo using the "Activo_"
                    // prefix and the client's file name. It is appended directly to the mapped
                    // path.
                    NombreArchivo = ToolsHelper.NombreArchivo("Activo_", archivo.FileName);
                    archivo.SaveAs(fullPath + NombreArchivo);
                }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }

            // Only the name from the last pass is returned. With several files the earlier names
            // are not reported, and with an empty array the name stays empty.
            return Json(new { success = true, anNombreArchivo = NombreArchivo });
        }
    }
}
