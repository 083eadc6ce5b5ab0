/*
 * Shows the transfers page and renders the transfer list as a partial view through
 * TransferenciasBL, in full or filtered by search text, without reading the session.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using zallaza.BussinesLogic;
using zallaza.Helpers;
using zallaza.Models;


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

            TransferenciasBL OTransferenciaBL = new TransferenciasBL();
            List<Transferencia> ListaTransferencia = new List<Transferencia>();
            // A null or empty valSearch calls Listar; any other text goes to Buscar.
            if (string.IsNullOrEmpty(valSearch))
                ListaTransferencia = OTransferenciaBL.Listar();
            else
                ListaTransferencia = OTransferenciaBL.Buscar(valSearch);


            // val takes no part in the query here; it only reaches the view through ViewBag.Order.
            ViewBag.Order = val;

            return PartialView(ListaTransferencia);
        }

    }
}
