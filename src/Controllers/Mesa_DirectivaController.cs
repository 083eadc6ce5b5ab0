/*
 * Serves the web screens and AJAX endpoints for listing, reading, adding, changing and deleting
 * Mesa_Directiva records, and for uploading images for them. Every action gets the current Acceso
 * from SessionHelper.DatosEntrada and passes it into Mesa_DirectivaBL or ComboBL, which do the
 * data work. Only the two screen actions check for a missing session and redirect. The data
 * endpoints reply with JSON in the shared Response shape, or with a bare list, so client script
 * can read IsSuccess and Message.
 */
using zallaza.BussinesLogic;
using zallaza.Helpers;
using zallaza.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace zallaza.Controllers
{
    public class Mesa_DirectivaController : Controller
    {

        public ActionResult Pantalla_Mesa_Directiva()
        {
            Acceso oAcceso = SessionHelper.DatosEntrada();
            // A null Acceso means there is no logged-in session, so the user is sent to
            // Acceso/Index before any view is built. Otherwise ViewBag.Administrador is set to 1
            // or 0 from Bit_Admin_Col for the view to read.
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");
            else
            {
                //****** Usuario Administrador
                if (oAcceso.Bit_Admin_Col)
                    ViewBag.Administrador = 1;
                else
                    ViewBag.Administrador = 0;

                return View();
            }
        }

        /// <summary>
        /// Returns the list as a partial view, so the caller gets an HTML fragment to place into
        /// the screen page. It repeats the session redirect and the Administrador flag because the
        /// partial is rendered on its own request.
        /// </summary>
        public ActionResult Lista_Mesa_Directiva()
        {

            Mesa_DirectivaBL oMesa_DirectivaBL = new Mesa_DirectivaBL();
            List<Mesa_Directiva> lstMesa_Directiva = new List<Mesa_Directiva>();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");
            else
            {
                //****** Usuario Administrador
                if (oAcceso.Bit_Admin_Col)
                    ViewBag.Administrador = 1;
                else
                    ViewBag.Administrador = 0;

                try
                {
                    lstMesa_Directiva = oMesa_DirectivaBL.Listar(oAcceso);
                    return PartialView(lstMesa_Directiva);
                }
                catch (Exception ex)
                {
                    // On failure this returns JSON instead of the partial view, so the calling
                    // script must handle either HTML or a Response object. AllowGet is needed
                    // because MVC refuses to send JSON on a GET request without it.
                    return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
                }
            }
        }

        public JsonResult Combo_Puesto_Directivo()
        {
            ComboBL comboBL = new ComboBL();
            try
            {
                // Unlike the screen actions, there is no redirect here, so ComboBL gets whatever
                // the session helper returns, null included.
                Acceso oAcceso = SessionHelper.DatosEntrada();
                List<Combo> lstComboPuesto_Directivo = comboBL.Listar_Puesto_Directivo(oAcceso);

                return Json(lstComboPuesto_Directivo, JsonRequestBehavior.AllowGet);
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

        public JsonResult Datos_Mesa_Directiva(String ID)
        {
            Mesa_DirectivaBL oMesa_DirectivaBL = new Mesa_DirectivaBL();
            List<Mesa_Directiva> lstMesa_Directiva = new List<Mesa_Directiva>();

            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();
                // Convert.ToInt32 turns a null ID into 0, which is then passed on to the BL. Text
                // such as "abc" throws a FormatException, which the catch below turns into an
                // IsSuccess=false reply.
                Int32 iID_Mesa_Directiva = Convert.ToInt32(ID);

                lstMesa_Directiva = oMesa_DirectivaBL.Dato_Mesa_Directiva(oAcceso, iID_Mesa_Directiva);

                return Json(lstMesa_Directiva, JsonRequestBehavior.AllowGet);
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

        /// <summary>
        /// The GET overloads of Add, Modify and Delete only render their views; the work is done by
        /// the [HttpPost] overloads with the same name.
        /// </summary>
        public ActionResult Add()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Add(Mesa_Directiva oMesa_Directiva)
        {
            Mesa_DirectivaBL oMesa_DirectivaBL = new Mesa_DirectivaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            // id is never assigned after this line, so every reply from this action carries Id 0,
            // including failures. Read actions use -1 instead.
            int id = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool status = false;
            try
            {
                // When Registrar returns false without throwing, the reply keeps IsSuccess=false
                // and the default "try later" message.
                status = oMesa_DirectivaBL.Registrar(oAcceso, oMesa_Directiva);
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
        public ActionResult Modify(Mesa_Directiva oMesa_Directiva)
        {
            Mesa_DirectivaBL oMesa_DirectivaBL = new Mesa_DirectivaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int id = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool status = false;
            try
            {
                // Same pattern as Add, except that Actualizar is called and a different success
                // message is used.
                status = oMesa_DirectivaBL.Actualizar(oAcceso, oMesa_Directiva);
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
            Mesa_DirectivaBL oMesa_DirectivaBL = new Mesa_DirectivaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int id = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool status = false;
            try
            {
                int iID_Mesa_Directiva = Convert.ToInt32(ID);
                // Only positive ids reach Eliminar. For example, a null ID gives 0, which skips
                // the BL call and replies IsSuccess=false with "No existe la información a
                // eliminar".
                if (iID_Mesa_Directiva > 0)
                {
                    status = oMesa_DirectivaBL.Eliminar(oAcceso, iID_Mesa_Directiva);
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
        /// <summary>
        /// Saves each posted file under the folder named by the Archivo_Imagen app setting,
        /// creating that folder if needed. Each file gets a name built by ToolsHelper.NombreArchivo
        /// with the "Mesa_Directiva_" prefix.
        /// </summary>
        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            // This read sits outside the try, so a missing Archivo_Imagen setting raises an
            // exception here instead of producing the JSON error reply.
            String Ruta_Archivo = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            String Nom_Archivo = "";
            try
            {
                for (int i = 0; i < file.Length; i++)
                {
                    // The path is mapped and checked inside the loop, so the folder exists before
                    // each SaveAs.
                    String ruta = Server.MapPath(Ruta_Archivo);
                    if (!Directory.Exists(ruta))
                    {
                        Directory.CreateDirectory(ruta);
                    }

                    Nom_Archivo = ToolsHelper.NombreArchivo("Mesa_Directiva_", file[i].FileName);

                    // The generated name is appended straight to the mapped path, with no
                    // separator added between them.
                    file[i].SaveAs(ruta + Nom_Archivo);
                }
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

            // A successful upload replies with an anonymous { Estado, Mensaje } object rather than
            // Response. Mensaje holds only the name given to the last file in the loop, or stays
            // empty when no file was posted.
            return Json(new { Estado = true, Mensaje = Nom_Archivo });
        }
    }
}
