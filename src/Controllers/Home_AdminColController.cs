/*
 * Builds the admin home for the session user. With no session data it redirects to the Acceso
 * Index action; otherwise it stores payment progress and expense-versus-income figures for the
 * current year and month in ViewBag.
 */
using zallaza.BussinesLogic;
using zallaza.Helpers;
using System;
using System.Web;
using System.Web.Mvc;

namespace zallaza.Controllers
{
    public class Home_AdminColController : Controller
    {
        // GET: Home_AdminCol
        public ActionResult Index()
        {
            var _Usuario = SessionHelper.DatosEntrada();
            if (_Usuario == null)
                return RedirectToAction("Index", "Acceso");

            ConsultaBL _Datos = new ConsultaBL();
            ViewBag.Avance_Pagos = _Datos.Avance_Pagos(_Usuario, DateTime.Now.Year, DateTime.Now.Month);
            ViewBag.Gasto_vs_Ingreso = _Datos.Gasto_vs_Ingreso(_Usuario, DateTime.Now.Year, DateTime.Now.Month);
            return View();
        }
    }
}
