/*
 * Runs the forgotten-password flow for users who are not logged in, in three steps. POST Index
 * finds the user by name and e-mail, stores a new 64-character reset code through Grundfunktionen
 * and mails a link that carries the user name and that code. GET passwortZuruecksetzen checks the
 * link's code and its expiry against the stored user before showing the PasswortReset view. POST
 * passwortZuruecksetzen checks both again, saves the new password and signs the user in. Between
 * steps, state lives only in the stored user record (ResetCode, ResetCodeGueltigBis), and messages
 * reach the next view through TempData.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.DatenVertrag.Registrierung;
using lorleRix.Logik.Benutzerverwaltung;
using lorleRix.Logik.EMail;

namespace lorleRix.MVC.Controllers
{
    /// <summary>
    /// Anonymous access lets logged-out users reach every action, and each action then sends users
    /// who are already logged in to Home.
    /// </summary>
    [AllowAnonymous]
    public class PasswortVergessenController : Controller
    {
        // GET: /PasswortVergessen/
        public ActionResult Index()
        {
            if (isAuthenticated()) return RedirectToAction("Index", "Home");

            return View();
        }

        private bool isAuthenticated()
        {
            // Reads the ambient HttpContext user, and a null user counts as not logged in.
            return (System.Web.HttpContext.Current.User != null && System.Web.HttpContext.Current.User.Identity.IsAuthenticated);
        }


        // POST: /PasswortVergessen/
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Index(BenutzerRegistrierung lm)
        {
            if (isAuthenticated()) return RedirectToAction("Index", "Home");

            // Rejects only a null user name or an empty-string e-mail, so a null EMail still
            // reaches the lookup.
            if (lm.Benutzername != null && lm.EMail!="")
            {
                var current = Grundfunktionen.GetBenutzer(lm.Benutzername, lm.EMail); // Methode mit flexiblem Benutzer
                if (current == null)
                {
                    TempData["Error"] = "Achtung: Die E-Mail-Adresse " + lm.EMail + " und der Benutzename sind uns nicht bekannt. Bitte überprüfen Sie die Schreibweise!";
                }
                else
                {
                    //generate random 64 characters string
                    var randomCode = Grundfunktionen.SicherheitscodeGenerieren(64);
                    //insert new random password recover
                    Grundfunktionen.updateBenutzerResetCode(current, randomCode);
                    //send email
                    string receiver_benutzerName = System.Web.HttpUtility.HtmlEncode(lm.Benutzername); //query string parameter value encode
                    // Passing the request scheme makes Url.Action build an absolute URL. The route
                    // values become the query parameters benutzer and id that the GET action
                    // reads. The name is HtmlEncoded above and HtmlDecoded at the GET side, so
                    // both calls must change together.
                    string resetLink = Url.Action("passwortZuruecksetzen", "PasswortVergessen", new { benutzer = receiver_benutzerName, id = randomCode }, Request.Url.Scheme);
                    string subject = "Bitte setzen Sie Ihr Passwort zurück";
                    string bodyMessage = "Hallo " + current.Vorname + " " + current.Name + ", \n um Ihr Passwort zu ändern bestätigen Sie bitte hier: " + resetLink;
                    // If sending fails, the new reset code is already stored but only an error is
                    // shown.
                    if (HerstellerEMail.HerstellerMailSenden(lm.EMail, subject, bodyMessage))
                    {
                        ViewBag.BenutzeInfo = lm.Benutzername;
                        // The view has to read this exact key "Actung". The whole text, h4 tags
                        // included, is HtmlEncoded.
                        TempData["Actung"] = HttpUtility.HtmlEncode("<h4> Bestätigen Sie Ihre E - Mail - Adresse </h4> Bitte den Link eingeben, den wir gesendet haben an: " + lm.EMail + ". Sie können sich alternativ ein neues Passwort setzen.");
                        return View("PasswortReset", current);
                    }
                    else
                    {
                        TempData["Error"] = "PasswortZurücksetzen nicht erfolgreich! Bitte versuchen Sie es später nochmals!";
                    }
                }
            }
            else
            {
                TempData["Error"] = "PasswortZurücksetzen nicht erfolgreich! Bitte überprüfen Sie die Schreibweise!";
            }
            // Every failure path re-renders the request form and shows the TempData error.
            return View();
        }

        // POST: /PasswortVergessen/passwortZuruecksetzen
        [HttpPost]
        public ActionResult passwortZuruecksetzen(BenutzerRegistrierung lm, string id)
        {
            if (isAuthenticated()) return RedirectToAction("Index", "Home");

            // The two passwords are compared before any lookup. On a mismatch both fields are
            // cleared so the view never shows them again.
            if (lm.Passwort != lm.PasswortWdh)
            {
                lm.Passwort = "";
                lm.PasswortWdh = "";
                TempData["Error"] = "Das Passwort stimmt nicht mit der Wiederholung überein";                
                return View("PasswortReset", lm);
            }
            else
            {
                string benutzer = lm.Benutzername;
                // Looks the user up by name only, passing an empty e-mail.
                Benutzer current = Grundfunktionen.GetBenutzer(benutzer, "");
                if (current != null)
                {
                    // The posted id must equal the stored ResetCode and the current time must be
                    // before ResetCodeGueltigBis. This is checked again because the form can be
                    // posted long after the GET check.
                    if (DateTime.Now < current.ResetCodeGueltigBis && id != "" && id == current.ResetCode)
                    {
                        if (Grundfunktionen.updateBenutzerPasswort(current, lm.Passwort))
                        {
                            TempData["Message"] = "Passwortänderung erfolgreich!";
                            // false makes the cookie last only for the browser session.
                            FormsAuthentication.SetAuthCookie(benutzer, false);
                            return RedirectToAction("Index", "Home");
                        }
                        else
                        {
                            lm.Passwort = "";
                            lm.PasswortWdh = "";
                            TempData["Error"] = "Fehler! Cannot update the new password";
                            return View("PasswortReset", lm);
                        }
                    }
                    else
                    {
                        lm.Passwort = "";
                        lm.PasswortWdh = "";
                        TempData["Error"] = "The reset password link has been expired. Please request a new link to reset password!";
                        return View("PasswortReset", lm);
                    }
                }
                else
                {
                    lm.Passwort = "";
                    lm.PasswortWdh = "";
                    TempData["Error"] = "Ihr Benutzer lauftet nicht!";
                    return View("PasswortReset", lm);
                }
            }


        }


        // GET: /PasswortVergessen/passwortZuruecksetzen
        public ActionResult passwortZuruecksetzen(string benutzer, string id)
        {
            if (isAuthenticated()) return RedirectToAction("Index", "Home");

            // A length of 64 matches the code created in Index, so links of any other length are
            // refused before the database lookup.
            if (id != null && id.Length == 64)
            {
                string resetCode = id;
                benutzer = HttpUtility.HtmlDecode(benutzer); // retrieve from query string parameter
                Benutzer current = Grundfunktionen.GetBenutzer(benutzer, "");
                if (current != null)
                {
                    //check if any of the details is expired 
                    //only if its not expired proceed with password reset process
                    bool codeStimmt = (id == current.ResetCode);
                    bool codeGueltig = (DateTime.Now < current.ResetCodeGueltigBis);
                    // A wrong or expired code sets no error message and falls through to the
                    // redirect below.
                    if (codeGueltig && codeStimmt)
                    {
                        // view für die Eingabe
                        var model = new BenutzerRegistrierung();
                        // Only the user name is filled in, so the password fields start empty.
                        model.Benutzername = benutzer;
                        return View("PasswortReset", model);
                    }
                }
                else
                {
                    TempData["Error"] = "PasswortZurücksetzen nicht erfolgreich! Bitte überprüfen Sie die Schreibweise!";
                }
            }
            else
            {
                TempData["Error"] = "Ungültiger Link! Bitte überprüfen Sie die Schreibweise!";
            }
            // Every failed link check ends on the request form, where a new link can be requested.
            return RedirectToAction("Index", "PasswortVergessen");
        }

    }


}
