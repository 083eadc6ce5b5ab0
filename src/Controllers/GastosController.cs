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
            GastosBL OProyectoBL = new GastosBL();
            List<Gasto> ListaProyecto = new List<Gasto>();

            if (string.IsNullOrEmpty(IdGasto))
            {
                ViewBag.Buscar = valSearch;

                if (String.IsNullOrEmpty(valSearch))
                    ListaProyecto = OProyectoBL.Listar();
                else
                    ListaProyecto = OProyectoBL.Buscar(valSearch);

                ViewBag.Order = val;
                
            } else 
            {
                ViewBag.BuscarId = IdGasto;
                Int32 IdGasto1 = Convert.ToInt32(IdGasto);
                ListaProyecto = OProyectoBL.DatosGasto(IdGasto1);
                ViewBag.Order = IdGasto;
   
            }

            
            
            
            
            return PartialView(ListaProyecto);
        }


        public JsonResult BuscarPorId(string IdGasto)
        {
            GastosBL OProyectoBL = new GastosBL();
            List<Gasto> ListaProyecto = new List<Gasto>();
            
                Int32 IdGasto1 = Convert.ToInt32(IdGasto);
                ListaProyecto = OProyectoBL.DatosGasto(IdGasto1);
                

            return Json(ListaProyecto, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Add()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Add(Gasto oGasto)
        {

            GastosBL OProyectoBL = new GastosBL();
            Int32 id = 0;

            string strMensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean correcto = false;

            if (oGasto.IdGasto > 0)
            {

                id = oGasto.IdGasto;
                Gasto OModelProyecto = oGasto;

                Boolean rptaActualiza = OProyectoBL.Actualizar(new Gasto
                {
                    IdGasto = OModelProyecto.IdGasto,
                    Nom_Cuenta = OModelProyecto.Nom_Cuenta,
                    Año = OModelProyecto.Año,
                    Mes = OModelProyecto.Mes,
                    Día = OModelProyecto.Día,
                    Concepto = OModelProyecto.Concepto,
                    Importe = OModelProyecto.Importe,
                    Nota = OModelProyecto.Nota,
                    IdSubTransaccion = OModelProyecto.IdSubTransaccion
                });
                
                
                if (rptaActualiza == true)
                {
                    correcto = true;
                    strMensaje = "Se actualizo el gasto";
                }
            } else {

                Boolean rptaRegistro = OProyectoBL.Registrar(new Gasto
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


            return Json(new Response { IsSuccess = correcto, Message = strMensaje, Id = id }, JsonRequestBehavior.AllowGet);
            
        }

        public ActionResult Modify()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Modify(Gasto oGasto)
        {

            GastosBL OProyectoBL = new GastosBL();
            Int32 id = 0;

            string strMensaje = "No se pudo actualizar la información, intentelo más tarde";
            Boolean correcto = false;

            if (oGasto.IdGasto > 0)
            {

                id = oGasto.IdGasto;
                Gasto OModelProyecto = oGasto;

                Boolean rptaActualiza = OProyectoBL.Actualizar(new Gasto
                {
                    IdGasto = OModelProyecto.IdGasto,
                    Nom_Cuenta = OModelProyecto.Nom_Cuenta,
                    Año = OModelProyecto.Año,
                    Mes = OModelProyecto.Mes,
                    Día = OModelProyecto.Día,
                    Concepto = OModelProyecto.Concepto,
                    Importe = OModelProyecto.Importe,
                    Nota = OModelProyecto.Nota,
                    IdSubTransaccion = OModelProyecto.IdSubTransaccion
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

            GastosBL OProyectoBL = new GastosBL();
            Int32 id = 0;

            string strMensaje = "No se pudo eliminar la información, intentelo más tarde";
            Boolean correcto = false;

            if (Convert.ToInt32(IdGasto) > 0)
            {

                id = Convert.ToInt32(IdGasto);

                Boolean rptaActualiza = OProyectoBL.Eliminar(new Gasto
                {
                    IdGasto = id
                });


                if (rptaActualiza == true)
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

        public JsonResult Listar_Año()
        {
            GastosBL OProyectosBL = new GastosBL();
            List<Combo> ListaCombo = new List<Combo>();

            ListaCombo = OProyectosBL.ListarAño();
                  
            return Json(ListaCombo, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Listar_Mes()
        {
            GastosBL OProyectosBL = new GastosBL();
            List<Combo> ListaCombo = new List<Combo>();

            ListaCombo = OProyectosBL.ListarMes();

            return Json(ListaCombo, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Listar_Dia(string IdMes)
        {
            GastosBL OProyectosBL = new GastosBL();
            List<Combo> ListaCombo = new List<Combo>();

            ListaCombo = OProyectosBL.ListarDia(IdMes);

            return Json(ListaCombo, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Listar_Gasto()
        {
            GastosBL OProyectosBL = new GastosBL();
            List<Combo> ListaCombo = new List<Combo>();

            ListaCombo = OProyectosBL.ListarTipoGasto();

            return Json(ListaCombo, JsonRequestBehavior.AllowGet);
        }

        public JsonResult Listar_Cuenta()
        {
            GastosBL OProyectosBL = new GastosBL();
            List<Combo> ListaCombo = new List<Combo>();

            ListaCombo = OProyectosBL.ListarCuentas();

            return Json(ListaCombo, JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        public ActionResult FileUpload(HttpPostedFileBase[] file)
        {
            string fileName = "";
            GastosBL OProyectosBL = new GastosBL();
            ExcelHelper OExcelHelper = new ExcelHelper();
            


            try
            {

                //Insertar encabezado
                Int32 IdFolioCarga = OProyectosBL.FolioCarga();

                //Insertar Archivo
                foreach (var fileupload in file)
                {
                    //Obtiene ruta física del servidor
                    var ruta = Server.MapPath("~/Uploads/");

                    //Valida si existe directorio uploads de lo contrario lo crea
                    if (!System.IO.Directory.Exists(ruta))
                    {
                        System.IO.Directory.CreateDirectory(ruta);
                    }

                    //Asigna nombre del archivo
                    fileName = ToolsHelper.NombreArchivo(System.IO.Path.GetFileName(fileupload.FileName) + "_Quinela_", fileupload.FileName, false);

                    //Guarda el archivo
                    fileupload.SaveAs(ruta + fileName);

                    //Insertar encabezado de archivo
                    OProyectosBL.InsertaEncabezado(IdFolioCarga,ruta + fileName);

                    //Obtiene datos de archivo
                    DataSet dscomp = OExcelHelper.Contenido_Archivo(ruta + fileName);

                    //Inserta detalles del archivo
                    OProyectosBL.InsertaDetalle(IdFolioCarga, dscomp);


                } //foreach (var fileupload in file)
            } //try
            catch (Exception ex)
            {
                return Json(new { success = false, message = ex.Message });
            }
            return Json(new { success = true, message = fileName });
        }


        public JsonResult Listar_FolioCarga()
        {
            GastosBL OProyectosBL = new GastosBL();
            List<Combo> ListaCombo = new List<Combo>();

            ListaCombo = OProyectosBL.ListarFolioCarga();

            return Json(ListaCombo, JsonRequestBehavior.AllowGet);
        }

        public ActionResult ListaQuinela(string Folio)
        {
            GastosBL OProyectoBL = new GastosBL();
            List<Quinela> ListaQuinela = new List<Quinela>();

                ViewBag.BuscarId = Folio;
                Int32 Folio1 = Convert.ToInt32(Folio);
                ListaQuinela = OProyectoBL.ListaQuinela(Folio1);
                ViewBag.Order = Folio;





            return PartialView(ListaQuinela);
        }

        public ActionResult ListaCargaQuinela()
        {
            GastosBL OProyectoBL = new GastosBL();
            List<ListaCarga> ListaCarga = new List<ListaCarga>();

            ListaCarga = OProyectoBL.ListaCargaQuinela();

            return PartialView(ListaCarga);
        }

        public JsonResult ProcesarCarga(string FolioCarga)
        {

            GastosBL OProyectoBL = new GastosBL();
            Int32 id = 0;

            string strMensaje = "No se pudo procesar la información, intentelo más tarde";
            Boolean correcto = false;

            if (Convert.ToInt32(FolioCarga) > 0)
            {

                id = Convert.ToInt32(FolioCarga);

                Boolean rptaActualiza = OProyectoBL.ProcesarCarga(new ListaCarga
                {
                    Id_Fol_Carga = id
                });


                if (rptaActualiza == true)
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
