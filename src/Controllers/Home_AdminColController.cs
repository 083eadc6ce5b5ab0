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


           
            return View();
        }
    }
}
