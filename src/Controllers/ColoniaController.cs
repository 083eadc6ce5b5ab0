/*
 * Serves the colony management pages and their AJAX endpoints, including a searchable, sortable
 * resident directory. Each data action reads the signed-in user's Acceso from
 * SessionHelper.DatosEntrada and passes it to ColoniaBL or ComboBL. The page actions send the user
 * to the Acceso login when there is no session, and they give the view an Administrador flag of 1
 * or 0. The data actions return a partial view or JSON on success, and a JSON Response with
 * IsSuccess false and the exception message when a call throws, so client scripts must handle both
 * shapes. The upload actions save posted images under a configured folder and return the generated
 * file name.
 */
using zallaza.BussinesLogic;
using zallaza.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Configuration;
using zallaza.Helpers;

namespace zallaza.Controllers
{
    /// <summary>
    /// MVC controller for colonies, holding no state of its own; each action builds its
    /// business-layer object and reads the session afresh on every request.
    /// </summary>
    public class ColoniaController : Controller
    {
        // GET: Colonia
        public ActionResult Index()
        {
            Acceso oAcceso = SessionHelper.DatosEntrada();

            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");

            // The flag is 1 only for general administrators (Bit_Admin_Gral) and 0 for everyone
            // else, including colony administrators.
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
        /// Renders the colony list as a partial view. Because the catch returns JSON instead, a
        /// caller loading this into the page gets error text rather than markup when listing fails.
        /// </summary>
        public ActionResult Lista()
        {
            ColoniaBL oColoniaBL = new ColoniaBL();
            List<Colonia> lstColonia = new List<Colonia>();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");

            if (oAcceso.Bit_Admin_Gral)
            {
                ViewBag.Administrador = 1;
            }
            else
            {
                ViewBag.Administrador = 0;
            }
            // Set before the try, so the view has the colony name even though the list itself
            // comes from the business layer.
            ViewBag.Nom_Colonia = oAcceso.Nom_Colonia;

            try
            {
                lstColonia = oColoniaBL.Listar(oAcceso);

                return PartialView(lstColonia);
            }
            catch (System.Exception ex)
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
        /// Unlike the other pages, the Administrador flag here comes from Bit_Admin_Col, the
        /// colony-level administrator bit, not the general one.
        /// </summary>
        public ActionResult Pantalla_Directorio()
        {
            Acceso oAcceso = SessionHelper.DatosEntrada();

            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");

            if (oAcceso.Bit_Admin_Col)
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
        /// Returns the directory partial, filtered by valSearch and ordered by val; val is the sort
        /// key echoed back from the view, and ID is not read.
        /// </summary>
        public ActionResult Directorio(string val, string valSearch, string ID)
        {
            // CurrentSort keeps the raw requested key, which may be null or "Id". ViewBag.Order,
            // set further down, keeps the normalised key, so for val null the view sees
            // CurrentSort null and Order "Nombre".
            ViewBag.CurrentSort = val;
            ViewBag.Buscar = valSearch;
            ColoniaBL oColoniaBL = new ColoniaBL();
            List<Directorio> lstDirectorio = new List<Directorio>();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            if (oAcceso == null)
                return RedirectToAction("Index", "Acceso");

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
                lstDirectorio = oColoniaBL.Directorio(oAcceso);


                // The match is a case-sensitive substring test on name, outside number, apartment
                // number or street; for example "12" matches No_Externo 112 and No_Dpto 12 alike.
                // If any of those properties is null on a row, the call throws and the catch below
                // returns JSON.
                if (!String.IsNullOrEmpty(valSearch))
                {
                    List<Directorio> lst = lstDirectorio.FindAll(x => x.Nombre.Contains(valSearch)
                                          || x.No_Externo.ToString().Contains(valSearch)
                                          || x.No_Dpto.ToString().Contains(valSearch)
                                          || x.Calle.ToString().Contains(valSearch)
                                         );
                    lstDirectorio = lst;
                }

                // A missing key or "Id" falls back to ascending by name, so the first load is
                // sorted alphabetically.
                if (val == "Id" || string.IsNullOrEmpty(val))
                {
                    val = "Nombre";
                }


                switch (val)
                {
                    case "Nombre":
                        //                Ascending order
                        lstDirectorio = (lstDirectorio.OrderBy(c => c.Nombre)).ToList();
                        break;
                    case "NombreDesc":
                        //                Descending order
                        lstDirectorio = (lstDirectorio.OrderByDescending(c => c.Nombre)).ToList();
                        break;
                    // Location sorting depends on the colony type: type 1 orders by outside number
                    // and type 2 by apartment number. For any other type neither branch runs and
                    // the filtered list keeps the order the business layer returned.
                    case "Ubicacion":
                        if (oAcceso.Id_TipoColonia== 1)
                            lstDirectorio = (lstDirectorio.OrderBy(c => c.No_Externo)).ToList();
                        if (oAcceso.Id_TipoColonia == 2)
                            lstDirectorio = (lstDirectorio.OrderBy(c => c.No_Dpto)).ToList();
                        break;
                    case "UbicacionDesc":
                        if (oAcceso.Id_TipoColonia == 1)
                            lstDirectorio = (lstDirectorio.OrderByDescending(c => c.No_Externo)).ToList();
                        if (oAcceso.Id_TipoColonia == 2)
                            lstDirectorio = (lstDirectorio.OrderByDescending(c => c.No_Dpto)).ToList();
                        break;
                    // For type 2 colonies the "Calle" column orders by floor (No_Piso) instead of
                    // street. For example, val "CalleDesc" with Id_TipoColonia 2 gives floors in
                    // descending order.
                    case "Calle":
                        if (oAcceso.Id_TipoColonia == 1)
                            lstDirectorio = (lstDirectorio.OrderBy(c => c.Calle)).ToList();
                        if (oAcceso.Id_TipoColonia == 2)
                            lstDirectorio = (lstDirectorio.OrderBy(c => c.No_Piso)).ToList();
                        break;
                    case "CalleDesc":
                        //                Descending order
                        if (oAcceso.Id_TipoColonia == 1)
                            lstDirectorio = (lstDirectorio.OrderByDescending(c => c.Calle)).ToList();
                        if (oAcceso.Id_TipoColonia == 2)
                            lstDirectorio = (lstDirectorio.OrderByDescending(c => c.No_Piso)).ToList();
                        break;
                    // An unknown key leaves the list unsorted, but it is still written to
                    // ViewBag.Order as given.
                    default:
                        break;
                }



                ViewBag.Order = val;
                return PartialView(lstDirectorio);
            }
            catch (System.Exception ex)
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
        /// Returns the colony-type options for a dropdown as a JSON array of Combo rows. There is
        /// no session redirect here; whatever DatosEntrada returns goes straight to the business
        /// layer.
        /// </summary>
        public JsonResult Combo_Tipo_Colonia()
        {
            ComboBL comboBL = new ComboBL();


            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();

                List<Combo> Rows = comboBL.Listar_Tipo_Colonia(oAcceso);

                return Json(Rows, JsonRequestBehavior.AllowGet);



            }
            catch (System.Exception ex)
            {
                return Json(new Response()
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = -1
                }, JsonRequestBehavior.AllowGet);
            }

        }

        public JsonResult Datos_Colonia(string Id_Colonia)
        {
            ColoniaBL oColoniaBL = new ColoniaBL();
            List<Colonia> lstColonia = new List<Colonia>();
            try
            {
                Acceso oAcceso = SessionHelper.DatosEntrada();
                // Convert.ToInt32 turns a null Id_Colonia into 0. Non-numeric text throws
                // FormatException, which the catch reports as a JSON failure.
                int _id = Convert.ToInt32(Id_Colonia);

                lstColonia = oColoniaBL.Dato_Colonia(oAcceso, _id);

                // The result is serialised as a list, even when a single colony is expected, so
                // the client reads the first element.
                return Json(lstColonia, JsonRequestBehavior.AllowGet);



            }
            catch (System.Exception ex)
            {
                return Json(new Response()
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = -1
                }, JsonRequestBehavior.AllowGet);
            }

        }


        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            // The configured folder is treated as app-relative by prefixing "~", so MapPath
            // resolves it under the site root. The lookup happens before the try block.
            string ruta = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string no_archivo = "";

