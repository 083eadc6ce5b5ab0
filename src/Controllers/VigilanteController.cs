/*
 * Backs the gatehouse screens: it turns an appointment code of the form CITA|number into an id,
 * shows the appointment's arrival data or its arrivals and exits, records an arrival or an exit,
 * and saves uploaded images. Each data action hands the session's access data from
 * SessionHelper.DatosEntrada to a new VigilanteDB. An exception inside a try block becomes a
 * Response with IsSuccess false, the message and Id -1. So the actions that render a partial view
 * answer with JSON when they fail.
 */
using zallaza.DataBase;
using zallaza.Helpers;
using zallaza.Models;
using System;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace zallaza.Controllers
{
    // La caseta: lo que lee del código de la cita (CITA|Id_Cita), el arribo y la salida de cada visitante
    public class VigilanteController : Controller
    {
        /// <summary>
        /// Only a code of exactly two parts, the literal CITA and an integer, gets through. For
        /// example, " CITA|57 " trims to appointment 57, while "cita|57", "CITA|57|2", "CITA|x" or
        /// a null code get the error answer without any database call.
        /// </summary>
        public ActionResult Datos_Arribo(string codigo)
        {
            string[] parsedText = (codigo ?? "").Trim().Split('|');
            int nId_Cita;
            if (parsedText.Length != 2 || parsedText[0] != "CITA" || !int.TryParse(parsedText[1], out nId_Cita))
            {
                return Json(new Response { IsSuccess = false, Message = "El código ingresado es incorrecto", Id = -1 }, JsonRequestBehavior.AllowGet);
            }

            try
            {
                return PartialView(new VigilanteDB().DatosArribo(SessionHelper.DatosEntrada(), nId_Cita, 0));
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult Arribo(string Id_Cita, string Id_Cnsc_Cita, string Archivos)
        {
            try
            {
                // Convert.ToInt32 gives 0 for a null id and throws on text like "abc", which the
                // catch turns into the error JSON; a null Archivos is sent as an empty string.
                bool isSuccess = new VigilanteDB().Arribo(SessionHelper.DatosEntrada(), Convert.ToInt32(Id_Cita), Convert.ToInt32(Id_Cnsc_Cita), Archivos ?? "");
                return Json(new Response { IsSuccess = isSuccess, Message = "Se registró el arribo", Id = 0 }, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpPost]
        public ActionResult Salida(string Id_Cita, string Id_Cnsc_Cita)
        {
            try
            {
                bool isSuccess = new VigilanteDB().Salida(SessionHelper.DatosEntrada(), Convert.ToInt32(Id_Cita), Convert.ToInt32(Id_Cnsc_Cita));
                return Json(new Response { IsSuccess = isSuccess, Message = "Se registró la salida", Id = 0 }, JsonRequestBehavior.AllowGet);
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
                return PartialView(new VigilanteDB().ArriboSalida_Cita(SessionHelper.DatosEntrada(), Convert.ToInt32(ID)));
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
                // Each file gets a new name from ToolsHelper.NombreArchivo, which throws when the
                // session has expired or the extension is not allowed. The throw stops the loop,
                // and the files saved before it stay in the folder.
                foreach (var archivo in file)
                {
                    var fullPath = Server.MapPath(sRutaImagenes);
                    Directory.CreateDirectory(fullPath);
                    NombreArchivo = ToolsHelper.NombreArchivo("Arribo_", archivo.FileName);
                    archivo.SaveAs(fullPath + NombreArchivo);
                }
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }

            // ArchivoGrabado carries only the last saved name and stays empty for an empty array;
            // success uses this anonymous shape, not Response.
            return Json(new { Success = true, ArchivoGrabado = NombreArchivo });
        }
    }
}
