/*
 * Manages Aviso records for a page, a partial list, a colonia combo, single-record lookup and
 * posted inserts, updates and deletes. Each data action reads the login from
 * SessionHelper.DatosEntrada and passes it to AvisoBL or ComboBL. The page and the list also turn
 * the login's Bit_Admin_Col flag into ViewBag.Administrador, 1 for true and 0 for false, so the
 * views can tell administrators apart. Write actions answer with a Response whose IsSuccess
 * reflects the business result or false on an exception. FileUpload saves images with an "Aviso_"
 * prefixed name and returns that name.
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
    public class AvisoController : Controller
    {
        /// <summary>
        /// The session check has to come before reading Bit_Admin_Col, since a null login would
        /// otherwise fail there. Without one the user goes to Acceso/Index.
        /// </summary>
        public ActionResult Pantalla_Aviso()
        {

            Acceso oSesion = SessionHelper.DatosEntrada();
            if (oSesion == null) return RedirectToAction("Index", "Acceso");

            // An integer flag is stored rather than the bool itself, so the view compares against
            // 1.
            if (oSesion.Bit_Admin_Col)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }

            return View();
        }

        /// <summary>
        /// Repeats the page's admin flag because the partial is rendered in its own request and
        /// needs ViewBag.Administrador too. EnProceso is set to 0 only when listing succeeds, and a
        /// listing error returns a JSON Response with Id -1.
        /// </summary>
        public ActionResult Lista_Aviso()
        {
            AvisoBL oAvisoBL = new AvisoBL();
            List<Aviso> Lista = new List<Aviso>();

            Acceso oSesion = SessionHelper.DatosEntrada();
            if (oSesion == null) return RedirectToAction("Index", "Acceso");

            if (oSesion.Bit_Admin_Col)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }

            try
            {
                Lista = oAvisoBL.Listar(oSesion);
                ViewBag.EnProceso = 0;
                return PartialView(Lista);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }      
       
        /// <summary>
        /// Returns ComboBL.Listar_Colonia for the current login as JSON. A failure is sent as a
        /// Response with Id -1, so the client should check for IsSuccess before treating the reply
        /// as a list.
        /// </summary>
        public JsonResult Combo_Colonia()
        {
            ComboBL oComboBL = new ComboBL();

            try
            {
                Acceso oSesion = SessionHelper.DatosEntrada();

                List<Combo> lstRetorno = oComboBL.Listar_Colonia(oSesion);
                return Json(lstRetorno, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// ID is parsed with Convert.ToInt32: "7" becomes 7, null becomes 0, and "abc" throws and
        /// produces the failure Response. The session is read without a null check here.
        /// </summary>
        public JsonResult Datos_Aviso(string ID)
        {
            AvisoBL oAvisoBL = new AvisoBL();
            List<Aviso> Lista = new List<Aviso>();

            try
            {
                Acceso oSesion = SessionHelper.DatosEntrada();
                int nID_Aviso = Convert.ToInt32(ID);
                Lista = oAvisoBL.Dato_Aviso(oSesion, nID_Aviso);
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
        /// Registrar decides success. The reply's Id is fixed at 0, and the message switches from
        /// the default failure text only when estatus is true.
        /// </summary>
        [HttpPost]
        public ActionResult Add(Aviso oAviso)
        {
            AvisoBL oAvisoBL = new AvisoBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                estatus = oAvisoBL.Registrar(oSesion, oAviso);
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
        /// Same as Add but through Actualizar, with the update success text.
        /// </summary>
        [HttpPost]
        public ActionResult Modify(Aviso oAviso)
        {
            AvisoBL oAvisoBL = new AvisoBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                estatus = oAvisoBL.Actualizar(oSesion, oAviso);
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
        /// Only a positive parsed id reaches Eliminar. Zero or negative values return "No existe la
        /// información a eliminar" with IsSuccess false.
        /// </summary>
        [HttpPost]
        public ActionResult Delete(string ID)
        {
            AvisoBL oAvisoBL = new AvisoBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID_Respuesta = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                // A non-numeric ID throws here and is answered with the exception message.
                int nID_Aviso = Convert.ToInt32(ID);

                if (nID_Aviso > 0)
                {
                    estatus = oAvisoBL.Eliminar(oSesion, nID_Aviso);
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
            // "~" plus the configured folder is mapped to a physical path. The setting is read
            // before the try, so it must be present.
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

                    // The stored name is built by ToolsHelper.NombreArchivo from the "Aviso_"
                    // prefix and the uploaded file's name. It is joined to the folder path by
                    // plain string concatenation.
                    NombreArchivo = ToolsHelper.NombreArchivo("Aviso_", archivo.FileName);
                    archivo.SaveAs(fullPath + NombreArchivo);
                }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }

            // NombreArchivo holds the name from the last loop pass only. With no files it is
            // returned empty while success is still true.
            return Json(new { success = true, anNombreArchivo = NombreArchivo });
        }
    }
}
