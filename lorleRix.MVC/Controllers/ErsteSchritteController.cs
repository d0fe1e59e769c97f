/*
 * Shows a four-step setup checklist whose state depends on a progress number fetched for the
 * signed-in user. Index asks the logic class for that number, disposes it, and then picks one of
 * five fixed layouts. Each layout writes five HTML fragments and a percentage into ViewBag for the
 * view. Steps before the current one are marked done, only the current step is wrapped in a link
 * to where it is done, and later steps are shown inert. No state is kept between requests, so the
 * page is rebuilt from the number on every call.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace lorleRix.MVC.Controllers
{
    /// <summary>
    /// Holds no fields, so each call to Index works only from the current user and the logic layer.
    /// </summary>
    public class ErsteSchritteController : Controller
    {
        /// <summary>
        /// Builds the checklist for the current user and returns the default view with
        /// ButtonFahrzeug, ButtonFahrlehrer, ButtonTexte, ButtonPreisliste, ButtonFertig and
        /// Prozent set in ViewBag.
        /// </summary>
        public ActionResult Index()
        {
            int status = 0;
            // The logic object is created from the user's name and lives only inside this using
            // block. It is disposed before any HTML is built, and only the integer result leaves
            // the block.
            using (var ersteschritte = new lorleRix.Logik.ErsteSchritte.ErsteSchritte(this.User.Identity.Name))
            {
                status = ersteschritte.Statusindex();
            }

            // Every branch sets all five fragments and Prozent, so the view gets the same set of
            // values whichever branch runs. Finished steps use alert-success with icon-check. The
            // one step to do next is alert-info inside an anchor. Steps not yet reachable use
            // alert-well with icon-check-empty.
            switch(status)
            {
                // Nothing done yet, so only the vehicle step is a link, and it points at
                // Fahrzeug/Create.
                case 0:
                    // Url.Action builds the address from the app's routes, so the link follows the
                    // routing table instead of a fixed path.
                    ViewBag.ButtonFahrzeug = "<a href='" + @Url.Action("Create", "Fahrzeug") + "'><div class='alert alert-info'>Fahrzeug anlegen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div></a>";
                    ViewBag.ButtonFahrlehrer = "<div class='alert alert-well'>Fahrlehrer anlegen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div>";
                    ViewBag.ButtonTexte = "<div class='alert alert-well'>Texte anlegen / Einstellungen vornehmen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div>";
                    ViewBag.ButtonPreisliste = "<div class='alert alert-well'>Preisliste anlegen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div>";
                    ViewBag.ButtonFertig = "<div class='alert alert-well'>Fertig! zum Hauptmenü" +
                        "<div class='pull-right'><i class='icon-thumbs-up-alt'></i></div></div>";
                    // Prozent is stored as text and equals the status times 25 in cases 0 to 4;
                    // for example, status 3 gives "75".
                    ViewBag.Prozent = "0";
                    break;
                // One step done: the vehicle step is shown finished and the link moves on to
                // Fahrlehrer/Create.
                case 1:
                    ViewBag.ButtonFahrzeug = "<div class='alert alert-success'>Fahrzeug anlegen" +
                        "<div class='pull-right'><i class='icon-check'></i></div></div>";
                    ViewBag.ButtonFahrlehrer = "<a href='" + @Url.Action("Create", "Fahrlehrer") + "'><div class='alert alert-info'>Fahrlehrer anlegen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div></a>";
                    ViewBag.ButtonTexte = "<div class='alert alert-well'>Texte anlegen / Einstellungen vornehmen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div>";
                    ViewBag.ButtonPreisliste = "<div class='alert alert-well'>Preisliste anlegen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div>";
                    ViewBag.ButtonFertig = "<div class='alert alert-well'>Fertig! zum Hauptmenü" +
                        "<div class='pull-right'><i class='icon-thumbs-up-alt'></i></div></div>";
                    ViewBag.Prozent = "25";
                    break;
                // Two steps done: the link now points to Text/Index, an index action rather than a
                // Create action like the other steps.
                case 2:
                    ViewBag.ButtonFahrzeug = "<div class='alert alert-success'>Fahrzeug anlegen" +
                        "<div class='pull-right'><i class='icon-check'></i></div></div>";
                    ViewBag.ButtonFahrlehrer = "<div class='alert alert-success'>Fahrlehrer anlegen" +
                        "<div class='pull-right'><i class='icon-check'></i></div></div>";
                    ViewBag.ButtonTexte = "<a href='" + @Url.Action("Index", "Text") + "'><div class='alert alert-info'>Texte anlegen / Einstellungen vornehmen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div></a>";
                    ViewBag.ButtonPreisliste = "<div class='alert alert-well'>Preisliste anlegen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div>";
                    ViewBag.ButtonFertig = "<div class='alert alert-well'>Fertig! zum Hauptmenü" +
                        "<div class='pull-right'><i class='icon-thumbs-up-alt'></i></div></div>";
                    ViewBag.Prozent = "50";
                    break;
                // Three steps done: only the price list remains open, linked to Preisliste/Create.
                case 3:
                    ViewBag.ButtonFahrzeug = "<div class='alert alert-success'>Fahrzeug anlegen" +
                        "<div class='pull-right'><i class='icon-check'></i></div></div>";
                    ViewBag.ButtonFahrlehrer = "<div class='alert alert-success'>Fahrlehrer anlegen" +
                        "<div class='pull-right'><i class='icon-check'></i></div></div>";
                    ViewBag.ButtonTexte = "<div class='alert alert-success'>Texte anlegen / Einstellungen vornehmen" +
                        "<div class='pull-right'><i class='icon-check'></i></div></div>";
                    ViewBag.ButtonPreisliste = "<a href='" + @Url.Action("Create", "Preisliste") + "'><div class='alert alert-info'>Preisliste anlegen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div></a>";
                    ViewBag.ButtonFertig = "<div class='alert alert-well'>Fertig! zum Hauptmenü" +
                        "<div class='pull-right'><i class='icon-thumbs-up-alt'></i></div></div>";
                    ViewBag.Prozent = "75";
                    break;
                // All four steps done: every step shows a check, and only now does the final entry
                // become a link back to Home/Index.
                case 4:
                    ViewBag.ButtonFahrzeug = "<div class='alert alert-success'>Fahrzeug anlegen" +
                        "<div class='pull-right'><i class='icon-check'></i></div></div>";
                    ViewBag.ButtonFahrlehrer = "<div class='alert alert-success'>Fahrlehrer anlegen" +
                        "<div class='pull-right'><i class='icon-check'></i></div></div>";
                    ViewBag.ButtonTexte = "<div class='alert alert-success'>Texte anlegen / Einstellungen vornehmen" +
                        "<div class='pull-right'><i class='icon-check'></i></div></div>";
                    ViewBag.ButtonPreisliste = "<div class='alert alert-success'>Preisliste anlegen" +
                        "<div class='pull-right'><i class='icon-check'></i></div></div>";
                    ViewBag.ButtonFertig = "<a href='" + @Url.Action("Index", "Home") + "'><div class='alert alert-info'>Fertig! zum Hauptmenü" +
                        "<div class='pull-right'><i class='icon-thumbs-up-alt'></i></div></div></a>";
                    ViewBag.Prozent = "100";
                    break;
                // Any other value, such as a negative number or one above 4, produces the same
                // output as status 0. The checklist then shows the vehicle step as next, at 0
                // percent.
                default:
                    ViewBag.ButtonFahrzeug = "<a href='" + @Url.Action("Create", "Fahrzeug") + "'><div class='alert alert-info'>Fahrzeug anlegen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div></a>";
                    ViewBag.ButtonFahrlehrer = "<div class='alert alert-well'>Fahrlehrer anlegen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div>";
                    ViewBag.ButtonTexte = "<div class='alert alert-well'>Texte anlegen / Einstellungen vornehmen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div>";
                    ViewBag.ButtonPreisliste = "<div class='alert alert-well'>Preisliste anlegen" +
                        "<div class='pull-right'><i class='icon-check-empty'></i></div></div>";
                    ViewBag.ButtonFertig = "<div class='alert alert-well'>Fertig! zum Hauptmenü" +
                        "<div class='pull-right'><i class='icon-thumbs-up-alt'></i></div></div>";
                    ViewBag.Prozent = "0";
                    break;
            }

            // Returns the view named after the action. The fragments are plain strings, so they
            // appear as markup only where the view writes them out without HTML encoding.
            return View();
        }
    }
}
