/*
 * Serves the web pages that list, show, create, edit and delete Führerschein classes, and restores
 * the default data. Each action builds a FuehrerscheinKlassen or Standardwerte logic object from
 * the logged-in user's name inside a using block, so it is disposed before the response is sent.
 * Form pages read a selection list from ViewBag.KlassenAuswahl, so a form action fills it before
 * it returns a view. Posts that succeed redirect to Index, and failed posts show the form again
 * with the submitted data and a message.
 */
using lorleRix.DatenVertrag;
using lorleRix.Logik.FuehrerscheinKlassen;
using lorleRix.Logik.Standardwerte;
using lorleRix.MVC.Filters;
using lorleRix.MVC.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace lorleRix.MVC.Controllers
{
    public class FuehrerscheinklasseController : Controller
    {
        /// <summary>
        /// The constructor sets the breadcrumb display texts and their link targets, so every
        /// action of this controller shows the same trail without setting it itself.
        /// </summary>
        public FuehrerscheinklasseController()
        {
            BCHelper.SetBcNames(ViewBag, new string[] { "Einstellungen", "Führerscheinklassen" });
            BCHelper.SetBcLinks(ViewBag, new string[] { "Einstellungen", "Fuehrerscheinklasse" });
        }

        /// <summary>
        /// Forms that offer the class selection call this before returning their view. ViewBag is
        /// not kept between requests, so a failed post has to build the list again.
        /// </summary>
        private void createAuswahl()
        {
            createKlassenAuswahl();
        }

        void createKlassenAuswahl()
        {
            // The SelectList uses each entry's Key as the option value and its Value as the shown
            // text.
            using (FuehrerscheinKlassen logik = new FuehrerscheinKlassen(User.Identity.Name))
            {
                ViewBag.KlassenAuswahl = new SelectList(logik.getStandardAuswahlListe(), "Key", "Value");
            }
        }

        [BerechtigungFilter(Modul = "Fuehrerscheinklasse")]
        public ActionResult Index(string filter)
        {
            // The filter goes back to the view so the search field keeps its text. The overview
            // comes back as rows of strings, which become the view model.
            ViewBag.Filter = filter;
            string[][] rueckgabe;
            using (FuehrerscheinKlassen logik = new FuehrerscheinKlassen(User.Identity.Name))
            {
                rueckgabe = logik.fuehrerscheinKlasseUebersicht(filter, true);
            }
            return View("Index", rueckgabe);
        }

        [BerechtigungFilter(Modul = "Fuehrerscheinklasse")]
        public ActionResult Details(int id)
        {
            using (FuehrerscheinKlassen logik = new FuehrerscheinKlassen(User.Identity.Name))
            {
                // Details uses the Edit view and sets only its title to Details.
                ViewBag.Title = "Details";
                return View("Edit", logik.fuehrerscheinKlassenDetail(id));
            }
        }

        [BerechtigungFilter(Modul = "Fuehrerscheinklasse")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neu Anlegen";
            // The model starts with an empty list, so the form opens with no class IDs chosen.
            IntegerArrayModel intList = new IntegerArrayModel { Elemente = new List<int>() };
            createAuswahl();
            return View("Create", intList);
        }

        [BerechtigungFilter(Modul = "Fuehrerscheinklasse")]
        public ActionResult Update()
        {
            // Restores the default topics and classes first, then merges the Führerschein classes,
            // and then shows the list again.
            using (Standardwerte logik = new Standardwerte(User.Identity.Name))
            {
                logik.StandardThemenUeThemenUndKlassenWiederherstellen();
                logik.Fuehrerscheinklassenzusammenfuehren();
                return RedirectToAction("Index");
            }
        }

        [BerechtigungFilter(Modul = "Fuehrerscheinklasse")]
        [HttpPost]
        public ActionResult Create(IntegerArrayModel ids)
        {
            // A null model, a null list or an empty list counts as a failed save. For example, a
            // post with no chosen class has Count 0, so the form comes back with the message and a
            // new selection list.
            if (ids != null && ids.Elemente != null && ids.Elemente.Count > 0)
            {
                using (FuehrerscheinKlassen logik = new FuehrerscheinKlassen(User.Identity.Name))
                {
                    // The logic creates the entries from the chosen IDs and returns false when the
                    // save fails. The form then shows the posted IDs again.
                    if (!logik.fuehrerscheinklasseAnlegenAusIDs(ids.Elemente.ToArray()))
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Create", ids);
                    }
                    else
                    {
                        return RedirectToAction("Index");
                    }
                }
            }
            else
            {
                ViewBag.Message = "Speichern fehlgeschlagen!";
                createAuswahl();
                return View("Create", ids);
            }
        }

        [BerechtigungFilter(Modul = "Fuehrerscheinklasse")]
        public ActionResult Create2()
        {
            ViewBag.Title = "Neu Anlegen";
            Fuehrerscheinklasse rueckgabe = new Fuehrerscheinklasse();
            return View(rueckgabe);
        }

        [BerechtigungFilter(Modul = "Fuehrerscheinklasse")]
        [HttpPost]
        public ActionResult Create2(Fuehrerscheinklasse fuehrerscheinklasse)
        {
            // A false return shows the Edit form again with a message. An exception also shows the
            // form again with the posted object, but without a message.
            try
            {
                using (FuehrerscheinKlassen logik = new FuehrerscheinKlassen(User.Identity.Name))
                {
                    if (!logik.fuehrerscheinklasseAnlegen(fuehrerscheinklasse))
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit", fuehrerscheinklasse);
                    }
                    else
                    {
                        return RedirectToAction("Index");
                    }
                }
            }
            catch
            {
                return View("Edit", fuehrerscheinklasse);
            }
        }

        [BerechtigungFilter(Modul = "Fuehrerscheinklasse")]
        public ActionResult Edit(int id)
        {
            using (FuehrerscheinKlassen logik = new FuehrerscheinKlassen(User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                createAuswahl();
                return View("Edit", logik.fuehrerscheinKlassenDetail(id));
            }
        }

        [BerechtigungFilter(Modul = "Fuehrerscheinklasse")]
        [HttpPost]
        public ActionResult Edit(int id, Fuehrerscheinklasse fuehrerscheinklasse)
        {
            try
            {
                // The change is saved from the posted object. A false return and an exception both
                // build the selection list again, so the Edit form's choices are filled when it is
                // shown again.
                using (FuehrerscheinKlassen logik = new FuehrerscheinKlassen(User.Identity.Name))
                {
                    if (!logik.fuehrerscheinklasseAendern(fuehrerscheinklasse))
                    {
                        createAuswahl();
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        return View("Edit", fuehrerscheinklasse);
                    }
                    else
                    {
                        return RedirectToAction("Index");
                    }
                }
            }
            catch
            {
                createAuswahl();
                return View("Edit", fuehrerscheinklasse);
            }
        }

        [BerechtigungFilter(Modul = "Fuehrerscheinklasse")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // Only a POST that carries an anti-forgery token reaches this action. The list is
            // shown again after the delete call.
            using (FuehrerscheinKlassen logik = new FuehrerscheinKlassen(User.Identity.Name))
            {
                logik.fuehrerscheinklasseLoeschen(id);
                return RedirectToAction("Index");
            }
        }
    }
}
