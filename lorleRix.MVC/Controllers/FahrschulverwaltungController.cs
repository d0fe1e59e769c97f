/*
 * An MVC controller for the driving-school administration module. Every action is gated by
 * BerechtigungFilter with role checking and builds a Fahrschulverwaltung from the signed-in user's
 * name, then hands the work to it or to Lizenzpruefung, Abrechnung or HerstellerEMail. Editing,
 * license entry and billing each come as a GET/POST pair. Outcomes reach the user through the
 * TempData keys Message, Warning and Error across redirects, or through ViewBag for the billing
 * form. The CSV export returns the bytes as a file download.
 */
using lorleRix.DatenVertrag.Registrierung;
using lorleRix.Logik.EMail;
using lorleRix.Logik.Fahrschulverwaltung;
using lorleRix.MVC.Filters;
using System;
using System.Security;
using System.Security.Permissions;
using System.Web.Mvc;

namespace lorleRix.MVC.Controllers
{
    public class FahrschulverwaltungController : Controller
    {
        /// <summary>
        /// Both billing actions show this constant as the recipient, and the POST billing action
        /// sends to it instead of the posted empfaenger argument.
        /// </summary>
        private const string HerstellerEmpfaenger = "software@hersteller.example";

        public FahrschulverwaltungController()
        {
            // This runs in the constructor, so the ViewBag entry is set before any action of this
            // controller executes.
            BCHelper.SetBcNames(ViewBag, new string[] { "Fahrschulverwaltung" });
        }


        /// <summary>
        /// Übersicht aller direkt wirkenden Fahrschulen
        /// </summary>
        /// <returns>Fahrschulenübersicht</returns>
        [BerechtigungFilter(Modul = "Fahrschulverwaltung", berechtigungDurchRolePrüfen = true)]
        public ActionResult Index()
        {
            try
            {
                // A new instance is created per request with the current identity name, so the
                // overview depends on who is signed in.
                Fahrschulverwaltung verwaltung = new Fahrschulverwaltung(User.Identity.Name);
                var fahrschulen = verwaltung.FahrschulenUebersicht();
                return View("Index", fahrschulen);
            }
            catch (Exception ex)
            {
                // Any failure here is shown as a warning on the home page, not as an error.
                TempData["Warning"] = ex.Message;
                return RedirectToAction("Index", "Home");
            }
        }


        /// <summary>
        /// Details einer Fahrschule aufrufen
        /// </summary>
        /// <param name="fahrschulname">Name der Fahrschule</param>
        /// <returns>Fahrschuldetails</returns>
        [BerechtigungFilter(Modul = "Fahrschulverwaltung", berechtigungDurchRolePrüfen = true)]
        public ActionResult EditFahrschule(string fahrschulname)
        {
            Fahrschulverwaltung verwaltung = new Fahrschulverwaltung(User.Identity.Name);
            // Nothing catches here, so exceptions from FahrschuleDetail reach MVC's own error
            // handling.
            var fahrschule = verwaltung.FahrschuleDetail(fahrschulname);
            return View("Edit", fahrschule);
        }

