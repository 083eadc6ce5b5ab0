using System.Web.Mvc;
using zallaza.Helpers;

namespace zallaza.Attributes
{
    /// <summary>
    /// Solo deja pasar a quien ya entro con su cuenta; a los demas los manda a entrar
    /// </summary>
    public class AutenticadoAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (SessionHelper.Usuario() == null)
                filterContext.Result = new RedirectResult("~/Account");
            base.OnActionExecuting(filterContext);
        }
    }
}
