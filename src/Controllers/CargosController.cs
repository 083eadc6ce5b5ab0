/*
 * Serves the pages, partial lists and JSON endpoints for "Cargos" records in three parallel sets:
 * a base set, a "Colonia" set, and a "Colonia_CajaChica" set that makes the same CargosBL calls as
 * the Colonia set but with the flag argument set to true instead of false. Every action that reads
 * the session gets the current user from SessionHelper.DatosEntrada and passes it as the first
 * argument to CargosBL or ComboBL. Only the screen and list actions redirect to Acceso/Index when
 * no user is found. Mutating actions answer with a Response JSON whose Id is always 0, and
 * exceptions become a Response carrying the exception message. FileUpload stores posted files
 * under a folder taken from configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using zallaza.BussinesLogic;
using zallaza.Helpers;
using zallaza.Models;

using System.Configuration;
using System.IO;

namespace zallaza.Controllers
{
    /// <summary>
    /// Each GET Add/Modify/Delete action only returns its view, and its POST overload with the same
    /// name does the work, so the pairs are told apart by HTTP verb.
    /// </summary>
    public class CargosController : Controller
    {
        public ActionResult Pantalla_Cargos()
        {
            Acceso oAcceso = new Acceso();
            oAcceso = SessionHelper.DatosEntrada();
            // A null session means nobody is logged in, so the user is sent to the login action
            // before Bit_Admin_Gral is read, which would otherwise throw on null.
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");
            // The admin flag reaches the view as the integer 1 or 0, not as a bool.
            if (oAcceso.Bit_Admin_Gral)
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
        /// Returns HTML from a partial view on success. The same block of session check, redirect
        /// and admin flag as the screen action is repeated here because the partial can be
        /// requested on its own.
        /// </summary>
        public ActionResult Lista_Cargos()
        {
            CargosBL oBL = new CargosBL();
            List<Cargos> oLista = new List<Cargos>();
            Acceso oAcceso = new Acceso();
            //Obtiene el usuario que va a loguear         
            oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");
            if (oAcceso.Bit_Admin_Gral)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }
            try
            {
                // The list the business layer returns for this user becomes the partial's model.
                oLista = oBL.Listar(oAcceso);
                return PartialView(oLista);
            }
            catch (Exception ex)
            {
                // On failure the caller gets a JSON body instead of HTML, so client code loading
                // this partial has to handle both shapes; Id = -1 marks the error.
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Supplies Combo items as JSON, with no redirect when the session is missing. AllowGet is
        /// needed because MVC refuses to serialise JSON for GET requests by default.
        /// </summary>
        public JsonResult Combo_Residencia()
        {
            ComboBL oBL = new ComboBL();
            try
            {
                Acceso oAcceso = new Acceso();
                oAcceso = SessionHelper.DatosEntrada();

                List<Combo> oLista = oBL.Listar_Residencia(oAcceso);
                return Json(oLista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }
        /// <summary>
        /// Same shape as Combo_Residencia, but the items come from Listar_Tipo_CargoNoAut.
        /// </summary>
        public JsonResult Combo_Tipo_Cargo()
        {
            ComboBL oBL = new ComboBL();
            try
            {
                Acceso oAcceso = new Acceso();
                oAcceso = SessionHelper.DatosEntrada();

                List<Combo> oLista = oBL.Listar_Tipo_CargoNoAut(oAcceso);                
                return Json(oLista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Looks up one record by its id but still returns a list, so the client reads the first
        /// element.
        /// </summary>
        public JsonResult Datos_Cargos(string ID)
        {
            
            CargosBL oBL = new CargosBL();
            List<Cargos> oLista = new List<Cargos>();
            try
            {
                
                Acceso oAcceso = new Acceso();
                oAcceso = SessionHelper.DatosEntrada();
                // Convert.ToInt32 turns a null ID into 0 and throws FormatException on text such
                // as "abc"; the catch below reports that as a Response.
                int IdCargos = Convert.ToInt32(ID);
                oLista = oBL.Dato_Cargos(oAcceso, IdCargos);
                return Json(oLista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult Add()
        {
            return View();
        }

        /// <summary>
        /// The model binder fills the Cargos fields from the posted form or JSON values.
        /// </summary>
        [HttpPost]
        public ActionResult Add(Cargos oCargos)
        {
            CargosBL oBL = new CargosBL();
            Acceso oAcceso = new Acceso();
            // id is never assigned after this, so every Response from this action carries Id = 0.
            int id = 0;
            // This failure text stays only when Registrar returns false without throwing.
            String Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean Realizado = false;
            //Obtiene el usuario que va a loguear         
            oAcceso = SessionHelper.DatosEntrada();
            try
            {
                Realizado = oBL.Registrar(oAcceso, oCargos);
            }
            catch (Exception ex)
            {
                // An exception returns at once with its own message, skipping the Realizado check
                // below.
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }
            if (Realizado)
            {
                Mensaje = "Se ingreso la información";
            }
            // IsSuccess mirrors the business layer's bool, so a false return still sends a normal
            // JSON reply with the default message.
            return Json(new Response() { IsSuccess = Realizado, Message = Mensaje, Id = id }, JsonRequestBehavior.AllowGet);

        }

        public ActionResult Modify()
        {
            return View();
        }

        /// <summary>
        /// Follows the same flow as the POST Add, with Actualizar in place of Registrar.
        /// </summary>
        [HttpPost]
        public ActionResult Modify(Cargos oCargos)
        {
            CargosBL oBL = new CargosBL();
            Acceso oAcceso = new Acceso();
            int id = 0;
            String Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean Realizado = false;
            //Obtiene el usuario que va a loguear         
            oAcceso = SessionHelper.DatosEntrada();
            try
            {
                // Which record is updated depends on how Actualizar reads the bound object; the
                // controller passes it through unchanged.
                Realizado = oBL.Actualizar(oAcceso, oCargos);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }
            if (Realizado)
            {
                Mensaje = "Se actualizó la información";
            }
            return Json(new Response() { IsSuccess = Realizado, Message = Mensaje, Id = id }, JsonRequestBehavior.AllowGet);

        }

        public ActionResult Delete()
        {
            return View();
        }

        /// <summary>
        /// Deletes by id sent as a string. The reply has the same Response shape as Add and Modify.
        /// </summary>
        [HttpPost]
        public ActionResult Delete(String ID)
        {
            CargosBL oBL = new CargosBL();
            Acceso oAcceso = new Acceso();
            int id = 0;
            String Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean Realizado = false;
            //Obtiene el usuario que va a loguear         
            oAcceso = SessionHelper.DatosEntrada();
            try
            {
                // A null ID converts to 0 and goes to the else branch; a non-numeric ID throws and
                // is caught below.
                int IdCargos = Convert.ToInt32(ID);
                // Ids of zero or less never reach the business layer; for example ID "0" or "-3"
                // yields IsSuccess false with the "No existe" message.
                if (IdCargos > 0)
                {
                    Realizado = oBL.Eliminar(oAcceso, IdCargos);
                    if (Realizado)
                    {
                        Mensaje = "Se actualizó la información";
                    }
                }
                else
                {
                    Mensaje = "No existe la información a eliminar";
                }
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }
            return Json(new Response() { IsSuccess = Realizado, Message = Mensaje, Id = id }, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// Screen for the Colonia set; the session check and admin flag work as in Pantalla_Cargos.
        /// </summary>
        public ActionResult Pantalla_Cargos_Colonia()
        {
            Acceso oAcceso = new Acceso();
            oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");
            if (oAcceso.Bit_Admin_Gral)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }
            return View();
        }

        public ActionResult Lista_Cargos_Colonia()
        {
            CargosBL oBL = new CargosBL();
            List<Cargos> oLista = new List<Cargos>();
            Acceso oAcceso = new Acceso();
            //Obtiene el usuario que va a loguear         
            oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");
            if (oAcceso.Bit_Admin_Gral)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }
            // Listar_Colonia also fills a balance through the ref argument, so a variable is
            // needed even though this list does not use it.
            String Saldo = String.Empty;
            try
            {                
                // Passing false selects the plain Colonia listing; the CajaChica list makes the
                // same call with true.
                oLista = oBL.Listar_Colonia(oAcceso,false,ref Saldo);                
                return PartialView(oLista);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Single-record lookup for the Colonia set, with the same ID conversion rules as
        /// Datos_Cargos.
        /// </summary>
        public JsonResult Datos_Cargos_Colonia(string ID)
        {
            CargosBL oBL = new CargosBL();
            List<Cargos> oLista = new List<Cargos>();
            try
            {

                Acceso oAcceso = new Acceso();
                oAcceso = SessionHelper.DatosEntrada();
                int IdCargos = Convert.ToInt32(ID);
                // The false flag keeps this lookup in the plain Colonia set, matching
                // Lista_Cargos_Colonia.
                oLista = oBL.Dato_Cargos_Colonia(oAcceso, false,IdCargos);
                return Json(oLista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult Add_Colonia()
        {
            return View();
        }

        /// <summary>
        /// Same reply rules as the base Add, with Registrar_Colonia and the flag false.
        /// </summary>
        [HttpPost]
        public ActionResult Add_Colonia(Cargos oCargos)
        {
            CargosBL oBL = new CargosBL();
            Acceso oAcceso = new Acceso();
            int id = 0;
            String Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean Realizado = false;
            //Obtiene el usuario que va a loguear         
            oAcceso = SessionHelper.DatosEntrada();
            try
            {
                Realizado = oBL.Registrar_Colonia(oAcceso, false,oCargos);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }
            if (Realizado)
            {
                Mensaje = "Se ingreso la información";
            }
            return Json(new Response() { IsSuccess = Realizado, Message = Mensaje, Id = id }, JsonRequestBehavior.AllowGet);

        }

        public ActionResult Modify_Colonia()
        {
            return View();
        }

        /// <summary>
        /// Same reply rules as the base Modify, with Actualizar_Colonia and the flag false.
        /// </summary>
        [HttpPost]
        public ActionResult Modify_Colonia(Cargos oCargos)
        {
            CargosBL oBL = new CargosBL();
            Acceso oAcceso = new Acceso();
            int id = 0;
            String Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean Realizado = false;
            //Obtiene el usuario que va a loguear         
            oAcceso = SessionHelper.DatosEntrada();
            try
            {
                Realizado = oBL.Actualizar_Colonia(oAcceso,false, oCargos);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }
            if (Realizado)
            {
                Mensaje = "Se actualizó la información";
            }
            return Json(new Response() { IsSuccess = Realizado, Message = Mensaje, Id = id }, JsonRequestBehavior.AllowGet);

        }

        public ActionResult Delete_Colonia()
        {
            return View();
        }

        /// <summary>
        /// Same id rules as the base Delete: only positive ids reach Eliminar_Colonia, called here
        /// with false.
        /// </summary>
        [HttpPost]
        public ActionResult Delete_Colonia(String ID)
        {
            CargosBL oBL = new CargosBL();
            Acceso oAcceso = new Acceso();
            int id = 0;
            String Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean Realizado = false;
            //Obtiene el usuario que va a loguear         
            oAcceso = SessionHelper.DatosEntrada();
            try
            {
                int IdCargos = Convert.ToInt32(ID);
                if (IdCargos > 0)
                {
                    Realizado = oBL.Eliminar_Colonia(oAcceso, false,IdCargos);
                    if (Realizado)
                    {
                        Mensaje = "Se actualizó la información";
                    }
                }
                else
                {
                    Mensaje = "No existe la información a eliminar";
                }
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }
            return Json(new Response() { IsSuccess = Realizado, Message = Mensaje, Id = id }, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// Screen for the CajaChica set; same session and admin logic as the other screens.
        /// </summary>
        public ActionResult Pantalla_Cargos_Colonia_CajaChica()
        {
            Acceso oAcceso = new Acceso();
            oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");
            if (oAcceso.Bit_Admin_Gral)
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
        /// Differs from Lista_Cargos_Colonia only by the true flag and by passing the balance and a
        /// date to the partial.
        /// </summary>
        public ActionResult Lista_Cargos_Colonia_CajaChica()
        {
            CargosBL oBL = new CargosBL();
            List<Cargos> oLista = new List<Cargos>();
            Acceso oAcceso = new Acceso();
            //Obtiene el usuario que va a loguear         
            oAcceso = SessionHelper.DatosEntrada();
            if (oAcceso == null) return RedirectToAction("Index", "Acceso");
            if (oAcceso.Bit_Admin_Gral)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }
            String Saldo = String.Empty;
            try
            {
                // With true, Listar_Colonia returns the CajaChica rows and writes the balance into
                // Saldo, which stays empty if the call leaves it unset.
                oLista = oBL.Listar_Colonia(oAcceso, true,ref Saldo);
                ViewBag.Saldo = Saldo;
                // The date uses the server's local clock and current culture, so the full month
                // name follows that culture.
                ViewBag.Fecha = DateTime.Now.ToString("dd-MMMM-yyyy");
                return PartialView(oLista);
            }
            catch (Exception ex)
            {
                return Json(new Response { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        /// <summary>
        /// Single-record lookup for the CajaChica set; it differs from Datos_Cargos_Colonia only by
        /// passing true.
        /// </summary>
        public JsonResult Datos_Cargos_Colonia_CajaChica(string ID)
        {
            CargosBL oBL = new CargosBL();
            List<Cargos> oLista = new List<Cargos>();
            try
            {

                Acceso oAcceso = new Acceso();
                oAcceso = SessionHelper.DatosEntrada();
                int IdCargos = Convert.ToInt32(ID);
                oLista = oBL.Dato_Cargos_Colonia(oAcceso, true, IdCargos);
                return Json(oLista, JsonRequestBehavior.AllowGet);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
        }

        public ActionResult Add_Colonia_CajaChica()
        {
            return View();
        }

        /// <summary>
        /// Inserts through Registrar_Colonia with true; the replies are built as in the other Add
        /// actions.
        /// </summary>
        [HttpPost]
        public ActionResult Add_Colonia_CajaChica(Cargos oCargos)
        {
            CargosBL oBL = new CargosBL();
            Acceso oAcceso = new Acceso();
            int id = 0;
            String Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean Realizado = false;
            //Obtiene el usuario que va a loguear         
            oAcceso = SessionHelper.DatosEntrada();
            try
            {
                Realizado = oBL.Registrar_Colonia(oAcceso,true, oCargos);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }
            if (Realizado)
            {
                Mensaje = "Se ingreso la información";
            }
            return Json(new Response() { IsSuccess = Realizado, Message = Mensaje, Id = id }, JsonRequestBehavior.AllowGet);

        }

        public ActionResult Modify_Colonia_CajaChica()
        {
            return View();
        }

        /// <summary>
        /// Updates through Actualizar_Colonia with true; the replies are built as in the other
        /// Modify actions.
        /// </summary>
        [HttpPost]
        public ActionResult Modify_Colonia_CajaChica(Cargos oCargos)
        {
            CargosBL oBL = new CargosBL();
            Acceso oAcceso = new Acceso();
            int id = 0;
            String Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean Realizado = false;
            //Obtiene el usuario que va a loguear         
            oAcceso = SessionHelper.DatosEntrada();
            try
            {
                Realizado = oBL.Actualizar_Colonia(oAcceso, true,oCargos);
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }
            if (Realizado)
            {
                Mensaje = "Se actualizó la información";
            }
            return Json(new Response() { IsSuccess = Realizado, Message = Mensaje, Id = id }, JsonRequestBehavior.AllowGet);

        }

        public ActionResult Delete_Colonia_CajaChica()
        {
            return View();
        }

        /// <summary>
        /// Deletes through Eliminar_Colonia with true, but only for positive ids, as in the other
        /// Delete actions.
        /// </summary>
        [HttpPost]
        public ActionResult Delete_Colonia_CajaChica(String ID)
        {
            CargosBL oBL = new CargosBL();
            Acceso oAcceso = new Acceso();
            int id = 0;
            String Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean Realizado = false;
            //Obtiene el usuario que va a loguear         
            oAcceso = SessionHelper.DatosEntrada();
            try
            {
                int IdCargos = Convert.ToInt32(ID);
                if (IdCargos > 0)
                {
                    Realizado = oBL.Eliminar_Colonia(oAcceso,true, IdCargos);
                    if (Realizado)
                    {
                        Mensaje = "Se actualizó la información";
                    }
                }
                else
                {
                    Mensaje = "No existe la información a eliminar";
                }
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = id }, JsonRequestBehavior.AllowGet);
            }
            return Json(new Response() { IsSuccess = Realizado, Message = Mensaje, Id = id }, JsonRequestBehavior.AllowGet);

        }

        //Carga de imagen/archivo
        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {

            // The "~" makes the configured folder app-relative for Server.MapPath. A missing
            // Archivo_Imagen setting throws here, before the try, so that error is not wrapped in
            // a Response.
            String RutaImagenes = string.Concat("~", ConfigurationManager.AppSettings["Archivo_Imagen"].ToString());
            // Stays empty when no file is posted, and the success reply then returns an empty
            // archivo.
            String imag = "";
            try
            {
                // A null file array throws inside the try and comes back as a Response with Id =
                // -1.
                foreach (HttpPostedFileBase post in file)
                {
                    // The mapped folder is the same on every pass; it is created once when
                    // missing, and later passes find it already there.
                    String Direccion = Server.MapPath(RutaImagenes);

                    if (!Directory.Exists(Direccion))
                    {
                        Directory.CreateDirectory(Direccion);
                    }
                    // ToolsHelper.NombreArchivo builds the stored name from the "Cargos_" prefix
                    // and the client file name. imag is overwritten on each pass, so with several
                    // files only the last name is returned.
                    imag = ToolsHelper.NombreArchivo("Cargos_", post.FileName);

                    //Guarda de forma física el archivo
                    post.SaveAs(string.Concat(Direccion, imag));
                }
            }
            catch (Exception ex)
            {
                return Json(new Response() { IsSuccess = false, Message = ex.Message, Id = -1 }, JsonRequestBehavior.AllowGet);
            }
            // The success reply has a different shape from Response, with result and archivo
            // instead of IsSuccess and Message. No AllowGet is needed because the action only
            // accepts POST. The name is joined to the folder path with no separator added, so the
            // mapped folder path has to end with one.
            return Json(new { result = true, archivo = imag });
        }
    }
}
