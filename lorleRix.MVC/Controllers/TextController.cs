/*
 * Lets a user view and edit one stored Text record, including an uploaded logo, and serves that
 * logo as a file. Each action builds its own Texte instance for the signed-in user's name and
 * disposes it when the action ends. The POST action replaces the logo only when a file is uploaded
 * and otherwise carries the stored logo over before saving.
 */
using lorleRix.DatenVertrag;
using lorleRix.Logik.Texte;
using lorleRix.MVC.Filters;
using System;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace lorleRix.MVC.Controllers
{
    public class TextController : Controller
    {
        public TextController()
        {
            BCHelper.SetBcNames(ViewBag, new[] { "Einstellungen", "Texte" });
            BCHelper.SetBcLinks(ViewBag, new[] { "Einstellungen", "Text" });
        }

        [BerechtigungFilter(Modul = "Text")]
        public ActionResult Index()
        {
            using (Texte logik = new Texte(User.Identity.Name))
            {
                return View(logik.GetText());
            }
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "Text")]
        public ActionResult Index(Text text,
               HttpPostedFileBase logofile)
        {
            using (Texte logik = new Texte(User.Identity.Name))
            {
                try
                {
                    if (logofile != null)
                    {
                        // The limit is 4*1024*1024 = 4,194,304 bytes; a larger file throws, so
                        // nothing is saved and the catch below reports the message.
                        if (logofile.ContentLength > 4*1024*1024)
                        {
                            throw new Exception("Die Größe der Datei darf 4 MB nicht überschreiten");
                        }

                        var stream = new MemoryStream();
                        logofile.InputStream.CopyTo(stream);
                        text.Logo = stream.ToArray();
                        text.LogoContentType = logofile.ContentType;
                    }
                    else
                    {
                        // With no upload, the stored logo and content type are copied onto the
                        // posted text, so SaveText keeps them rather than whatever model binding
                        // left in Logo.
                        var t = logik.GetText();
                        text.Logo = t.Logo;
                        text.LogoContentType = t.LogoContentType;
                    }
                    logik.SaveText(text);
                    ViewBag.Message = "Die Änderungen wurden gespeichert";
                }
                catch (Exception e)
                {
                    // Any failure, from the size check or SaveText, lands here; the view still
                    // gets the posted values, so the user's input stays on screen.
                    ViewBag.Error = "Fehler beim Speichern: " + e.Message;
                }

                return View(text);
            }
        }

        [BerechtigungFilter(Modul = "Text")]
        public FileContentResult GetLogo()
        {
            using (Texte logik = new Texte(User.Identity.Name))
            {
                var text = logik.GetText();
                // When no content type was stored, the response falls back to "image/jpg".
                return new FileContentResult(text.Logo,
                                             text.LogoContentType ??
                                             "image/jpg");
            }
        }
    }
}