            try
            {
                // Each posted file is saved under its own name from ToolsHelper.NombreArchivo with
                // a "Colonia_" prefix, but no_archivo is overwritten on each pass. Only the last
                // file's name reaches the response, and an empty array returns an empty name.
                foreach (HttpPostedFileBase postedFile in file)
                {
                    string path = Server.MapPath(ruta);

                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    no_archivo = ToolsHelper.NombreArchivo("Colonia_", postedFile.FileName);
                    postedFile.SaveAs(path + no_archivo);

                }
                

            }
            catch (System.Exception ex)
            {

                return Json(new Response()
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = -1
                }, JsonRequestBehavior.AllowGet);

            }


            // This success JSON uses a different shape (result, name) from the Response object
            // used for errors, so the client must tell them apart.
            return Json(new { result = true, name = no_archivo });
        }

        /// <summary>
        /// Same flow as FileUpload, but the names get a "Foto_Col_" prefix so photos can be told
        /// apart from other colony images in the shared folder.
        /// </summary>
        [HttpPost]
        public ActionResult FotoFileUpload(HttpPostedFileBase[] file)
        {
            string ruta = "~" + ConfigurationManager.AppSettings["Archivo_Imagen"].ToString();
            string no_archivo = "";

            try
            {
                foreach (HttpPostedFileBase postedFile in file)
                {
                    string path = Server.MapPath(ruta);

                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    no_archivo = ToolsHelper.NombreArchivo("Foto_Col_", postedFile.FileName);
                    postedFile.SaveAs(path + no_archivo);

                }


            }
            catch (System.Exception ex)
            {

                return Json(new Response()
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = -1
                }, JsonRequestBehavior.AllowGet);

            }


            return Json(new { result = true, name = no_archivo });
        }
        /// <summary>
        /// GET overloads of Add, Modify and Delete only render their views; the data work happens
        /// in the POST overloads below.
        /// </summary>
        public ActionResult Add()
        {

            return View();
        }

        [HttpPost]
        public ActionResult Add(Colonia oColonia)
        {
            ColoniaBL oColoniaBL = new ColoniaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            // Id starts at -1 and stays there unless the business call reports success, when it
            // becomes 0. Clients can therefore test Id, as well as IsSuccess, against 0.
            int id = -1;
            string Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean Ok = false;
            try
            {

                Ok = oColoniaBL.Registrar(oAcceso, oColonia);



            }
            catch (System.Exception ex)
            {

                // An exception skips the success message and reports its own text with Id -1. A
                // false return without an exception instead falls through to the generic retry
                // message.
                return Json(new Response()
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = id
                }, JsonRequestBehavior.AllowGet);

            }
            if (Ok)
            {
                Mensaje = "Se ingreso la información";
                id = 0;
            }

            return Json(new Response()
            {
                IsSuccess = Ok,
                Message = Mensaje,
                Id = id
            }, JsonRequestBehavior.AllowGet);


        }


        public ActionResult Modify()
        {

            return View();
        }

        [HttpPost]
        public ActionResult Modify(Colonia oColonia)
        {
            ColoniaBL oColoniaBL = new ColoniaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int id = -1;
            string Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean Ok = false;
            try
            {

                // Same contract as Add: success gives IsSuccess true and Id 0, a false return
                // gives the generic message with Id -1, and an exception gives its own message.
                Ok = oColoniaBL.Actualizar(oAcceso, oColonia);


            }
            catch (System.Exception ex)
            {

                return Json(new Response()
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = id
                }, JsonRequestBehavior.AllowGet);

            }

            if (Ok)
            {
                Mensaje = "Se actualizó la información";
                id = 0;
            }

            return Json(new Response()
            {
                IsSuccess = Ok,
                Message = Mensaje,
                Id = id
            }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Delete()
        {

            return View();
        }

        [HttpPost]
        public ActionResult Delete(string Id_Colonia)
        {
            ColoniaBL oColoniaBL = new ColoniaBL();
            Acceso oAcceso = SessionHelper.DatosEntrada();

            int id = -1;
            string Mensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean Ok = false;
            try
            {
                // A null Id_Colonia converts to 0, so it takes the not-found branch below without
                // calling the business layer.
                int _id = Convert.ToInt32(Id_Colonia);
                // Only positive ids reach Eliminar. For example, "0" or "-3" returns IsSuccess
                // false with the "No existe" message and Id -1.
                if (_id > 0)
                {
                    Ok = oColoniaBL.Eliminar(oAcceso, _id);
                    if (Ok)
                    {
                        Mensaje = "Se actualizó la información";
                        id = 0;
                    }
                }
                else
                {
                    Mensaje = "No existe la información a eliminar";
                }


            }
            catch (System.Exception ex)
            {

                return Json(new Response()
                {
                    IsSuccess = false,
                    Message = ex.Message,
                    Id = id
                }, JsonRequestBehavior.AllowGet);

            }

            // Reached on both branches; Ok stays false unless Eliminar succeeded.
            return Json(new Response()
            {
                IsSuccess = Ok,
                Message = Mensaje,
                Id = id
            }, JsonRequestBehavior.AllowGet);
        }
    }
}
