/*
 * Serves the system-user screens: a page, two partial lists (all users and caseta users), JSON
 * lookups for each, add, change and delete posts, a badge image for caseta users, and photo
 * uploads. Each action builds its own Usuario_SistemaBL and passes it the session data from
 * SessionHelper.DatosEntrada. Replies are Response objects whose Id is -1 after any caught
 * exception. Only the page and the two list actions redirect to Acceso/Index when there is no
 * session. Badges and uploads both write into the folder named by the Archivo_Imagen app setting.
 */
using zallaza.BussinesLogic;
using zallaza.Clases;
using zallaza.Helpers;
using zallaza.Models;
using System.Collections.Generic;
using System;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace zallaza.Controllers
{
    public class Usuario_SistemaController : Controller
    {
        public ActionResult Pantalla_Usuario_Sistema()
        {
            Acceso oSesion = SessionHelper.DatosEntrada();
            // Missing session data sends the user to Acceso/Index instead of the page.
            if (oSesion == null) return RedirectToAction("Index", "Acceso");

            return View();
        }

        public ActionResult Lista_Usuario_Sistema()
        {
            Usuario_SistemaBL oUsuario_SistemaBL = new Usuario_SistemaBL();
            List<Usuario_Sistema> Lista = new List<Usuario_Sistema>();

            Acceso oSesion = SessionHelper.DatosEntrada();
            if (oSesion == null) return RedirectToAction("Index", "Acceso");

            try
            {
                Lista = oUsuario_SistemaBL.Listar(oSesion);
                // HTML partial on success, JSON on failure; the caller has to handle both.
                return PartialView(Lista);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult Lista_Usuario_Caseta()
        {
            Usuario_SistemaBL oUsuario_SistemaBL = new Usuario_SistemaBL();
            List<Usuario_Sistema> Lista = new List<Usuario_Sistema>();

            Acceso oSesion = SessionHelper.DatosEntrada();
            if (oSesion == null) return RedirectToAction("Index", "Acceso");

            try
            {
                // Same flow as the full list but drawn from Listar_Caseta, the list the badge
                // action also searches.
                Lista = oUsuario_SistemaBL.Listar_Caseta(oSesion);
                return PartialView(Lista);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult Datos_Usuario_Sistema(string ID)
        {
            Usuario_SistemaBL oUsuario_SistemaBL = new Usuario_SistemaBL();
            List<Usuario_Sistema> Lista = new List<Usuario_Sistema>();

            try
            {
                Acceso oSesion = SessionHelper.DatosEntrada();
                // The session is not checked for null here; a null ID becomes 0, and a non-numeric
                // one throws into the error reply.
                int nID_Usuario = Convert.ToInt32(ID);
                Lista = oUsuario_SistemaBL.Dato_Usuario_Sistema(oSesion, nID_Usuario);
                return Json(Lista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult Datos_Usuario_Caseta(string ID)
        {
            Usuario_SistemaBL oUsuario_SistemaBL = new Usuario_SistemaBL();
            List<Usuario_Sistema> Lista = new List<Usuario_Sistema>();

            try
            {
                Acceso oSesion = SessionHelper.DatosEntrada();
                int nID_Usuario = Convert.ToInt32(ID);
                // Reads through Dato_Usuario_Sistema_Caseta instead of Dato_Usuario_Sistema;
                // otherwise this matches the lookup above.
                Lista = oUsuario_SistemaBL.Dato_Usuario_Sistema_Caseta(oSesion, nID_Usuario);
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
        public ActionResult Add(Usuario_Sistema oUsuario_Sistema)
        {
            Usuario_SistemaBL oUsuario_SistemaBL = new Usuario_SistemaBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            // Registrar fills ID through ref, so a successful add returns the new key in
            // Response.Id.
            int ID = 0;
            // A false return keeps this message with IsSuccess false and Id 0; only an exception
            // gives Id -1 and the exception text.
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                estatus = oUsuario_SistemaBL.Registrar(oSesion, oUsuario_Sistema, ref ID);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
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
        public ActionResult Modify(Usuario_Sistema oUsuario_Sistema)
        {
            Usuario_SistemaBL oUsuario_SistemaBL = new Usuario_SistemaBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            // Actualizar returns no key, so a successful change replies with Id 0.
            int ID = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                estatus = oUsuario_SistemaBL.Actualizar(oSesion, oUsuario_Sistema);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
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
            Usuario_SistemaBL oUsuario_SistemaBL = new Usuario_SistemaBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID_Respuesta = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                int nID_Usuario = Convert.ToInt32(ID);

                // Ids of 0 or less, including a null ID, skip the call and report that nothing
                // exists to delete, with IsSuccess false.
                if (nID_Usuario > 0)
                {
                    estatus = oUsuario_SistemaBL.Eliminar(oSesion, nID_Usuario);
                    if (estatus)
                    {
                        // A successful delete reuses the update wording.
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
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }

            // ID_Respuesta never changes, so every reply that is not an exception carries Id 0.
            return Json(new Response { IsSuccess = estatus, Message = mensaje, Id = ID_Respuesta }, JsonRequestBehavior.AllowGet);
        }

        // El gafete del usuario de caseta: su foto, su nombre, su usuario y el QR con el código de Acceso_Vigilante
        [HttpPost]
        public ActionResult Gafete(string ID)
        {
            Usuario_SistemaBL oUsuario_SistemaBL = new Usuario_SistemaBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            try
            {
                int nID_Usuario = Convert.ToInt32(ID);
                // Only users in the caseta list can get a badge, matched on uId_Usuario; anyone
                // else gets an error before any file is touched.
                Usuario_Sistema oUsuario = oUsuario_SistemaBL.Listar_Caseta(oSesion).Find(x => x.uId_Usuario == nID_Usuario);
                if (oUsuario == null)
                {
                    return Json(new Response { IsSuccess = false, Message = "No existe la información del usuario de caseta", Id = -1 }, JsonRequestBehavior.AllowGet);
                }

                string sRutaImagenes = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                string fullPath = Server.MapPath("~" + sRutaImagenes);
                string sFoto = Server.MapPath("~" + oUsuario.Foto);
                // Ticks keep names distinct, e.g. user 12 gives Gafete_User_12_<ticks>.png, so
                // earlier badges are kept.
                string NombreArchivo = "Gafete_User_" + nID_Usuario + "_" + DateTime.Now.Ticks + ".png";

                GenerarImagenes oGenerarImagenes = new GenerarImagenes();
                // A missing photo gives a null bitmap passed on to GenerarImagen; the third text
                // is Login_Usuario, where the employee badge uses Dias. Both bitmaps are disposed
                // when the block ends.
                using (Bitmap oFoto = System.IO.File.Exists(sFoto) ? new Bitmap(sFoto) : null)
                using (Bitmap oGafete = oGenerarImagenes.GenerarImagen(oFoto, oUsuario.Nombre + " " + oUsuario.Ap_Paterno, oUsuario.Login_Usuario, oGenerarImagenes.GenerarQR(oUsuario.Texto)))
                {
                    // CreateDirectory is a no-op when the folder exists; the file name is appended
                    // to the mapped path with no separator added.
                    Directory.CreateDirectory(fullPath);
                    oGafete.Save(fullPath + NombreArchivo, ImageFormat.Png);
                }

                // The file name is recorded only after the save succeeds, so a failed save leaves
                // the record as it was.
                oUsuario_SistemaBL.Gafete_Archivo(oSesion, nID_Usuario, NombreArchivo);
                // On success Message holds the app-relative URL of the image rather than a text
                // message.
                return Json(new Response { IsSuccess = true, Message = Url.Content("~" + sRutaImagenes + NombreArchivo), Id = 0 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            string sRutaImagenes = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string NombreArchivo = "";

            try
            {
                // Each file is named by ToolsHelper.NombreArchivo with the Foto_User_ prefix;
                // NombreArchivo is overwritten per file, so only the last name reaches the reply.
                foreach (var archivo in file)
                {
                    var fullPath = Server.MapPath(sRutaImagenes);
                    if (!Directory.Exists(fullPath))
                    {
                        Directory.CreateDirectory(fullPath);
                    }

                    NombreArchivo = ToolsHelper.NombreArchivo("Foto_User_", archivo.FileName);
                    archivo.SaveAs(fullPath + NombreArchivo);
                }
            }
            catch (Exception ex)
            {
                // A null file array fails in the loop and ends here; an empty array skips it and
                // reports success with an empty name.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }

            // Success is an anonymous object, not a Response, so clients read Success and
            // ArchivoGrabado instead of IsSuccess and Message.
            return Json(new { Success = true, ArchivoGrabado = NombreArchivo });
        }
    }
}
