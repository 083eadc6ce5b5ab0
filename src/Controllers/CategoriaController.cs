/*
 * Handles the category screens: a list partial, JSON detail, and add, modify and delete POSTs
 * backed by CategoriaBL, each using the access data from SessionHelper.DatosEntrada. The write
 * actions return a Response, and an exception's message is returned as a failed Response. A
 * separate upload action saves posted image files into a folder set in configuration and returns
 * the generated file name.
 */
using zallaza.BussinesLogic;
using zallaza.Helpers;
using zallaza.Models;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Mvc;

using System;

namespace zallaza.Controllers
{
    public class CategoriaController : Controller
    {
        public ActionResult Pantalla_Categoria()
        {
            return View();
        }
        /// <summary>
        /// Returns the category list as a partial view, or redirects to login without a session. On
        /// error it returns JSON instead of HTML.
        /// </summary>
        public ActionResult Lista_Categoria()
        {
            CategoriaBL oCategoriaBL = new CategoriaBL();
            List<Categoria> lstCategoriaBL = new List<Categoria>();

            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");

            try
            {
                lstCategoriaBL = oCategoriaBL.Listar(oAcceso);
                return PartialView(lstCategoriaBL);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Returns one category as a JSON list, with GET allowed. A null ID converts to 0, and
        /// non-numeric text fails through the catch.
        /// </summary>
        public JsonResult Datos_Categoria(string ID)
        {
            CategoriaBL oCategoriaBL = new CategoriaBL();
            List<Categoria> lstCategoriaBL = new List<Categoria>();
            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();
                int id = Convert.ToInt32(ID);
                lstCategoriaBL = oCategoriaBL.Dato_Categoria(oAcceso, id);

                return Json(lstCategoriaBL, JsonRequestBehavior.AllowGet);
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
        public ActionResult Add(Categoria oCategoria)
        {
            CategoriaBL oCategoriaBL = new CategoriaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int iResultCode = 0;
            String strResultMessage = "No se pudo actualizar la información, intentelo más tarde";

            bool isSuccess = false;
            try
            {
                isSuccess = oCategoriaBL.Registrar(oAcceso,oCategoria);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = iResultCode }, JsonRequestBehavior.AllowGet);
            }

            if (isSuccess)
            {
                strResultMessage = "Se ingreso la información";
            }
            return Json(new Response { IsSuccess = isSuccess, Message = strResultMessage, Id = iResultCode }, JsonRequestBehavior.AllowGet);
        }
        public ActionResult Modify()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Modify(Categoria oCategoria)
        {
            CategoriaBL oCategoriaBL = new CategoriaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int iResultCode = 0;
            String strResultMessage = "No se pudo actualizar la información, intentelo más tarde";

            bool isSuccess = false;
            try
            {
                isSuccess = oCategoriaBL.Actualizar(oAcceso, oCategoria);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = iResultCode }, JsonRequestBehavior.AllowGet);
            }

            if (isSuccess)
            {
                strResultMessage = "Se actualizó la información";
            }
            return Json(new Response { IsSuccess = isSuccess, Message = strResultMessage, Id = iResultCode }, JsonRequestBehavior.AllowGet);
        }
        public ActionResult Delete()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Delete(string ID)
        {
            CategoriaBL oCategoriaBL = new CategoriaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int iResultCode = 0;

            String strResultMessage = "No se pudo actualizar la información, intentelo más tarde";

            bool isSuccess = false;
            try
            {
                int id = Convert.ToInt32(ID);
                if (id > 0)
                {
                    isSuccess = oCategoriaBL.Eliminar(oAcceso,id);

                    if(isSuccess)
                    {
                        strResultMessage = "Se actualizó la información";
                    }
                }
                else
                {
                    strResultMessage = "No existe la información a eliminar";
                }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = iResultCode }, JsonRequestBehavior.AllowGet);
            }

            return Json(new Response { IsSuccess = isSuccess, Message = strResultMessage, Id = iResultCode }, JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            // The app setting is prefixed with "~" so that Server.MapPath resolves it relative to
            // the application root.
            string RutaRelativa = "~" + System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string Nombre_Archivo = "";

            try
            {
                // A null array throws when enumerated here, and the catch turns that into a failed
                // Response.
                foreach (var f in file)
                {
                    string Ruta_Completa = Server.MapPath(RutaRelativa);

                    // The folder is created on first use, so the setting can point to a directory
                    // that does not exist yet.
                    if (!Directory.Exists(Ruta_Completa))
                    {
                        Directory.CreateDirectory(Ruta_Completa);
                    }

                    // ToolsHelper.NombreArchivo builds the stored name from the "Categoria_"
                    // prefix and the client's file name.
                    Nombre_Archivo = ToolsHelper.NombreArchivo("Categoria_", f.FileName);

                    // The full path is built by plain string concatenation, so any separator
                    // between folder and name must come from the configured setting.
                    f.SaveAs(Ruta_Completa + Nombre_Archivo);
                }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
            // Nombre_Archivo is overwritten on every pass, so with several files only the last
            // saved name is returned.
            return Json(new { Resultado = true, RutaArchivo = @Nombre_Archivo });
        }
    }
}
