/*
 * Serves the MVC actions that list, show, create, edit and delete Fahrpruefer records, each
 * guarded by BerechtigungFilter with Modul "Fahrpruefer". Each action that reads or writes data
 * opens its own FahrprueferLogik, built from the current user's name inside a using block, so it
 * is disposed before the action returns. Create and edit share the "Edit" view. A successful save
 * redirects to Index, while a false result or an exception shows the form again with the posted
 * model. The constructor fills the breadcrumb names in ViewBag before any action runs.
 */
using lorleRix.DatenVertrag;
using lorleRix.MVC.Filters;
using System;
using System.Web;
using System.Web.Mvc;
using System.Data.SqlClient;
using FahrprueferLogik = lorleRix.Logik.Fahrpruefer.Fahrpruefer;


namespace lorleRix.MVC.Controllers
{
    public class FahrprueferController : Controller
    {
        public FahrprueferController()
        {
            BCHelper.SetBcNames(ViewBag, new string[] { "Einstellungen", "Fahrprüfer" });
        }



        private void createAuswahl()
        {
        }

        [BerechtigungFilter(Modul = "Fahrpruefer")]
        public ActionResult Index(string filter)
        {
            // The filter text goes to the view together with the overview rows.
            ViewBag.Filter = filter;
            String[][] result;
            using (FahrprueferLogik f = new FahrprueferLogik(User.Identity.Name))
            {
                // The jagged string array is taken out of the using block, so it can still be
                // passed to the view after the logic object is disposed.
                result = f.fahrprueferUebersicht(filter);
            }

            return View(result);
        }

        [BerechtigungFilter(Modul = "Fahrpruefer")]
        public ActionResult Details(int id)
        {
            using (FahrprueferLogik f = new FahrprueferLogik(User.Identity.Name))
            {
                ViewBag.Title = "Details";
                createAuswahl();
                // Details uses the same "Edit" view as editing. Only the title set above tells the
                // two apart.
                return View("Edit", f.fahrprueferDetail(id));
            }
        }

        //
        // GET: /Fahrpruefer/Create
        [BerechtigungFilter(Modul = "Fahrpruefer")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neu Anlegen";
            Fahrpruefer e = new Fahrpruefer();
            using (FahrprueferLogik f = new FahrprueferLogik(User.Identity.Name))
            {
            }
            createAuswahl();

            return View("Edit", e);
        }

        //
        // POST: /Fahrpruefer/Create
        [HttpPost]
        [BerechtigungFilter(Modul = "Fahrpruefer")]
        public ActionResult Create(Fahrpruefer fahrpruefer)
        {
            try
            {
                using (FahrprueferLogik f = new FahrprueferLogik(User.Identity.Name))
                {
                    // fahrprueferAnlegen reports success as a bool. False keeps the user on the
                    // form and adds a message, so the entered values are not lost.
                    if (f.fahrprueferAnlegen(fahrpruefer))
                    {
                        return RedirectToAction("Index");
                    }
                    else
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit", fahrpruefer);
                    }

                }
            }
            catch
            {
                createAuswahl();
                return View("Edit", fahrpruefer);
            }
        }

        //
        // GET: /Fahrpruefer/Edit/5
        [BerechtigungFilter(Modul = "Fahrpruefer")]
        public ActionResult Edit(int id)
        {
            using (FahrprueferLogik f = new FahrprueferLogik(User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                createAuswahl();
                lorleRix.DatenVertrag.Fahrpruefer tmp = f.fahrprueferDetail(id);
                return View("Edit", f.fahrprueferDetail(id));
            }
        }

        //
        // POST: /Fahrpruefer/Edit/5
        [HttpPost]
        [BerechtigungFilter(Modul = "Fahrpruefer")]
        public ActionResult Edit(int id, Fahrpruefer fahrpruefer)
        {
            try
            {
                using (FahrprueferLogik f = new FahrprueferLogik(User.Identity.Name))
                {
                    // Only the posted model is handed to fahrprueferAendern. The route id is not
                    // passed on.
                    if (f.fahrprueferAendern(fahrpruefer))
                    {
                        return RedirectToAction("Index");
                    }
                    else
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit", fahrpruefer);
                    }
                }
            }
            catch
            {
                createAuswahl();
                return View("Edit", fahrpruefer);
            }
        }

        //
        // POST: /Fahrpruefer/Delete/5
        [BerechtigungFilter(Modul = "Fahrpruefer")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            using (FahrprueferLogik f = new FahrprueferLogik(User.Identity.Name))
            {
                if (f.fahrprueferLoeschen(id))
                {
                    ViewBag.Success = "Fahrprüfer erfolgreich gelöscht";
                }
                else
                {
                    ViewBag.Error = "Fahrprüfer nicht erfolgreich gelöscht";

                }
            }
            // Control always returns to Index, whatever the result of fahrprueferLoeschen.
            return RedirectToAction("Index");
        }

        //
        // GET: /Fahrpruefer/Delete/5
        [HttpGet]
        [BerechtigungFilter(Modul = "Fahrpruefer")]
        public ActionResult Delete(int id, FormCollection collection)
        {
            // This GET action deletes nothing. It only sends the browser to Index.
            try
            {

                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
    }
}
