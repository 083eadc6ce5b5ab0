/*
 * Shows the QR reading screen only when SessionHelper returns session data; a null result sends
 * the user to the Acceso Index action instead.
 */
using System;
using System.Web;
using System.Web.Mvc;
using zallaza.Models;
using zallaza.BussinesLogic;
using zallaza.Helpers;

namespace zallaza.Controllers
{
    public class LeerQRController : Controller
    {
        // GET: LeerQR
        public ActionResult PantallaLeerQR()
        {
            Acceso OAcceso = SessionHelper.DatosEntrada();

            //Validar si hay autenticación del usuario
            if (OAcceso == null)
                return RedirectToAction("Index", "Acceso");


            return View();
        }
    }
}
