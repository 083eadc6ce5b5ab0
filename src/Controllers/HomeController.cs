/*
 * Loads the user list from UsuariosBL and passes it as the Index view's model; the controller
 * carries the Autenticado attribute.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using zallaza.BussinesLogic;
using zallaza.Models;

namespace zallaza.Controllers
{
    [zallaza.Attributes.Autenticado]

    public class HomeController : Controller
    {
        // GET: Home
        public ActionResult Index()
        {
            UsuariosBL usuariosBL = new UsuariosBL();

            List<Usuarios> usuarios = usuariosBL.Listar();
            return View(usuarios);
        }
    }
}