        /// <summary>
        /// Fahrschule bearbeiten
        /// </summary>
        /// <param name="fahrschule">bearbeitete Fahrschuldaten</param>
        /// <returns>Fahrschulenübersicht</returns>
        [HttpPost, BerechtigungFilter(Modul = "Fahrschulverwaltung", berechtigungDurchRolePrüfen = true)]
        public ActionResult EditFahrschule(RegisterInfo fahrschule)
        {
            try
            {
                // The success message is set only if saving does not throw. Either way the
                // redirect goes to Index, and TempData carries the message across it.
                new Fahrschulverwaltung(User.Identity.Name).FahrschuleSpeichern(fahrschule);
                TempData["Message"] = "Fahrschule gespeichert";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToAction("Index");
        }

        /// <summary>
        /// Aufruf Lizenzeingabe
        /// </summary>
        [BerechtigungFilter(Modul = "Fahrschulverwaltung", berechtigungDurchRolePrüfen = true)]
        public ActionResult Lizenzeingabe()
        {
            // This starts as null, so the form still renders, with a null model, if GetLizenzModel
            // throws a non-security exception.
            LizenzModel lm = null;
            try
            {
                Fahrschulverwaltung verwaltung = new Fahrschulverwaltung(User.Identity.Name);
                Lizenzpruefung lizenzpr = new Lizenzpruefung(User.Identity.Name);
                lm = lizenzpr.GetLizenzModel();
                // The model is fetched before this check, so a general exception from the check
                // still leaves the view its model plus a warning.
                lizenzpr.Check_LizenzVorhanden();
            }
            catch (SecurityException ex)
            {
                // A SecurityException is treated as denial, with an error and a redirect home.
                // Other exceptions only add a warning and still show the form.
                TempData["Error"] = ex.Message;
                return RedirectToAction("Index", "Home");
            }
            catch (Exception ex)
            {
                TempData["Warning"] = ex.Message;
            }

            return View("Lizenzeingabe", lm);
        }


        /// <summary>
        /// neue Lizenz eingeben
        /// </summary>
        /// <param name="lm">LizenzenModel</param>
        /// <returns>Lizenzmaske</returns>
        [HttpPost, BerechtigungFilter(Modul = "Fahrschulverwaltung", berechtigungDurchRolePrüfen = true)]
        public ActionResult Lizenzeingabe(LizenzModel lm)
        {
            try
            {
                Fahrschulverwaltung verwaltung = new Fahrschulverwaltung(User.Identity.Name);
                // The code is uppercased before saving, so "ab12-cd" becomes "AB12-CD". A null
                // LizenzCode throws here and ends up in the Error message.
                verwaltung.LizenzSpeichern(lm.LizenzCode.ToUpper());
                TempData["Message"] = "Die neue Lizenz wurde gespeichert";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // This redirects back to the GET action, which reloads the license model.
            return RedirectToAction("Lizenzeingabe");
        }


        [BerechtigungFilter(Modul = "Fahrschulverwaltung", berechtigungDurchRolePrüfen = true)]
        public ActionResult Abrechnung()
        {
            try
            {
                Fahrschulverwaltung verwaltung = new Fahrschulverwaltung(User.Identity.Name);
                Abrechnung abrechungerg = new Abrechnung(User.Identity.Name);
                string achbetreff;
                string achnachricht;
                // Erzeugen returns the subject and body through out parameters, and these prefill
                // the billing form.
                abrechungerg.Erzeugen(out achbetreff, out achnachricht);
                ViewBag.Empfaenger = HerstellerEmpfaenger;
                ViewBag.Betreff = achbetreff;
                ViewBag.Nachricht = achnachricht;
                return View();
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // This is reached only when building the billing data or the view throws.
            return RedirectToAction("Index");
        }

        [HttpPost, BerechtigungFilter(Modul = "Fahrschulverwaltung", berechtigungDurchRolePrüfen = true)]
        public ActionResult Abrechnung(string empfaenger, string betreff, string nachricht)
        {
            try
            {
                Fahrschulverwaltung verwaltung = new Fahrschulverwaltung(User.Identity.Name);
                // The mail result decides between Message and Error. The view is returned
                // directly, so the submitted subject and text stay in the form.
                if (HerstellerEMail.HerstellerMailSenden(HerstellerEmpfaenger, betreff, nachricht) == true)
                {
                    TempData["Message"] = "Nachricht erfolgreich gesendet";
                }
                else
                {
                    TempData["Error"] = "Fehler beim Senden der Nachricht";
                }
                ViewBag.Empfaenger = HerstellerEmpfaenger;
                ViewBag.Betreff = betreff;
                ViewBag.Nachricht = nachricht;
                return View();

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return RedirectToAction("Index");
        }

        [HttpGet, BerechtigungFilter(Modul = "Fahrschulverwaltung", berechtigungDurchRolePrüfen = true)]
        public ActionResult csvExportinfo()
        {
            // This only shows the page. The file itself comes from csvExport.
            return View("csvExport");
        }

        [HttpGet, BerechtigungFilter(Modul = "Fahrschulverwaltung", berechtigungDurchRolePrüfen = true)]
        public ActionResult csvExport(string fahrschulname)
        {
            // The using block disposes the instance once the file result has been built.
            using (Fahrschulverwaltung srv = new Fahrschulverwaltung(User.Identity.Name))
            {
                byte[] filecontent = srv.csvexport(fahrschulname);
                // The school name is appended to the download name, so "Nord" gives
                // "csvExportNord.csv".
                string dname = "csvExport" + fahrschulname + ".csv";
                return File(filecontent, "text/csv", dname);
            }
        }

    }
}
