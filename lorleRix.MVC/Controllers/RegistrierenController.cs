/*
 * Runs the anonymous registration page. GET shows an empty form model. POST checks the data and
 * that both password fields match, passes the data and request URL to the registration logic,
 * signs the new user in with a forms cookie and redirects home. Failures redisplay the form with a
 * message in TempData.
 */
using System;
using System.Web;
using System.Web.Mvc;
using lorleRix.DatenVertrag.Registrierung;
using lorleRix.Logik.Benutzerverwaltung;
using System.Web.Security;
using System.Data.Entity.Core;

namespace lorleRix.MVC.Controllers
{
    [AllowAnonymous]
    public class RegistrierenController : Controller
    {
        // GET: /Registrieren/

        public ActionResult Index()
        {
            RegisterInfo info = new RegisterInfo();
            // Benutzer is created up front because the POST rejects a model whose Benutzer is
            // null.
            info.Benutzer = new BenutzerRegistrierung();
            return View(info);
        }


        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Index(RegisterInfo ri)
        {
            try
            {
                if (ri != null && ri.Benutzer != null && ModelState.IsValid)
                {
                    if (ri.Benutzer.Passwort != ri.Benutzer.PasswortWdh)
                    {
                        // Both password fields are blanked before the form is redisplayed with
                        // this model.
                        ri.Benutzer.Passwort = "";
                        ri.Benutzer.PasswortWdh = "";
                        TempData["Error"] =
                            "Das Passwort stimmt nicht mit der Wiederholung überein";
                        return View("Index", ri);
                    }

                    Grundfunktionen.Registrieren(ri, Request.Url.ToString());


                    //Da die Registrierung abgeschlossen wurde, kann der Benutzer direkt eingelogt werden
                    string username = ri.Benutzer.Benutzername + "@" + ri.FahrschulAnmeldeName;
                    // The cookie name joins user and school login names, e.g. "max" and "schule1"
                    // give "max@schule1"; false makes it a session-only cookie.
                    FormsAuthentication.SetAuthCookie(username, false);

                    return RedirectToAction("Index", "Home");
                }
                else
                {
                    // Throwing sends invalid data to the catch below, so it gets the same error
                    // display as failures from Registrieren.
                    throw new Exception("Ungültige Registrierungsdaten");
                }
            }
            catch (Exception x)
            {
                // Any exception message becomes the shown error; ri may be null here.
                TempData["Error"] = x.Message;
                return View("Index", ri);
            }
        }
    }
}
