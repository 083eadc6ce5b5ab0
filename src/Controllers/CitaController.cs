/*
 * Serves the appointment screen: each action takes the Acceso from SessionHelper.DatosEntrada and
 * hands it, with the request values, to a new CitaBL. It then returns a partial view or a JSON
 * Response, and any exception becomes a Response with IsSuccess false, Id -1 and the exception's
 * message. Only Pantalla_Cita and Lista_Cita redirect to Acceso/Index without a session; the
 * others pass whatever DatosEntrada returns, null included. Finalizar and Registrar_Cita get the
 * final appointment id by ref, then call Imagen_QR, which saves a PNG with the QR and records its
 * file name.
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
using System.Web.Mvc;

namespace zallaza.Controllers
{
    public class CitaController : Controller
    {
        public ActionResult Pantalla_Cita()
        {
            Acceso oSesion = SessionHelper.DatosEntrada();
            if (oSesion == null) return RedirectToAction("Index", "Acceso");

            return View();
        }

        /// <summary>
        /// Lista_Cita answers with a partial view on success but with JSON on failure, so the
        /// caller has to handle both kinds of response.
        /// </summary>
        public ActionResult Lista_Cita()
        {
            CitaBL oCitaBL = new CitaBL();
            Acceso oSesion = SessionHelper.DatosEntrada();
            if (oSesion == null) return RedirectToAction("Index", "Acceso");

            try
            {
                int EnProceso = 0;
                // Listar fills EnProceso by ref along with the list, and the view reads it back
                // from ViewBag.EnProceso.
                List<Cita> Lista = oCitaBL.Listar(oSesion, ref EnProceso);
                ViewBag.EnProceso = EnProceso;
                return PartialView(Lista);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        // ID 0: la cita en captura del residente, o una nueva
        public JsonResult Datos_Encabezado(string ID)
        {
            CitaBL oCitaBL = new CitaBL();
            try
            {
                Acceso oSesion = SessionHelper.DatosEntrada();
                // A null ID converts to 0, the case described in the comment above. A non-numeric
                // ID throws FormatException and comes back as a failed Response.
                int nId_Cita = Convert.ToInt32(ID);
                return Json(oCitaBL.DatosEncabezado(oSesion, ref nId_Cita), JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult Lista_Visitante(string ID)
        {
            CitaBL oCitaBL = new CitaBL();
            try
            {
                Acceso oSesion = SessionHelper.DatosEntrada();
                return PartialView(oCitaBL.DatosVisitante(oSesion, Convert.ToInt32(ID)));
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult Agregar_Visitante(string Id_Cita, string Nom_Persona, string Celular, string eMail)
        {
            try
            {
                // Id_Cita goes on as a string, so any parsing of it happens inside CitaBL. Message
                // is a fixed text; the outcome is carried only by IsSuccess.
                bool isSuccess = new CitaBL().Agregar_Visitante(SessionHelper.DatosEntrada(), Id_Cita, Nom_Persona, Celular, eMail);
                return Json(new Response { IsSuccess = isSuccess, Message = "Se agregó el visitante", Id = 0 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult Quitar_Visitante(string Id_Cita, string Nom_Persona)
        {
            try
            {
                bool isSuccess = new CitaBL().Quitar_Visitante(SessionHelper.DatosEntrada(), Id_Cita, Nom_Persona);
                return Json(new Response { IsSuccess = isSuccess, Message = "Se quitó el visitante", Id = 0 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult Guardar_Captura(string Id_Cita, string Desc_TipoCita, string Fec_Cita, string Hora_Cita, string Desc_Motivo)
        {
            try
            {
                bool isSuccess = new CitaBL().Guardar_Captura(SessionHelper.DatosEntrada(), Id_Cita, Desc_TipoCita, Fec_Cita, Hora_Cita, Desc_Motivo);
                return Json(new Response { IsSuccess = isSuccess, Message = "Se guardó la cita", Id = 0 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult Finalizar(string Id_Cita)
        {
            CitaBL oCitaBL = new CitaBL();
            Acceso oSesion = SessionHelper.DatosEntrada();
            try
            {
                // Finalizar writes the final appointment id into this variable through ref. That
                // id, not Id_Cita, is what the image and the response use.
                int nId_Cita_Final = 0;
                oCitaBL.Finalizar(oSesion, Id_Cita, ref nId_Cita_Final);
                // Imagen_QR runs inside the same try. If drawing, saving or recording the image
                // fails, the client gets IsSuccess false and Id -1 even though Finalizar has
                // already completed.
                return Json(new Response { IsSuccess = true, Message = "Se finalizó la cita", Result = Imagen_QR(oSesion, nId_Cita_Final), Id = nId_Cita_Final }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult Registrar_Cita(string Nom_Persona, string Desc_TipoCita, string Fec_Cita, string Hora_Cita, string Desc_Motivo)
        {
            CitaBL oCitaBL = new CitaBL();
            Acceso oSesion = SessionHelper.DatosEntrada();
            try
            {
                int nId_Cita_Final = 0;
                // Same order as Finalizar: the appointment is registered first, then its image is
                // made. Result carries the image URL and Id carries the new appointment id.
                oCitaBL.Registrar_Cita(oSesion, Nom_Persona, Desc_TipoCita, Fec_Cita, Hora_Cita, Desc_Motivo, ref nId_Cita_Final);
                return Json(new Response { IsSuccess = true, Message = "Se registró la cita", Result = Imagen_QR(oSesion, nId_Cita_Final), Id = nId_Cita_Final }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        // La imagen de la cita: el QR con su texto, su tipo y su fecha; se guarda en Archivo_Imagen
        private string Imagen_QR(Acceso oSesion, int nId_Cita)
        {
            CitaBL oCitaBL = new CitaBL();
            int EnProceso = 0;
            // The appointment is looked up in the same list Lista_Cita shows for this Acceso. An
            // id that is not in that list throws "No existe la cita" followed by the id.
            Cita oCita = oCitaBL.Listar(oSesion, ref EnProceso).Find(x => x.Id_Cita == nId_Cita);
            if (oCita == null) throw new Exception("No existe la cita " + nId_Cita);

            // The Archivo_Imagen key must exist, because a missing key gives null and ToString
            // throws. The value is joined to "~" and to the file name by plain concatenation, so
            // it needs a leading and a trailing slash. For example, "/Imagenes/" yields
            // ~/Imagenes/Cita_15_<ticks>.png.
            string sRutaImagenes = ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string fullPath = Server.MapPath("~" + sRutaImagenes);
            // The Ticks value makes each name distinct, so making the image again for the same
            // appointment adds a new file rather than replacing the earlier one.
            string NombreArchivo = "Cita_" + nId_Cita + "_" + DateTime.Now.Ticks + ".png";

            GenerarImagenes oGenerarImagenes = new GenerarImagenes();
            // The image shows the appointment type and its date as dd/MM/yyyy next to the QR made
            // from oCita.Texto. The using disposes the bitmap once it is saved.
            using (Bitmap oImagen = oGenerarImagenes.GenerarImagen(null, oCita.Desc_TipoCita, oCita.Fec_Cita.ToString("dd/MM/yyyy"), oGenerarImagenes.GenerarQR(oCita.Texto)))
            {
                Directory.CreateDirectory(fullPath);
                oImagen.Save(fullPath + NombreArchivo, ImageFormat.Png);
            }

            // The file name is recorded only after the save succeeds, so a failed save leaves no
            // stored name pointing at a missing file.
            oCitaBL.Finalizar_Archivo(oSesion, nId_Cita, NombreArchivo);
            return Url.Content("~" + sRutaImagenes + NombreArchivo);
        }

        [HttpPost]
        public ActionResult Cancelar(string Id_Cita)
        {
            try
            {
                // Cancelar takes Id_Cita and reports the capture as cancelled, while Cancelar_Cita
                // below takes ID and reports the appointment as cancelled. Each calls its own
                // CitaBL method.
                bool isSuccess = new CitaBL().Cancelar(SessionHelper.DatosEntrada(), Id_Cita);
                return Json(new Response { IsSuccess = isSuccess, Message = "Se canceló la captura", Id = 0 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult Cancelar_Cita(string ID)
        {
            try
            {
                bool isSuccess = new CitaBL().Cancelar_Cita(SessionHelper.DatosEntrada(), ID);
                return Json(new Response { IsSuccess = isSuccess, Message = "Se canceló la cita", Id = 0 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult ArriboSalida_Cita(string ID)
        {
            try
            {
                return PartialView(new CitaBL().ArriboSalida_Cita(SessionHelper.DatosEntrada(), Convert.ToInt32(ID)));
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
    }
}
