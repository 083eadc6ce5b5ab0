/*
 * Renders the marketplace screen view with no model, session check or data.
 */
using System.Web;
using System.Web.Mvc;


namespace zallaza.Controllers
{
    public class MarketplaceController : Controller
    {
        // GET: Marketplace
        public ActionResult Pantalla_Marketplace()
        {
            return View(); 
        }
    }
}
