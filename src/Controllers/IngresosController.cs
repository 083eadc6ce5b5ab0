/*
 * Serves the income screen: Index renders the page, and ListaIngresos returns a partial list. That
 * list holds all income when the search text is empty, and otherwise the matches from Buscar.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using zallaza.Models;
using zallaza.BussinesLogic;


namespace zallaza.Controllers
{
    public class IngresosController : Controller
    {
        // GET: Ingresos
        public ActionResult Index()
        {
            return View();
        }

       

        public ActionResult ListaIngresos(string val, string valSearch)
        {
            ViewBag.Buscar = valSearch;

            IngresosBL OIngresoBL = new IngresosBL();
            List<Ingreso> ListaIngreso = new List<Ingreso>();

            if (String.IsNullOrEmpty(valSearch))
                ListaIngreso = OIngresoBL.Listar();
            else
                ListaIngreso = OIngresoBL.Buscar(valSearch);
            

            // The sort value is only passed on to the view; the list is not reordered here.
            ViewBag.Order = val;

            return PartialView(ListaIngreso);
        }



        
    }
}
