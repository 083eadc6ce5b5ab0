/*
 * Each action answers a GET request by returning the view that shares its name, with no model,
 * session check or data loading. Any list these pages show has to be fetched by the views
 * themselves.
 */
using ClosedXML.Excel;
using zallaza.BussinesLogic;
using zallaza.Helpers;
using zallaza.Models;
using System;
using System.Web;
using System.Web.Mvc;

namespace zallaza.Controllers
{
    /// <summary>
    /// None of the actions takes parameters. A new page here only needs an action returning View()
    /// and a view file with the same name.
    /// </summary>
    public class AC_TareasController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult Menu_Ingreso_Gasto()
        {
            return View();
        }

        public ActionResult Lista_Registro_Cuotas()
        {
            return View();
        }

        public ActionResult Lista_Autoriza_Cuotas()
        {
            return View();
        }

        public ActionResult Lista_Cargos_Extraordinarios()
        {
            return View();
        }

        public ActionResult Lista_Registro_Gastos()
        {
            return View();
        }

        public ActionResult Lista_Registro_CajaChica()
        {
            return View();
        }        

        public ActionResult Lista_Registro_Factura_PagosPendientes()
        {
            return View();
        }

        public ActionResult Lista_Comunicacion()
        {
            return View();
        }

        public ActionResult Lista_Actualizacion_Directorio()
        {
            return View();
        }

        public ActionResult Lista_Confirmacion_Usuarios()
        {
            return View();
        }

    }
}
