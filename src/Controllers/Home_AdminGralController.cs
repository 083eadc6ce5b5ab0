/*
 * Renders the default Index view for this area with no model or data.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace zallaza.Controllers
{
    public class Home_AdminGralController : Controller
    {
        // GET: Home_AdminGral
        public ActionResult Index()
        {


           
            return View();
        }
    }
}
