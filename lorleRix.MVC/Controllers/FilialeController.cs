/*
 * Serves the branch (Filiale) settings pages: listing, showing, creating, editing and deleting
 * branches. Most actions create a Filialen logic object for the signed-in user's name inside a
 * using block, so it is disposed before the action returns. Details, Create and Edit all render
 * the shared Edit view and differ mainly in ViewBag.Title. Every path to that view first calls
 * createAuswahl, which puts the contact-type and price-list dropdowns into ViewBag for the view.
 * Every action carries BerechtigungFilter with module Filiale.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using lorleRix.Logik.Filialen;
using lorleRix.Logik.Preislisten;
using lorleRix.DatenVertrag;
using lorleRix.MVC.Filters;
using lorleRix.DataAccess;
using lorleRix.Logik;


namespace lorleRix.MVC.Controllers
{
    public class FilialeController : Controller
    {

        /// <summary>
        /// Sets the breadcrumb trail in the constructor, before any action runs, so every view of
        /// this controller gets the names Einstellungen and Filiale.
        /// </summary>
        public FilialeController() 
            :base()
        {
            // Breadcrump setzen
            BCHelper.SetBcNames(ViewBag, new string[] { "Einstellungen", "Filiale" });
        }

        /// <summary>
        /// Fills both dropdown sources in ViewBag; the Edit view reads them from there, so this
        /// must run before that view is returned.
        /// </summary>
        private void createAuswahl()
        {
            createKontaktartAuswahl();
            createPreislisteAuswahl();
        }

        private void createKontaktartAuswahl()
        {
            // Contact types come from a fixed list; Key becomes the option value and Value the
            // shown text.
            ViewBag.KontaktartAuswahl = new SelectList(Logik.AuswahlfelderFest.Kontaktarten.getKontaktarten(), "Key", "Value");
        }

        private void createPreislisteAuswahl()
        {
            // The price-list choices are loaded for the current user's name, and the logic object
            // is disposed right after the list is read.
            using (Preislisten preislisten = new Preislisten(User.Identity.Name))
            {
                ViewBag.PreislisteAuswahl = new SelectList(preislisten.getAuswahlListe(), "Key", "Value");
            }
        }

        //
        // GET: /Filiale/

        [BerechtigungFilter(Modul = "Filiale")]
        public ActionResult Index(String filter)
        {
            // Handed back so the view can show the filter it was given.
            ViewBag.Filter = filter;
            String[][] filialen;
            using (Filialen filialenlogic = new Filialen(User.Identity.Name))
            {
                // Passes null as the second argument, where IndexAktiv and IndexInaktiv pass false
                // and true to the same query.
                filialen = filialenlogic.filialUebersicht(filter, null);
            }

            return View(filialen);
        }

        [BerechtigungFilter(Modul = "Filiale")]
        public ActionResult IndexAktiv(String filter)
        {
            ViewBag.Filter = filter;
            String[][] filialen;
            using (Filialen filialenlogic = new Filialen(User.Identity.Name))
            {
                filialen = filialenlogic.filialUebersicht(filter, false);
            }
            ViewBag.Title = "Aktiv";
            // Reuses the Index view, changing only the title.
            return View("Index", filialen);
        }

        [BerechtigungFilter(Modul = "Filiale")]
        public ActionResult IndexInaktiv(String filter)
        {
            ViewBag.Filter = filter;
            String[][] filialen;
            using (Filialen filialenlogic = new Filialen(User.Identity.Name))
            {
                filialen = filialenlogic.filialUebersicht(filter, true);
            }
            ViewBag.Title = "Inaktiv";
            return View("Index", filialen);
        }

        //
        // GET: /Filiale/Details/5

        [BerechtigungFilter(Modul = "Filiale")]
        public ActionResult Details(int id)
        {
            using (Filialen filialenlogik = new Filialen(User.Identity.Name))
            {
                ViewBag.Title = "Details";
                createAuswahl();
                // Details returns the same Edit view as Edit GET; only the title differs.
                return View("Edit", filialenlogik.filialDetail(id));
            }
        }

        //
        // GET: /Filiale/Create

        [BerechtigungFilter(Modul = "Filiale")]
        public ActionResult Create()
        {
            ViewBag.Title = "Neu Anlegen";
            Filiale neueFiliale = new Filiale();
            // Three empty Kontakt entries give the view three contact entries to bind on a new
            // branch.
            neueFiliale.Kontakte = new List<Kontakt>();
            neueFiliale.Kontakte.Add(new Kontakt());
            neueFiliale.Kontakte.Add(new Kontakt());
            neueFiliale.Kontakte.Add(new Kontakt());
            using (Filialen filialenlogik = new Filialen(User.Identity.Name))
            {
                // Prefills the branch number with the next number the logic layer proposes.
                neueFiliale.FilialNr = filialenlogik.getNaechsteNr();
            }
            createAuswahl();
            return View("Edit", neueFiliale);
        }

        //
        // POST: /Filiale/Create

        [HttpPost]
        [BerechtigungFilter(Modul = "Filiale")]
        public ActionResult Create(Filiale filiale)
        {
            try
            {
                using (Filialen filialenlogik = new Filialen(User.Identity.Name))
                {
                    // A false result re-shows the form with a message. An exception goes to the
                    // catch, which re-shows the form without a message.
                    if (filialenlogik.filialeAnlegen(filiale))
                    {
                        return RedirectToAction("Index");
                    }
                    else
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit", filiale);
                    }
                }                
            }
            catch
            {
                // The dropdowns are rebuilt here because ViewBag starts empty on each new request.
                createAuswahl();
                return View("Edit", filiale);
            }
        }

        //
        // GET: /Filiale/Edit/5
        [BerechtigungFilter(Modul = "Filiale")]
        public ActionResult Edit(int id)
        {
            using (Filialen filialenlogik = new Filialen(User.Identity.Name))
            {
                ViewBag.Title = "Bearbeiten";
                createAuswahl();
                Filiale fil = filialenlogik.filialDetail(id);
                return View("Edit", fil);
            }
        }

        //
        // POST: /Filiale/Edit/5

        [HttpPost]
        [BerechtigungFilter(Modul = "Filiale")]
        public ActionResult Edit(int id, Filiale filiale)
        {
            try
            {
                using (Filialen filialenlogik = new Filialen(User.Identity.Name))
                {
                    // Same success, failure and exception handling as Create POST, but through
                    // filialeAendern.
                    if (filialenlogik.filialeAendern(filiale))
                    {
                        return RedirectToAction("Index");
                    }
                    else
                    {
                        ViewBag.Message = "Speichern fehlgeschlagen!";
                        createAuswahl();
                        return View("Edit", filiale);
                    }
                }
                
            }
            catch
            {
                createAuswahl();
                return View("Edit", filiale);
            }
        }

        //
        // POST: /Filiale/Delete/5
        [BerechtigungFilter(Modul = "Filiale")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            // Requires an anti-forgery token. The outcome text is placed in ViewBag, and the
            // action then redirects to Index either way.
            using (Filialen filialenlogik = new Filialen(User.Identity.Name))
            {
                if (filialenlogik.filialeLoeschen(id))
                {
                    ViewBag.Success = "Filiale erfolgreich gelöscht";
                }
                else
                {
                    ViewBag.Error = "Filiale nicht erfolgreich gelöscht";
                }
            }
            return RedirectToAction("Index");
        }

        //
        // GET: /Filiale/Delete/5

        [HttpGet]
        [BerechtigungFilter(Modul = "Filiale")]
        public ActionResult Delete(int id, FormCollection collection)
        {
            try
            {
                // This GET variant deletes nothing and only sends the user back to the list.
                return RedirectToAction("Index");
            }
            catch
            {
                return View();
            }
        }
    }
}
