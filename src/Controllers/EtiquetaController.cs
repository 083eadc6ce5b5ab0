/*
 * Serves the label screens: a page, a partial list, a JSON lookup by id, add, change and delete
 * posts, and an image upload. Each action builds its own EtiquetaBL and hands it the session data
 * from SessionHelper.DatosEntrada. Only the list action redirects when there is no session. Add
 * and error replies carry Id 0 here, not a new key or -1, so IsSuccess and Message are what signal
 * the outcome.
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
    public class EtiquetaController : Controller
    {
        public ActionResult Pantalla_Etiqueta()
        {
            // The page is returned without checking the session; the list action does the
            // redirect.
            return View();
        }

        public ActionResult Lista_Etiqueta()
        {
            EtiquetaBL oEtiquetaBL = new EtiquetaBL();
            List<Etiqueta> Lista = new List<Etiqueta>();

            Acceso oSesion = SessionHelper.DatosEntrada();
            // Missing session data sends the user to Acceso/Index.
            if (oSesion == null) return RedirectToAction("Index", "Acceso");

            try
            {
                Lista = oEtiquetaBL.Listar(oSesion);
                // Success returns HTML and failure returns JSON, so the caller must accept both.
                return PartialView(Lista);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult Datos_Etiqueta(string ID)
        {
            EtiquetaBL oEtiquetaBL = new EtiquetaBL();
            List<Etiqueta> Lista = new List<Etiqueta>();

            try
            {
                Acceso oSesion = SessionHelper.DatosEntrada();
                // A null ID converts to 0 and non-numeric text throws, which becomes an error
                // Response.
                int nID_Etiqueta = Convert.ToInt32(ID);
                Lista = oEtiquetaBL.Dato_Etiqueta(oSesion, nID_Etiqueta);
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

        [HttpPost]
        public ActionResult Add(Etiqueta oEtiqueta)
        {
            EtiquetaBL oEtiquetaBL = new EtiquetaBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                // Registrar takes no ref key here, so ID stays 0 in every reply, the error one
                // included.
                estatus = oEtiquetaBL.Registrar(oSesion, oEtiqueta);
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

        [HttpPost]
        public ActionResult Modify(Etiqueta oEtiqueta)
        {
            EtiquetaBL oEtiquetaBL = new EtiquetaBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                estatus = oEtiquetaBL.Actualizar(oSesion, oEtiqueta);
            }
            catch (Exception ex)
            {
                // Errors keep Id 0, so IsSuccess and Message are the only sign of failure.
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

        [HttpPost]
        public ActionResult Delete(string ID)
        {
            EtiquetaBL oEtiquetaBL = new EtiquetaBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID_Respuesta = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                int nID_Etiqueta = Convert.ToInt32(ID);

                // Ids of 0 or less skip the delete and report that nothing exists, with IsSuccess
                // false.
                if (nID_Etiqueta > 0)
                {
                    estatus = oEtiquetaBL.Eliminar(oSesion, nID_Etiqueta);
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
                // ID_Respuesta is never set, so every delete reply, error or not, has Id 0.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = ID_Respuesta }, JsonRequestBehavior.AllowGet);
            }

            return Json(new Response { IsSuccess = estatus, Message = mensaje, Id = ID_Respuesta }, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            string sRutaImagenes = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string NombreArchivo = "";

            try
            {
                foreach (var archivo in file)
                {
                    var fullPath = Server.MapPath(sRutaImagenes);
                    if (!Directory.Exists(fullPath))
                    {
                        Directory.CreateDirectory(fullPath);
                    }

                    // Each upload is named by ToolsHelper.NombreArchivo with the Etiqueta_ prefix;
                    // NombreArchivo is overwritten per file, so only the last name is returned.
                    NombreArchivo = ToolsHelper.NombreArchivo("Etiqueta_", archivo.FileName);
                    archivo.SaveAs(fullPath + NombreArchivo);
                }
            }
            catch (Exception ex)
            {
                // A null file array fails in the loop and lands here; an empty array reports
                // success with an empty name.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }

            // Success is an anonymous object with Success and ArchivoGrabado, not a Response.
            return Json(new { Success = true, ArchivoGrabado = NombreArchivo });
        }
    }
}
