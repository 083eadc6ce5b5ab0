/*
 * Provides the Usuarios pages for index, details, create, edit and delete, with each GET returning
 * its default view. The POST actions redirect to Index without reading the submitted
 * FormCollection, and their catch blocks return the view for the same action.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace zallaza.Controllers
{
    public class UsuariosController : Controller
    {
        // GET: Usuarios
        public ActionResult Index()
        {
            return View();
        }

        // GET: Usuarios/Details/5
        public ActionResult Details(int id)
        {
            // id is not used here, yet MVC still needs a value for it, since a missing value
            // cannot bind to a non-nullable int.
            return View();
        }

        // GET: Usuarios/Create
        public ActionResult Create()
        {
            return View();
        }

        // POST: Usuarios/Create
        [HttpPost]
        public ActionResult Create(FormCollection collection)
        {
            try
            {
                // The posted collection is ignored; the request ends with a redirect to Index.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        // GET: Usuarios/Edit/5
        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: Usuarios/Edit/5
        [HttpPost]
        public ActionResult Edit(int id, FormCollection collection)
        {
            try
            {
                // As with Create, neither id nor collection is read before the redirect.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }

        // GET: Usuarios/Delete/5
        public ActionResult Delete(int id)
        {
            return View();
        }

        // POST: Usuarios/Delete/5
        [HttpPost]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                // Nothing is removed here before the redirect to Index.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
    }
}
