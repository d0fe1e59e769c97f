/*
 * Serves the Einnahmenabgleich pages: Index builds a nested string table with formatted totals,
 * the two Edit actions show or save a FahrlehrerZahlung, and Delete removes one. Each action opens
 * a Logik Einnahmenabgleich object for the current user name in a using block, so it is disposed
 * before the action returns. Dropdown data goes into ViewBag through the private helpers. Posts
 * pass a status text through TempData and then redirect to a local returnUrl or to Index.
 */
using lorleRix.DatenVertrag;
using lorleRix.Logik.Einnahmenabgleich;
using lorleRix.Logik.Fahrlehrer;
using lorleRix.MVC.Filters;
using System;
using System.Web;
using System.Web.Mvc;
using System.Dynamic;

namespace lorleRix.MVC.Controllers
{
	public class EinnahmenabgleichController : Controller

	{
        public EinnahmenabgleichController()
        {
            // MVC creates a controller per request, so the breadcrumb names are set again on the
            // ViewBag for every action.
            BCHelper.SetBcNames(ViewBag, new[] { "Hauptmenü", "Buchhaltung", "Einnahmenabgleich" });
        }

        private void createAuswahl()
         {
            createFahrlehrerAuswahl();
            // The period list preselects Zeitraum.Monat, which matches the default Index uses when
            // no period is passed.
            ViewBag.ZeitraumAuswahl = new SelectList(Logik.AuswahlfelderFest.Zeitraum.getZeitraeume(), "Key", "Value", Zeitraum.Monat);
		}



		private void createFahrlehrerAuswahl()
		{
            using (var fl = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            { 
			    ViewBag.FahrlehrerAuswahl = new SelectList(fl.getAuswahlListeAlle(), "Key", "Value");
			}
		}


		/// <summary>
		/// Fills the sender and receiver dropdowns from the same full Fahrlehrer list; only the
		/// failed Edit post calls it.
		/// </summary>
		private void createSenderEmpfaengerAuswahl()
		{
            using (var fl = new Logik.Fahrlehrer.Fahrlehrer(User.Identity.Name))
            {
                ViewBag.SenderAuswahl = new SelectList(fl.getAuswahlListeAlle(), "Key", "Value");
		     	ViewBag.EmpfaengerAuswahl = new SelectList(fl.getAuswahlListeAlle(), "Key", "Value");
			}
		}


        [BerechtigungFilter(Modul = "Einnahmeabgleich")]
        public ActionResult Index(int? fahrlehrerID, Zeitraum? zeitraum, DateTime? anzeigeVon, DateTime? anzeigeBis)
        {
            using (var ea = new Logik.Einnahmenabgleich.Einnahmenabgleich(User.Identity.Name))
            {
                //--Summe Einnahmen-- --Summe Ausgaben-- --Saldo-- -- Gesamtsumme EA-- --Gesamtabgerechnet-- --Gesamtsaldo--
                decimal EinnahmenSumme, AusgabenSumme, GesamtsummeEA, Gesamtabgerechnet;
                int Groesselinks;
                int Groesserechts = 0;
                // Missing query values fall back to a monthly period and to fahrlehrerID 2 before
                // the logic call, so the first visit without parameters still shows a table.
                if (!zeitraum.HasValue)
                {
                    zeitraum = Zeitraum.Monat;
                }

                if (!fahrlehrerID.HasValue)
                {
                    fahrlehrerID = 2;
                }

                
                // Besides the table, the logic call returns four sums and two sizes through out
                // parameters, and these fill the ViewBag below.
                string[][][] daten = ea.Einnahmenabgleichansicht(fahrlehrerID, zeitraum.Value, anzeigeVon, anzeigeBis, out EinnahmenSumme, out AusgabenSumme, out GesamtsummeEA, out Gesamtabgerechnet, out Groesselinks, out Groesserechts);

                // The "c" format renders currency with the current thread culture.
                ViewBag.Einnahmen = EinnahmenSumme.ToString("c");
                ViewBag.Ausgaben = AusgabenSumme.ToString("c");
                ViewBag.Saldo = GesamtsummeEA.ToString("c");
                ViewBag.GesamtsummeEA = GesamtsummeEA.ToString("c");
                ViewBag.Gesamtabgerechnet = Gesamtabgerechnet.ToString("c");
                // The overall balance is derived here rather than taken from the logic: with
                // GesamtsummeEA 500 and Gesamtabgerechnet 320 the view shows 180.
                ViewBag.Gesamtsaldo = (GesamtsummeEA - Gesamtabgerechnet).ToString("c");
                ViewBag.Groesselinks = Groesselinks;
                ViewBag.Groesserechts = Groesserechts;



                
                createAuswahl();
                return View(daten);

            }
        }






        [BerechtigungFilter(Modul = "Einnahmeabgleich")]
        public ActionResult Edit(int? id)
        {
            using (var ea = new Logik.Einnahmenabgleich.Einnahmenabgleich(User.Identity.Name))
            {
                FahrlehrerZahlung fz;
                if (!id.HasValue)
                {
                    // Without an id a new, unsaved payment is shown, with its date preset to
                    // today.
                    fz = new FahrlehrerZahlung { Datum = DateTime.Today};
                }
                else
                {
                    fz = ea.Detail(id.Value);
                }
                createAuswahl();
                return View(fz);
            }
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Einnahmeabgleich")]
        public ActionResult Edit(FahrlehrerZahlung fahrlehrerzahlung)
        {
            try
            {
                using (var ea = new Logik.Einnahmenabgleich.Einnahmenabgleich(User.Identity.Name))
                {
                    ea.Bearbeiten(fahrlehrerzahlung);
                    // The same text is shown whether Bearbeiten created or updated the payment.
                    TempData["Message"] = "Zahlung wurde angelegt";
                    var returnUrl = Request["returnUrl"];
                    // Only a local URL is followed, so a posted returnUrl cannot send the user to
                    // another site; otherwise Index is shown.
                    if (returnUrl != null && Url.IsLocalUrl(returnUrl))
                    {
                        return Redirect(returnUrl);
                    }
                    return RedirectToAction("Index");
                }
            }
            catch (Exception e)
            {
                // On failure the posted model is shown again with the error in TempData, so the
                // user's input is kept.
                createSenderEmpfaengerAuswahl();
                TempData["Error"] = "Fehler beim Anlegen der Zahlung: " + e.Message;
                return View("Edit", fahrlehrerzahlung);
            }
        }


        [BerechtigungFilter(Modul = "Einnahmeabgleich")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Delete(int id)
        {
            try
            {
                using (var ea = new Logik.Einnahmenabgleich.Einnahmenabgleich(User.Identity.Name))
                {
                    ea.Loeschen(id);
                    TempData["Message"] = "Zahlung wurde gelöscht";
                    var returnUrl = Request["returnUrl"];
                    if (returnUrl != null && Url.IsLocalUrl(returnUrl))
                    {
                        return Redirect(returnUrl);
                    }
                    return RedirectToAction("Index");
                }
            }
            catch (Exception e)
            {
                // Unlike Edit, a failed delete redirects to Index and shows the error there.
                TempData["Error"] = "Fehler beim Löschen der Zahlung: " + e.Message;
                return RedirectToAction("Index");
            }
        }











    }
}
