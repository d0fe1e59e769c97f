/*
 * MVC controller for accounts (Konten) that lists, shows, creates, edits and deletes them and can
 * restore the standard accounts. Each action opens a business-logic object for the current user's
 * name in a using block and disposes it once its result is taken. Details, Create and Edit all
 * render the shared "Edit" view, which needs the selection lists that createAuswahl puts into
 * ViewBag. Post actions redirect to Index on success, and on failure or exception they re-render
 * "Edit" with the submitted model.
 */
using lorleRix.MVC.Filters;
using System;
using System.Web.Mvc;

namespace lorleRix.MVC.Controllers
{
  public class KontoController : Controller
  {
    /// <summary>
    /// Breadcrumb names and links are paired by array position, so both arrays must keep the same
    /// order and length.
    /// </summary>
    public KontoController()
    {
      BCHelper.SetBcNames(ViewBag, new string[] { "Einstellungen", "Konten" });
      BCHelper.SetBcLinks(ViewBag, new string[] { "Einstellungen", "Konto" });
    }

    #region Hilsmethoden
    /// <summary>
    /// Every path that renders "Edit" calls this first, including the failure paths after a post,
    /// so the view always finds KontoartAuswahl and MwStAuswahl.
    /// </summary>
    private void createAuswahl()
    {
      createKontoartAuswahl();
      createMwStAuswahl();
    }

    private void createKontoartAuswahl()
    {
      ViewBag.KontoartAuswahl = new SelectList(lorleRix.Logik.AuswahlfelderFest.Kontoart.getKontoart(), "Key", "Value");
    }

    private void createMwStAuswahl()
    {
      // The VAT list depends on the user name and is read before the using block disposes the
      // object; "Key" and "Value" become the value and text of each option.
      using(var nMwSt = new Logik.MwSt.MwSt(User.Identity.Name))
      {
        ViewBag.MwStAuswahl = new SelectList(nMwSt.getMwStAuswahlListe(), "Key", "Value");
      }
    }
    #endregion Hilsmethoden

    #region Action-Methoden

    [BerechtigungFilter(Modul = "Konto")]
    public ActionResult Index(String filter)
    {
      // The filter is passed back to the view and is also the only input to kontoUebersicht, whose
      // rows come back as a jagged string array.
      ViewBag.Filter = filter;
      ViewBag.Title = "Alle";
      ViewBag.BCName = "Konto";
      ViewBag.BCLink = "Konto";
      string[][] liste;
      using(var nKonten = new Logik.Konten.Konten(User.Identity.Name))
      {
        liste = nKonten.kontoUebersicht(filter);
      }
      ViewBag.Status = new SelectList(lorleRix.Logik.AuswahlfelderFest.AktivInaktiv.GetStatus(), "Key", "Value");
      return View(liste);
    }

    [BerechtigungFilter(Modul = "Konto")]
    public ActionResult Details(int id)
    {
      using(var nKonten = new Logik.Konten.Konten(User.Identity.Name))
      {
        ViewBag.Title = "Details";
        createAuswahl();
        // Details reuses the "Edit" view, which is why createAuswahl runs before the view is
        // returned.
        return View("Edit", nKonten.kontoDetail(id));
      }
    }

    [BerechtigungFilter(Modul = "Konto")]
    public ActionResult Update()
    {
      using(var nStandardwerte = new Logik.Standardwerte.Standardwerte(User.Identity.Name))
      {
        // Restores the standard accounts for the current user, then shows the refreshed list.
        nStandardwerte.StandardKontenWiederherstellen();

        return RedirectToAction("Index");
      }
    }

    [BerechtigungFilter(Modul = "Konto")]
    public ActionResult Create()
    {
      ViewBag.Title = "Neu";
      ViewBag.BCName = "Konto";
      ViewBag.BCLink = "Konto";

      // Vorbelegung Konto
      DatenVertrag.Konto datensatz = new DatenVertrag.Konto();

      using(var nKonten = new Logik.Konten.Konten(User.Identity.Name))
      {
        // Only the account number is prefilled, with the next free number; all other fields keep
        // their defaults.
        datensatz.KontoNr = nKonten.naechsteKontoNr();
      }

      createAuswahl();
      return View("Edit", datensatz);
    }

    [HttpPost]
    [BerechtigungFilter(Modul = "Konto")]
    public ActionResult Create(DatenVertrag.Konto konto)
    {
      try
      {
        using(var nKonten = new Logik.Konten.Konten(User.Identity.Name))
        {
          Boolean result = nKonten.kontoAnlegen(konto);
          // A false result keeps the user on the form with the entered data and an error message;
          // the catch path below shows the form without a message.
          if(!result)
          {
            ViewBag.Message = "Speichern fehlgeschlagen!";
            createAuswahl();
            return View("Edit", konto);
          }
        }
        return RedirectToAction("Index");
      }
      catch
      {
        createAuswahl();
        return View("Edit", konto);
      }
    }

    [BerechtigungFilter(Modul = "Konto")]
    public ActionResult Edit(int id)
    {
      using(var nKonten = new Logik.Konten.Konten(User.Identity.Name))
      {

        ViewBag.Title = "Bearbeiten";
        ViewBag.BCName = "Konto";
        ViewBag.BCLink = "Konto";
        createAuswahl();
        var model = nKonten.kontoDetail(id);
        return View("Edit", model);
      }
    }

    [HttpPost]
    [BerechtigungFilter(Modul = "Konto")]
    public ActionResult Edit(DatenVertrag.Konto konto)
    {
      try
      {
        using(var nKonten = new Logik.Konten.Konten(User.Identity.Name))
        {
          // Same pattern as Create: false or an exception re-renders the form with the submitted
          // values.
          Boolean result = nKonten.kontoAendern(konto);
          if(!result)
          {
            createAuswahl();
            ViewBag.Message = "Speichern fehlgeschlagen!";
            return View("Edit", konto);
          }
        }
        return RedirectToAction("Index");
      }
      catch
      {
        createAuswahl();
        return View("Edit", konto);
      }
    }

    [BerechtigungFilter(Modul = "Konto")]
    [HttpPost]
    [ValidateAntiForgeryToken]
    public ActionResult Delete(int id)
    {
      // This post needs a valid anti-forgery token; the message is set before redirecting to
      // Index.
      using(var nKonten = new Logik.Konten.Konten(User.Identity.Name))
      {
        if(nKonten.kontoLoeschen(id))
        {
          ViewBag.Message = "Konto löschen erfolgreich!";
        }
        else
        {
          ViewBag.Message = "Konto löschen fehlgeschlagen!";
        }
      }
      return RedirectToAction("Index");
    }

    [HttpGet]
    [BerechtigungFilter(Modul = "Konto")]
    public ActionResult Delete(int id, FormCollection collection)
    {
      try
      {
        // This GET overload goes straight to the list without calling the delete logic.
        return RedirectToAction("Index");
      }
      catch
      {
        return View();
      }
    }
    #endregion
  }
}
