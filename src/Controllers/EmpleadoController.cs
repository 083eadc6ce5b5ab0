/*
 * Serves the employee screens: a page, a partial list, a JSON lookup, posts that add, change and
 * delete, a badge image, entry or exit logging, and photo uploads. Each action builds its own
 * EmpleadoBL and hands it the session data from SessionHelper.DatosEntrada, so that data travels
 * with every business call. Replies are Response objects whose Id is -1 after any caught
 * exception. Only the page and list actions redirect to Acceso/Index when there is no session.
 * Uploads and generated badges both go under the folder named by the Archivo_Imagen app setting.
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
    public class EmpleadoController : Controller
    {
        public ActionResult Pantalla_Empleado()
        {
            Acceso oSesion = SessionHelper.DatosEntrada();
            // Without session data the user is sent to Acceso/Index instead of the page.
            if (oSesion == null) return RedirectToAction("Index", "Acceso");

            return View();
        }

        public ActionResult Lista_Empleado()
        {
            EmpleadoBL oEmpleadoBL = new EmpleadoBL();
            List<Empleado> Lista = new List<Empleado>();

            Acceso oSesion = SessionHelper.DatosEntrada();
            if (oSesion == null) return RedirectToAction("Index", "Acceso");

            try
            {
                Lista = oEmpleadoBL.Listar(oSesion);
                // Success returns an HTML partial and failure returns JSON, so the caller must
                // handle both kinds of reply.
                return PartialView(Lista);
            }
            catch (Exception e)
            {
                return Json(new Response { IsSuccess = false, Message = e.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult Datos_Empleado(string ID)
        {
            EmpleadoBL oEmpleadoBL = new EmpleadoBL();
            List<Empleado> Lista = new List<Empleado>();

            try
            {
                Acceso oSesion = SessionHelper.DatosEntrada();
                // The session is not checked here; Convert.ToInt32 turns a null ID into 0 and
                // throws on non-numeric text, which the catch turns into an error Response.
                int nID_Empleado = Convert.ToInt32(ID);
                Lista = oEmpleadoBL.Dato_Empleado(oSesion, nID_Empleado);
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
        public ActionResult Add(Empleado oEmpleado)
        {
            EmpleadoBL oEmpleadoBL = new EmpleadoBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            // Registrar fills ID through ref, so a successful insert returns the new key in
            // Response.Id.
            int ID = 0;
            // This message stays unless the call returns true, so a false return gives IsSuccess
            // false with Id 0, while only an exception gives Id -1 and its text.
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                estatus = oEmpleadoBL.Registrar(oSesion, oEmpleado, ref ID);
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
        public ActionResult Modify(Empleado oEmpleado)
        {
            EmpleadoBL oEmpleadoBL = new EmpleadoBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            // Actualizar returns no key, so the reply always carries Id 0.
            int ID = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                estatus = oEmpleadoBL.Actualizar(oSesion, oEmpleado);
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
            EmpleadoBL oEmpleadoBL = new EmpleadoBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            int ID_Respuesta = 0;
            string mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool estatus = false;

            try
            {
                int nID_Empleado = Convert.ToInt32(ID);

                // Ids of 0 or less, including a null ID, skip the business call and report that
                // nothing exists to delete, with IsSuccess false.
                if (nID_Empleado > 0)
                {
                    estatus = oEmpleadoBL.Eliminar(oSesion, nID_Empleado);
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
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }

            // ID_Respuesta is never changed, so a delete reply carries Id 0 unless an exception
            // set -1.
            return Json(new Response { IsSuccess = estatus, Message = mensaje, Id = ID_Respuesta }, JsonRequestBehavior.AllowGet);
        }

        // El gafete del empleado: su foto, su nombre, sus días y el QR con su código
        [HttpPost]
        public ActionResult Gafete(string ID)
        {
            EmpleadoBL oEmpleadoBL = new EmpleadoBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            try
            {
                int nID_Empleado = Convert.ToInt32(ID);
                // The employee is picked from the full list in memory; an unknown id returns an
                // error before any file work.
                Empleado oEmpleado_Gafete = oEmpleadoBL.Listar(oSesion).Find(x => x.Id_Empleado == nID_Empleado);
                if (oEmpleado_Gafete == null)
                {
                    return Json(new Response { IsSuccess = false, Message = "No existe la información del empleado", Id = -1 }, JsonRequestBehavior.AllowGet);
                }

                string sRutaImagenes = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
                string fullPath = Server.MapPath("~" + sRutaImagenes);
                string sFoto = Server.MapPath("~" + oEmpleado_Gafete.Foto);
                // Ticks make each name distinct, e.g. employee 7 gives
                // Gafete_Empleado_7_<ticks>.png, so earlier badges are not overwritten.
                string NombreArchivo = "Gafete_Empleado_" + nID_Empleado + "_" + DateTime.Now.Ticks + ".png";

                GenerarImagenes oGenerarImagenes = new GenerarImagenes();
                // A missing photo file gives a null bitmap, passed as is to GenerarImagen; both
                // bitmaps are disposed when the block ends.
                using (Bitmap oFoto = System.IO.File.Exists(sFoto) ? new Bitmap(sFoto) : null)
                using (Bitmap oGafete = oGenerarImagenes.GenerarImagen(oFoto, oEmpleado_Gafete.Nombre + " " + oEmpleado_Gafete.Ap_Paterno, oEmpleado_Gafete.Dias, oGenerarImagenes.GenerarQR(oEmpleado_Gafete.Texto)))
                {
                    // CreateDirectory does nothing if the folder exists; the file name is appended
                    // to the mapped folder with no separator added.
                    Directory.CreateDirectory(fullPath);
                    oGafete.Save(fullPath + NombreArchivo, ImageFormat.Png);
                }

                // The name is stored only after the PNG is saved, so a failed save leaves the
                // record untouched.
                oEmpleadoBL.Gafete_Archivo(oSesion, nID_Empleado, NombreArchivo);
                // On success Message holds the app-relative URL of the new image, not a text
                // message.
                return Json(new Response { IsSuccess = true, Message = Url.Content("~" + sRutaImagenes + NombreArchivo), Id = 0 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult Entrada_Salida(string ID)
        {
            EmpleadoBL oEmpleadoBL = new EmpleadoBL();
            Acceso oSesion = SessionHelper.DatosEntrada();

            try
            {
                int nID_Empleado = Convert.ToInt32(ID);
                // Whatever text the business layer returns is passed on with IsSuccess true; only
                // an exception marks failure.
                string mensaje = oEmpleadoBL.Entrada_Salida_Complejo(oSesion, nID_Empleado);
                return Json(new Response { IsSuccess = true, Message = mensaje, Id = 0 }, JsonRequestBehavior.AllowGet);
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
                // Each file gets a name from ToolsHelper.NombreArchivo with the Foto_Empleado_
                // prefix, and NombreArchivo is overwritten per file, so only the last name is
                // reported.
                foreach (var archivo in file)
                {
                    var fullPath = Server.MapPath(sRutaImagenes);
                    if (!Directory.Exists(fullPath))
                    {
                        Directory.CreateDirectory(fullPath);
                    }

                    NombreArchivo = ToolsHelper.NombreArchivo("Foto_Empleado_", archivo.FileName);
                    archivo.SaveAs(fullPath + NombreArchivo);
                }
            }
            catch (Exception ex)
            {
                // A null file array throws inside the loop and ends here; an empty array saves
                // nothing and reports success with an empty name.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }

            // Success is an anonymous object with Success and ArchivoGrabado, not a Response, so
            // clients read different fields for success and failure.
            return Json(new { Success = true, ArchivoGrabado = NombreArchivo });
        }
    }
}
