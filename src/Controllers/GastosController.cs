/*
 * Serves the expense screens: plain view actions, a partial-view list with search or lookup by id,
 * JSON endpoints for insert, update and delete, the combo lists, and spreadsheet uploads grouped
 * into load folios. Every data action builds its own GastosBL, and no state is shared between
 * calls. Write actions start with IsSuccess false and a failure message, and switch both only when
 * the business call returns true. FileUpload creates the folio number that ListaQuinela and
 * ProcesarCarga later take as input.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using zallaza.Models;
using zallaza.BussinesLogic;
using System.Data;
using zallaza.Helpers;


namespace zallaza.Controllers
{
    public class GastosController : Controller
    {
        // GET: Gastos
        public ActionResult Index()
        {

            return View();
        }

        public ActionResult VistaCombos()
        {

            return View(); 
        }

        public ActionResult VistaCargaArchivo()
        {
            return View();
        }

        public ActionResult VistaCargaQuinela()
        {
            return View();
        }

        public ActionResult ProbarCodigo()
        {
            return View();
        }

        public ActionResult ListaGastos(string val, string valSearch, string IdGasto)
        {
            GastosBL OGastoBL = new GastosBL();
            List<Gasto> ListaGasto = new List<Gasto>();

            // A non-empty IdGasto takes priority. The search text and sort value are then ignored,
            // and the list comes from DatosGasto for that single id.
            if (string.IsNullOrEmpty(IdGasto))
            {
                ViewBag.Buscar = valSearch;

                if (String.IsNullOrEmpty(valSearch))
                    ListaGasto = OGastoBL.Listar();
                else
                    ListaGasto = OGastoBL.Buscar(valSearch);

                // The sort value is only echoed to the view through ViewBag; no ordering happens
                // in this action.
                ViewBag.Order = val;
                
            } else 
            {
                ViewBag.BuscarId = IdGasto;
                // Convert.ToInt32 throws FormatException for non-numeric text such as "abc", and
                // nothing here catches it.
                ListaGasto = OGastoBL.DatosGasto(Convert.ToInt32(IdGasto));
                // In this branch Order receives the id, so the view sees the id where it otherwise
                // sees the sort value.
                ViewBag.Order = IdGasto;
   
            }

            
            
            
            
            return PartialView(ListaGasto);
        }


        public JsonResult BuscarPorId(string IdGasto)
        {
            GastosBL OGastoBL = new GastosBL();
            List<Gasto> ListaGasto = new List<Gasto>();
            
                // A null IdGasto converts to 0, so DatosGasto is asked for id 0 instead of the
                // call failing; non-numeric text throws.
                ListaGasto = OGastoBL.DatosGasto(Convert.ToInt32(IdGasto));
                

            // AllowGet is needed because MVC's Json result refuses GET requests by default.
            return Json(ListaGasto, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Add()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Add(Gasto oGasto)
        {

            GastosBL OGastoBL = new GastosBL();
            Int32 id = 0;

            string strMensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean correcto = false;

            // Any IdGasto above zero means update, and zero or below means insert. For example,
            // IdGasto 5 updates row 5 and returns Id 5, while IdGasto 0 inserts and returns Id 0,
            // because id is set only on the update path.
            if (oGasto.IdGasto > 0)
            {

                id = oGasto.IdGasto;

                // Fecha and Fec_Movto are not set on this object and keep their defaults; only the
                // fields listed here reach Actualizar.
                Boolean rptaActualiza = OGastoBL.Actualizar(new Gasto
                {
                    IdGasto = oGasto.IdGasto,
                    Nom_Cuenta = oGasto.Nom_Cuenta,
                    Año = oGasto.Año,
                    Mes = oGasto.Mes,
                    Día = oGasto.Día,
                    Concepto = oGasto.Concepto,
                    Importe = oGasto.Importe,
                    Nota = oGasto.Nota,
                    IdSubTransaccion = oGasto.IdSubTransaccion
                });
                
                
                if (rptaActualiza == true)
                {
                    correcto = true;
                    strMensaje = "Se actualizo el gasto";
                }
            } else {

                // IdGasto is forced to 0 for inserts, and Fec_Movto is filled from the same Fecha
                // value.
                Boolean rptaRegistro = OGastoBL.Registrar(new Gasto
                {
                    IdGasto = 0,
                    Nom_Cuenta = oGasto.Nom_Cuenta,
                    Año = oGasto.Año,
                    Mes = oGasto.Mes,
                    Día = oGasto.Día,
                    Fecha = oGasto.Fecha,
                    Concepto = oGasto.Concepto,
                    Importe = oGasto.Importe,
                    Nota = oGasto.Nota,
                    Fec_Movto = oGasto.Fecha,
                    IdSubTransaccion = oGasto.IdSubTransaccion
                });


                if (rptaRegistro == true)
                {
                    correcto = true;
                    strMensaje = "Se agrego el gasto correctamente";
                }

            }


            // The POST answers with JSON rather than a view, so the caller reads IsSuccess and
            // Message to decide what to show.
            return Json(new Response { IsSuccess = correcto, Message = strMensaje, Id = id }, JsonRequestBehavior.AllowGet);
            
        }

        public ActionResult Modify()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Modify(Gasto oGasto)
        {

            GastosBL OGastoBL = new GastosBL();
            Int32 id = 0;

            string strMensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean correcto = false;

            // Unlike Add, an id of zero or less is not turned into an insert. It returns failure
            // with the not-found message and Id 0.
            if (oGasto.IdGasto > 0)
            {

                id = oGasto.IdGasto;

                Boolean rptaActualiza = OGastoBL.Actualizar(new Gasto
                {
                    IdGasto = oGasto.IdGasto,
                    Nom_Cuenta = oGasto.Nom_Cuenta,
                    Año = oGasto.Año,
                    Mes = oGasto.Mes,
                    Día = oGasto.Día,
                    Concepto = oGasto.Concepto,
                    Importe = oGasto.Importe,
                    Nota = oGasto.Nota,
                    IdSubTransaccion = oGasto.IdSubTransaccion
                });

                if (rptaActualiza == true)
                {
                    correcto = true;
                    strMensaje = "Se actualizo el gasto";
                }
            }
            else
            {
                strMensaje = "No existe el gasto a modificar";

            }

            return Json(new Response { IsSuccess = correcto, Message = strMensaje, Id = id }, JsonRequestBehavior.AllowGet);

        }

        [HttpPost]
        public JsonResult Delete(string IdGasto)
        {

            GastosBL OGastoBL = new GastosBL();
            Int32 id = 0;

            string strMensaje = "No se pudo eliminar la información, intentelo más tarde";
            Boolean correcto = false;

            // A null IdGasto converts to 0 and lands in the not-found branch, while non-numeric
            // text throws FormatException before either branch runs.
            if (Convert.ToInt32(IdGasto) > 0)
            {

                id = Convert.ToInt32(IdGasto);

                // Only IdGasto is set on the object handed to Eliminar; every other field keeps
                // its default.
                Boolean rptaElimina = OGastoBL.Eliminar(new Gasto
                {
                    IdGasto = id
                });


                if (rptaElimina == true)
                {
                    correcto = true;
                    strMensaje = "Se elimino el gasto";
                }
            }
            else
            {
                strMensaje = "No existe el gasto a eliminar";

            }

            return Json(new Response { IsSuccess = correcto, Message = strMensaje, Id = id }, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// Each combo endpoint returns the business layer's Combo list as JSON with AllowGet, so a
        /// dropdown can load it with a GET request.
        /// </summary>
        public JsonResult Listar_Año()
        {
            GastosBL OGastoBL = new GastosBL();
            List<Combo> ListaCombo = new List<Combo>();

            ListaCombo = OGastoBL.ListarAño();
                  
            return Json(ListaCombo, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Listar_Mes()
        {
            GastosBL OGastoBL = new GastosBL();
            List<Combo> ListaCombo = new List<Combo>();

            ListaCombo = OGastoBL.ListarMes();

            return Json(ListaCombo, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Listar_Dia(string IdMes)
        {
            GastosBL OGastoBL = new GastosBL();
            List<Combo> ListaCombo = new List<Combo>();

            // IdMes is passed on as text without conversion, so how it is read is left entirely to
            // ListarDia.
            ListaCombo = OGastoBL.ListarDia(IdMes);

            return Json(ListaCombo, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Listar_Gasto()
        {
            GastosBL OGastoBL = new GastosBL();
            List<Combo> ListaCombo = new List<Combo>();

            ListaCombo = OGastoBL.ListarTipoGasto();

            return Json(ListaCombo, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Listar_Cuenta()
        {
            GastosBL OGastoBL = new GastosBL();
            List<Combo> ListaCombo = new List<Combo>();

            ListaCombo = OGastoBL.ListarCuentas();

            return Json(ListaCombo, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Saves each posted file under ~/Uploads, records it under one load folio, and stores its
        /// spreadsheet content as detail rows of that folio.
        /// </summary>
        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            string fileName = "";
            GastosBL OGastoBL = new GastosBL();
            ExcelHelper OExcelHelper = new ExcelHelper();
            


            // The folio number is requested once, before the loop, so every file in this request
            // is recorded under the same folio.
            try
            {

                //Insertar encabezado
                Int32 IdFolioCarga = OGastoBL.FolioCarga();

                //Insertar Archivo
                foreach (var fileupload in file)
                {
                    //Obtiene ruta física del servidor
                    var ruta = Server.MapPath("~/Uploads/");

                    //Valida si existe directorio uploads de lo contrario lo crea
                    if (!System.IO.Directory.Exists(ruta))
                    {
                        // The folder is created on the first upload; later uploads find it and
                        // skip this step.
                        System.IO.Directory.CreateDirectory(ruta);
                    }

                    //Asigna nombre del archivo
                    fileName = ToolsHelper.NombreArchivo(System.IO.Path.GetFileName(fileupload.FileName) + "_Quinela_", fileupload.FileName, false);

                    //Guarda el archivo
                    fileupload.SaveAs(ruta + fileName);

                    //Insertar encabezado de archivo
                    OGastoBL.InsertaEncabezado(IdFolioCarga,ruta + fileName);

                    //Obtiene datos de archivo
                    DataSet dscomp = OExcelHelper.Contenido_Archivo(ruta + fileName);

                    //Inserta detalles del archivo
                    OGastoBL.InsertaDetalle(IdFolioCarga, dscomp);


                } //foreach (var fileupload in file)
            } //try
            catch (Exception ex)
            {
                // Any exception from saving, reading or inserting ends the request with success
                // false and the exception text. Files saved earlier in the loop stay on disk. A
                // null file array also ends up here, because the foreach throws on it.
                return Json(new { success = false, message = ex.Message });
            }
            // On success the message holds only the name of the last saved file; with an empty
            // array it is the empty string.
            return Json(new { success = true, message = fileName });
        }


        public JsonResult Listar_FolioCarga()
        {
            GastosBL OGastoBL = new GastosBL();
            List<Combo> ListaCombo = new List<Combo>();

            ListaCombo = OGastoBL.ListarFolioCarga();

            return Json(ListaCombo, JsonRequestBehavior.AllowGet);
        }

        public ActionResult ListaQuinela(string Folio)
        {
            GastosBL OGastoBL = new GastosBL();
            List<Quinela> ListaQuinela = new List<Quinela>();

                // Both BuscarId and Order receive the folio, the same pattern as the id branch of
                // ListaGastos.
                ViewBag.BuscarId = Folio;
                // Folio converts like the expense ids: null gives 0, and non-numeric text throws.
                ListaQuinela = OGastoBL.ListaQuinela(Convert.ToInt32(Folio));
                ViewBag.Order = Folio;





            return PartialView(ListaQuinela);
        }

        public ActionResult ListaCargaQuinela()
        {
            GastosBL OGastoBL = new GastosBL();
            List<ListaCarga> ListaCarga = new List<ListaCarga>();

            // The list from ListaCargaQuinela goes straight to the partial view, with no filtering
            // here.
            ListaCarga = OGastoBL.ListaCargaQuinela();

            return PartialView(ListaCarga);
        }

        public JsonResult ProcesarCarga(string FolioCarga)
        {

            GastosBL OGastoBL = new GastosBL();
            Int32 id = 0;

            string strMensaje = "No se pudo procesar la información, intentelo más tarde";
            Boolean correcto = false;

            // The folio must convert to a positive number. For example, "12" processes folio 12
            // and returns Id 12, while null or "0" returns the not-found message with Id 0.
            if (Convert.ToInt32(FolioCarga) > 0)
            {

                id = Convert.ToInt32(FolioCarga);

                // Only Id_Fol_Carga is filled in, so ProcesarCarga receives nothing else about the
                // folio.
                Boolean rptaProcesa = OGastoBL.ProcesarCarga(new ListaCarga
                {
                    Id_Fol_Carga = id
                });


                if (rptaProcesa == true)
                {
                    correcto = true;
                    strMensaje = "Se proceso el folio";
                }
            }
            else
            {
                strMensaje = "No existe el folio de carga a procesar";

            }

            return Json(new Response { IsSuccess = correcto, Message = strMensaje, Id = id }, JsonRequestBehavior.AllowGet);

        }

    }
}
