/*
 * Renders the default Index view for this area with no model or data.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace zallaza.Controllers
{
    public class Home_ResidenteController : Controller
    {
        // GET: Home_Residente
        public ActionResult Index()
        {


           
            return View();
        }
    }
}
