/*
 * Serves the pages, partial lists and JSON endpoints for Residente records, passing the session's
 * Acceso from SessionHelper.DatosEntrada to ResidenteBL or ComboBL. The two Pantalla actions and
 * the two list actions redirect to Acceso/Index when no session exists, and set
 * ViewBag.Administrador to 1 or 0 from Bit_Admin_Col. The other actions pass the session value on
 * as is. Add, Modify, Delete, Autorizar and Rechazar reply with a Response whose Id stays 0 and
 * whose IsSuccess is the business call's bool, and an exception becomes IsSuccess false with its
 * message. Autorizar and Rechazar also send a mail through Correo, and the two upload actions save
 * posted images under a folder named by the Archivo_Imagen app setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using zallaza.Models;
using zallaza.BussinesLogic;
using System.Configuration;
using zallaza.Helpers;
using zallaza.Clases;

namespace zallaza.Controllers
{
    public class ResidenteController : Controller
    {
        // GET: Residente
        public ActionResult Pantalla_Residente()
        {
            // A null Acceso means there is no session, so the user is sent to Acceso/Index before
            // the flag or the view is built.
            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");

            // The view gets the flag as the number 1 or 0 rather than a bool.
            if (oAcceso.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            return View();
        }
        public ActionResult Pantalla_Autorizar_Residente()
        {
            // This is the same session check and flag as Pantalla_Residente, for the authorization
            // screen.
            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");

            if (oAcceso.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            return View();
        }
        public ActionResult Lista_Residente()
        {
            ResidenteBL residenteBL = new ResidenteBL();
            List<Residente> lst = new List<Residente>();

            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");

            if (oAcceso.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;

            // On success the caller gets an HTML partial of the list. On an exception it gets a
            // JSON Response with Id -1 instead, so the client has to handle both kinds of body.
            try
            {
                lst = residenteBL.Listar(oAcceso);
                return PartialView(lst);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 },
                          JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult Cantidad_Pendiente()
        {
            ResidenteBL residenteBL = new ResidenteBL();
            // Unlike the list actions, this one does not redirect on a missing session; whatever
            // DatosEntrada returns, null included, goes to Cantidad_Pendientes.
            Acceso oAcceso = SessionHelper.DatosEntrada();
            try
            {
                int i = residenteBL.Cantidad_Pendientes(oAcceso);
                // The reply body is the bare number, not a Response, so only the error case
                // carries IsSuccess.
                return Json(i, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 },
                          JsonRequestBehavior.AllowGet);
            }
        }
        public ActionResult Listar_Pendientes()
        {
            ResidenteBL residenteBL = new ResidenteBL();
            List<Residente> lst = new List<Residente>();

            Acceso oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");

            if (oAcceso.Bit_Admin_Col)
                ViewBag.Administrador = 1;
            else
                ViewBag.Administrador = 0;
            try
            {
                // This works like Lista_Residente, but the rows come from Listar_Pendientes;
                // errors again come back as JSON with Id -1 instead of a partial.
                lst = residenteBL.Listar_Pendientes(oAcceso);
                return PartialView(lst);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 },
                          JsonRequestBehavior.AllowGet);
            }
        }
        public JsonResult Combo_Residencia()
        {
            ComboBL comboBL = new ComboBL();
            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();
                // The whole Combo list is serialized as is; errors come back as a Response with Id
                // -1.
                List<Combo> lst = comboBL.Listar_Residencia(oAcceso);
                return Json(lst, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 },
                          JsonRequestBehavior.AllowGet);
            }
        }

        public JsonResult Datos_Residente(string ID)
        {
            ResidenteBL residenteBL = new ResidenteBL();
            List<Residente> lstResidente = new List<Residente>();

            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();
                // Convert.ToInt32 turns a null ID into 0 and throws on text such as "abc". The
                // catch below turns that throw into a Response with Id -1.
                int id = Convert.ToInt32(ID);
                // Dato_Residente yields a list, so the client receives a JSON array even when it
                // asks for one record.
                lstResidente = residenteBL.Dato_Residente(oAcceso, id);
                return Json(lstResidente,
                          JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 },
                          JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult Add()
        {
            // This GET returns its view without the session check that the Pantalla actions make.
            return View();
        }
        [HttpPost]
        public ActionResult Add(Residente oResidente)
        {
            ResidenteBL residenteBL = new ResidenteBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            // Nothing in this action changes Id, so every reply reports 0 rather than the new
            // record's key.
            int Id = 0;
            // The failure text stays unless Registrar returns true. A false result without an
            // exception therefore still replies IsSuccess false with this message.
            String mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool Resultado = false;
            try
            {
                Resultado = residenteBL.Registrar(oAcceso, oResidente);
            }
            catch (Exception ex)
            {
                // An exception skips the message logic and sends its own text back with IsSuccess
                // false.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = Id },
                          JsonRequestBehavior.AllowGet);
            }
            if (Resultado)
            {
                mensaje = "Se ingreso la información";
            }
            return Json(new Response { IsSuccess = Resultado, Message = mensaje, Id = Id },
                                      JsonRequestBehavior.AllowGet);

        }
        public ActionResult Modify()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Modify(Residente oResidente)
        {
            ResidenteBL residenteBL = new ResidenteBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int Id = 0;
            String mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool Resultado = false;
            try
            {
                // This is the same reply pattern as Add, with Actualizar deciding IsSuccess.
                Resultado = residenteBL.Actualizar(oAcceso, oResidente);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = Id },
                          JsonRequestBehavior.AllowGet);
            }
            if (Resultado)
            {
                mensaje = "Se actualizó la información";
            }
            return Json(new Response { IsSuccess = Resultado, Message = mensaje, Id = Id },
                                      JsonRequestBehavior.AllowGet);
        }
        public ActionResult Delete()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Delete(string ID)
        {
            ResidenteBL residenteBL = new ResidenteBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int Id = 0;
            String mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool Resultado = false;
            try
            {
                int id = Convert.ToInt32(ID);
                // An ID of 0 or less, including a missing ID that Convert.ToInt32 maps to 0, never
                // reaches Eliminar. The reply is then IsSuccess false with the not-found text.
                if (id > 0)
                {
                    Resultado = residenteBL.Eliminar(oAcceso, id);
                    if (Resultado)
                    {
                        // The success text is the same one Modify uses.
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
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = Id },
                          JsonRequestBehavior.AllowGet);
            }
            return Json(new Response { IsSuccess = Resultado, Message = mensaje, Id = Id },
                                      JsonRequestBehavior.AllowGet);
        }
        public ActionResult Autorizar()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Autorizar(string ID)
        {
            ResidenteBL residenteBL = new ResidenteBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int Id = 0;
            String mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool Resultado = false;
            try
            {
                int id = Convert.ToInt32(ID);
                // As in Delete, an ID of 0 or less skips the business call and replies IsSuccess
                // false.
                if (id > 0)
                {
                    Resultado = residenteBL.Autorizar(oAcceso, id);
                    if (Resultado)
                    {
                        mensaje = "Se actualizó la información";
                        // After a successful authorization, a mail of TipoCorreo 1 is built for
                        // this record, with Id_Residencia 0 and the current time.
                        Correo_Parametro OCorreo_Parametro = new Correo_Parametro();
                        OCorreo_Parametro.entrada = oAcceso;
                        OCorreo_Parametro.TipoCorreo = 1;
                        OCorreo_Parametro.Id = id;
                        OCorreo_Parametro.Id_Residencia = 0;
                        OCorreo_Parametro.Fecha = DateTime.Now;
                        Correo OCorreo = new Correo(OCorreo_Parametro);
                        var resultado = OCorreo.NetSendMail();
                        // The value NetSendMail returns replaces the success text. Message
                        // therefore shows the mail outcome, while IsSuccess still shows the
                        // authorization result.
                        mensaje = resultado;
                    }
                }
                else
                {
                    mensaje = "No existe la información a autorizar";
                }

            }
            catch (Exception ex)
            {
                // If building or sending the mail throws, this reply says IsSuccess false even
                // though Autorizar has already returned true.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = Id },
                          JsonRequestBehavior.AllowGet);
            }
            return Json(new Response { IsSuccess = Resultado, Message = mensaje, Id = Id },
                                      JsonRequestBehavior.AllowGet);
        }

        public ActionResult Rechazar()
        {
            return View();
        }
        [HttpPost]
        public ActionResult Rechazar(string ID)
        {
            ResidenteBL residenteBL = new ResidenteBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();
            int Id = 0;
            String mensaje = "No se pudo actualizar la información, intentelo más tarde";
            bool Resultado = false;
            try
            {
                int id = Convert.ToInt32(ID);
                if (id > 0)
                {
                    Resultado = residenteBL.Rechazar(oAcceso, id);
                    if (Resultado)
                    {
                        Correo_Parametro OCorreo_Parametro = new Correo_Parametro();
                        OCorreo_Parametro.entrada = oAcceso;
                        // A rejection sends a mail of TipoCorreo 2, with otherwise the same
                        // settings as Autorizar.
                        OCorreo_Parametro.TipoCorreo = 2;
                        OCorreo_Parametro.Id = id;
                        OCorreo_Parametro.Id_Residencia = 0;
                        OCorreo_Parametro.Fecha = DateTime.Now;
                        Correo OCorreo = new Correo(OCorreo_Parametro);
                        // The mail result is discarded here, and the success text is set only
                        // after the call returns. A throw from the mail therefore ends in the
                        // catch with IsSuccess false.
                        OCorreo.NetSendMail();
                        mensaje = "Se actualizó la información";
                    }
                }
                else
                {
                    mensaje = "No existe la información a rechazar";
                }

            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = Id },
                          JsonRequestBehavior.AllowGet);
            }
            return Json(new Response { IsSuccess = Resultado, Message = mensaje, Id = Id },
                                      JsonRequestBehavior.AllowGet);
        }
        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            // This line runs before the try, so a missing Archivo_Imagen setting throws from
            // ToString instead of producing the JSON error reply. The leading ~ makes the setting
            // app-relative for Server.MapPath.
            var path = "~" + System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            var nombrefile = "";
            try
            {
                // Files are saved one at a time. Any written before a failing one stay on disk
                // when the catch returns the error.
                foreach (HttpPostedFileBase f in file)
                {
                    string UploadPath = Server.MapPath(path);
                    if (!Directory.Exists(UploadPath))
                    {
                        Directory.CreateDirectory(UploadPath);
                    }
                    // NombreArchivo builds the stored name from the Residente_ prefix and the
                    // client's file name. SaveAs then joins folder and name by plain
                    // concatenation, with no separator added.
                    nombrefile = ToolsHelper.NombreArchivo("Residente_", f.FileName);
                    f.SaveAs(UploadPath + nombrefile);
                }
            }
            catch (Exception ex)
            {

                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 },
                          JsonRequestBehavior.AllowGet);
            }
            // nombrefile is overwritten on each pass, so only the last file's name is returned,
            // and an empty array gives estado true with an empty name. This success reply has a
            // different shape from the Response sent on error.
            return Json(new { estado = true, nombrefile = nombrefile });

        }
        [HttpPost]
        public ActionResult FotoFileUpload(HttpPostedFileBase[] file)
        {
            var path = "~" + System.Configuration.ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            var nombrefile = "";
            try
            {
                foreach (HttpPostedFileBase f in file)
                {
                    string UploadPath = Server.MapPath(path);
                    if (!Directory.Exists(UploadPath))
                    {
                        Directory.CreateDirectory(UploadPath);
                    }
                    // This action is identical to FileUpload except for the Foto_Res_ prefix on
                    // the stored name.
                    nombrefile = ToolsHelper.NombreArchivo("Foto_Res_", f.FileName);
                    f.SaveAs(UploadPath + nombrefile);
                }
            }
            catch (Exception ex)
            {

                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 },
                          JsonRequestBehavior.AllowGet);
            }
            return Json(new { estado = true, nombrefile = nombrefile });

        }
    }
}
