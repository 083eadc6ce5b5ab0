using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using zallaza.BussinesLogic;
using zallaza.Helpers;
using zallaza.Models;
using static zallaza.BussinesLogic.TransferenciasBL;


namespace zallaza.Controllers
{
    public class TransferenciasController : Controller
    {

        // GET: Transferencias
        public ActionResult Index()
        {
            return View();
        }


        public ActionResult ListaTransferencias(string val, string valSearch)
        {
            ViewBag.Buscar = valSearch;

            TransferenciasBL metodos = new TransferenciasBL();
            List<Transferencia> data = new List<Transferencia>();
            if (string.IsNullOrEmpty(valSearch))
                data = metodos.Listar();
            else
                data = metodos.Buscar(valSearch);


            ViewBag.Order = val;

            return PartialView(data);
        }

    }
}
