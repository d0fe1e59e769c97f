/*
 * Serves the VAT-rate pages of the settings area: a filtered overview, a details view, and
 * creation, editing and deletion. Each action creates a Logik.MwSt.MwSt object for the current
 * user name in a using block, calls one of its methods and disposes it. Details, Create and Edit
 * all render the shared "Edit" view and differ only in ViewBag.Title. Before each rendering of
 * that view, createAuswahl fills three account select lists on the ViewBag. Successful saves and
 * deletes redirect to Index.
 */
using lorleRix.DatenVertrag;
using lorleRix.MVC.Filters;
using System;
using System.Web;
using System.Web.Mvc;

namespace lorleRix.MVC.Controllers
{
    public class MwStController : Controller
    {
        /// <summary>
        /// Sets the breadcrumb names and links for every action as two parallel arrays whose
        /// entries pair by position.
        /// </summary>
        public MwStController()
        {
            BCHelper.SetBcNames(ViewBag, new string[2] { "Einstellungen", "MwSt-Sätze" });
            BCHelper.SetBcLinks(ViewBag, new string[2] { "Einstellungen", "MwSt" });
        }
        /// <summary>
        /// Must run before every return of the Edit view, including the failure paths. Each helper
        /// creates and disposes its own Konten object, so one call opens three.
        /// </summary>
        private void createAuswahl()
        {
            createZahlungErloeskontoAuswahl();
            createVstKontoAuswahl();
            createUstKontoAuswahl();
        }
        private void createZahlungErloeskontoAuswahl()
        {
            using (Logik.Konten.Konten ko = new Logik.Konten.Konten(User.Identity.Name))
            {
                // Each item's "Key" becomes the option value and its "Value" the displayed text.
                ViewBag.ZahlungErloeskontoAuswahl = new SelectList(ko.getErloesAuswahlListe(), "Key", "Value");
            }
        }
        private void createVstKontoAuswahl()
        {
            using (Logik.Konten.Konten ko = new Logik.Konten.Konten(User.Identity.Name))
            {
                ViewBag.VstKontoAuswahl = new SelectList(ko.getVstKontoAuswahlListe(), "Key", "Value");
            }
        }
        private void createUstKontoAuswahl()
        {
            using (Logik.Konten.Konten ko = new Logik.Konten.Konten(User.Identity.Name))
            {
                ViewBag.UstKontoAuswahl = new SelectList(ko.getUstKontoAuswahlListe(), "Key", "Value");
            }
        }

        [BerechtigungFilter(Modul = "MwSt")]
        public ActionResult Index(string filter)
        {
            ViewBag.Filter = filter;
            string[][] tmp;
            using (Logik.MwSt.MwSt mwst = new Logik.MwSt.MwSt(User.Identity.Name))
            {
                // The same filter goes to the ViewBag and to mwstUebersicht, which returns the
                // rows as string arrays for the view.
                tmp = mwst.mwstUebersicht(filter);
            }
            return View(tmp);
        }

        [BerechtigungFilter(Modul = "MwSt")]
        public ActionResult Details(int id)
        {
            using (Logik.MwSt.MwSt mwst = new Logik.MwSt.MwSt(User.Identity.Name))
            {
                ViewBag.Title = "Details";
                createAuswahl();
                // The record is loaded before the using block disposes mwst.
                return View("Edit", mwst.mwstDetail(id));
            }
        }

        [BerechtigungFilter(Modul = "MwSt")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neu Anlegen";
            // A new, unsaved MwSt is the model, so the shared form starts empty.
            MwSt mwst = new MwSt();
            createAuswahl();
            return View("Edit", mwst);
        }

        [HttpPost()]
        [BerechtigungFilter(Modul = "MwSt")]
        public ActionResult Create(MwSt mwst)
        {
            try
            {
                using (Logik.MwSt.MwSt m = new Logik.MwSt.MwSt(User.Identity.Name))
                {
                    // A false result keeps the user on the form with the entered values and an
                    // error message. Only success reaches the redirect below.
                    if (m.mwstAnlegen(mwst) == false)
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit", mwst);
                    }
                }
                return RedirectToAction("Index");
            }
            catch
            {
                // Any exception re-renders the form with the posted values but sets no message.
                createAuswahl();
                return View("Edit", mwst);
            }
        }

        [BerechtigungFilter(Modul = "MwSt")]
        public ActionResult Edit(int id)
        {
            using (Logik.MwSt.MwSt mwst = new Logik.MwSt.MwSt(User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                createAuswahl();
                return View("Edit", mwst.mwstDetail(id));
            }
        }

        [HttpPost()]
        [BerechtigungFilter(Modul = "MwSt")]
        public ActionResult Edit(int id, MwSt mwst)
        {
            try
            {
                using (Logik.MwSt.MwSt m = new Logik.MwSt.MwSt(User.Identity.Name))
                {
                    if (m.mwstAendern(mwst) == false)
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit", mwst);
                    }
                }
                return RedirectToAction("Index");
            }
            catch
            {
                createAuswahl();
                return View("Edit", mwst);
            }
        }

        /// <summary>
        /// Only POST requests with a valid anti-forgery token are accepted. The result of
        /// mwstLoeschen decides which ViewBag message is set before the redirect to Index.
        /// </summary>
        [BerechtigungFilter(Modul = "MwSt")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            using (Logik.MwSt.MwSt m = new Logik.MwSt.MwSt(User.Identity.Name))
            {
                if (m.mwstLoeschen(id))
                    ViewBag.Success = "MwSt erfolgreich gelöscht";
                else
                    ViewBag.Error = "MwSt nicht erfolgreich gelöscht";
            }
            return RedirectToAction("Index");
        }
    }
}
