/*
 * Handles sign-in and sign-out: the GET form triggers a database check, and the POST validates
 * credentials with the Membership provider, loads the user's standard permissions and issues a
 * forms-authentication cookie. Failures end in TempData["Error"] and the login view again, while
 * Logout and CheckDB report through a redirect to the login page.
 */
using lorleRix.MVC.App_Code;
using lorleRix.MVC.Models;
using System;
using System.Web.Mvc;
using System.Web.Security;

namespace lorleRix.MVC.Controllers
{
    [AllowAnonymous]
    public class LoginController : Controller
    {
        //
        // GET: /Login/
        [OutputCache(NoStore = true, Duration = 0, VaryByParam = "None")]
        public ActionResult Index()
        {
            //DB-Prüfung im Background starten
            TaskHelper th = new TaskHelper();
            // The check is passed as a lambda to TaskHelper.StartThread; its outcome is not used
            // here, and the view gets an empty LoginModel.
            th.StartThread(() => Logik.Benutzerverwaltung.Grundfunktionen.CheckDbConnection());

            return View(new LoginModel());
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Index(LoginModel lm, string ReturnUrl)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    if (Membership.ValidateUser(lm.Benutzername, lm.Passwort))
                    {
                        // Permissions and the cookie both use the normalized name rather than the
                        // raw input, and lm.remember decides whether the cookie is persistent.
                        string benutzername = Logik.Benutzerverwaltung.Grundfunktionen.NormalisiereBenutzername(lm.Benutzername);

                        Logik.Berechtigungen.Berechtigungen berechtigungen = new Logik.Berechtigungen.Berechtigungen(benutzername);
                        berechtigungen.standardBerechtigungenLaden();

                        FormsAuthentication.SetAuthCookie(benutzername, lm.remember);
                        // Only a non-empty local ReturnUrl is followed; any other value leads to
                        // Home/Index, so a login link cannot redirect off the site.
                        if (!String.IsNullOrEmpty(ReturnUrl) && this.Url.IsLocalUrl(ReturnUrl))
                        {
                            return Redirect(ReturnUrl);
                        }
                        else
                        {
                            return RedirectToAction("Index", "Home");
                        }
                    }
                    else
                    {
                        TempData["Error"] = "Login nicht erfolgreich!" + "\nBenutzer konnte nicht angemeldet werden!";
                    }
                }
                else
                {
                    TempData["Error"] = "Login nicht erfolgreich!" + "\nModel nicht gültig!";
                }
            }
            catch (Exception ex)
            {
                // Any exception from validation, permission loading or the cookie is caught and
                // its message shown on the login view.
                TempData["Error"] = "Login nicht erfolgreich!!! " + "\n" + ex.Message;
            }
            return View("Index");
        }

        public ActionResult Logout()
        {
            Session.Clear();
            FormsAuthentication.SignOut();
            ViewBag.Message = "Logout erfolgreich!";

            return RedirectToAction("Index", "Login");
        }

        public ActionResult Impressum()
        {
            return View();
        }
		
		public ActionResult CheckDB()
		{
			try
			{
				// Unlike the GET Index, this runs the check directly, and TempData carries the
				// result or the full exception text across the redirect.
				Logik.Benutzerverwaltung.Grundfunktionen.CheckDbConnection();
				TempData["Message"] = "Datenbankverbindung OK";
			}
			catch (Exception ex)
			{
				TempData["Error"] = ex.Message;
				TempData["ErrorDetail"] = ex.ToString();
			}

			return RedirectToAction("Index", "Login");
		}
    }
}
