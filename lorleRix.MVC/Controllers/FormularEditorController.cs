/*
 * An MVC controller for editing forms (Formular), their pages (Seite) and the fields placed on
 * each page, with every action behind the same permission filter for module "FormularEditor". Each
 * action creates a new FormularEditor for the current user name and hands it the loading,
 * numbering, saving, deleting and PDF preview. Only ViewBag and TempData carry anything from an
 * action to its view. Saves redirect back up the chain, page to form and form to Index.
 * FelderLaden and FelderSpeichern exchange a page's fields as JSON, and GetBildSeite serves the
 * stored page image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using lorleRix.DatenVertrag.GlobalDB;
using lorleRix.Logik;
using lorleRix.MVC.Filters;

namespace lorleRix.MVC.Controllers
{
    public class FormularEditorController : Controller
    {
        public FormularEditorController()
        {
            // Breadcrumb names and links are set once per controller instance, before any action
            // runs; EditSeite and EditFelder add a link back to the form on top of this base.
            BCHelper.SetBcNames(ViewBag, "Formular-Editor");
            BCHelper.SetBcLinks(ViewBag, "FormularEditor");
        }

        [BerechtigungFilter(Modul = "FormularEditor", berechtigungDurchRolePrüfen = true)]
        public ActionResult Index()
        {
            FormularEditor formularEditor = new FormularEditor(User.Identity.Name);

            return View(formularEditor.FormularUebersicht());
        }

        [BerechtigungFilter(Modul = "FormularEditor", berechtigungDurchRolePrüfen = true)]
        public ActionResult EditFormular(int? id)
        {
            ViewBag.Title = "Formular bearbeiten";
            FormularEditor formularEditor = new FormularEditor(User.Identity.Name);
            Formular formular;
            // A missing id means a new form: it takes its number from GetFormularNr, starts active
            // and defaults to category "Strassenverkehrsamt"; nothing is stored until the POST.
            if (id == null)
            {
                formular = new Formular()
                {
                    FormularNr = formularEditor.GetFormularNr(),
                    Aktiv = true,
                    Kategorie = "Strassenverkehrsamt"
                };
            }
            else
            {
                formular = formularEditor.FormularDetail(id.Value);
            }

            return View(formular);
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "FormularEditor", berechtigungDurchRolePrüfen = true)]
        public ActionResult EditFormular(Formular formular, string seiteAdd)
        {
            // Any exception from saving lands in TempData["Error"] and the posted form is shown
            // again, so the user's input is kept.
            try
            {
                FormularEditor formularEditor = new FormularEditor(User.Identity.Name);
                formularEditor.FormularSpeichern(formular);
                // seiteAdd is non-null when that submit value was posted; the redirect then reads
                // formular.FormularID after saving, so for a new form it only points somewhere
                // useful if saving filled in the ID.
                if (seiteAdd != null)
                {
                    return RedirectToAction("EditSeite", new { formularID = formular.FormularID });
                }
                else
                {
                    return RedirectToAction("Index");
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                return View(formular);
            }
        }

        [BerechtigungFilter(Modul = "FormularEditor", berechtigungDurchRolePrüfen = true)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteFormular(int id)
        {
            FormularEditor formularEditor = new FormularEditor(User.Identity.Name);
            formularEditor.FormularLoeschen(id);

            return RedirectToAction("Index");
        }

        [BerechtigungFilter(Modul = "FormularEditor", berechtigungDurchRolePrüfen = true)]
        public ActionResult EditSeite(int? id, int formularID)
        {
            BCHelper.AddPrevious(ViewBag, "Formular bearbeiten", "EditFormular", formularID);
            ViewBag.Title = "Seite bearbeiten";
            FormularEditor formularEditor = new FormularEditor(User.Identity.Name);
            Seite seite;
            // A missing id means a new page for formularID, numbered by GetSeiteNr and active by
            // default.
            if (id == null)
            {
                seite = new Seite()
                {
                    FormularID = formularID,
                    SeiteNr = formularEditor.GetSeiteNr(formularID),
                    Aktiv = true
                };
            }
            else
            {
                seite = formularEditor.SeiteDetail(id.Value);
            }

            return View(seite);
        }

        [HttpPost]
        [BerechtigungFilter(Modul = "FormularEditor", berechtigungDurchRolePrüfen = true)]
        public ActionResult EditSeite(Seite seite, HttpPostedFileBase image)
        {
            try
            {
                FormularEditor formularEditor = new FormularEditor(User.Identity.Name);
                if (image != null)
                {
                    // The limit is 4 * 1024 * 1024 = 4,194,304 bytes. Both the content type and
                    // the file extension must say PNG: "scan.PNG" sent as image/png passes, while
                    // "scan.jpg" fails.
                    if (image.ContentLength > (4 * 1024 * 1024))
                    {
                        throw new Exception("Die Größe der Datei darf 4 MB nicht überschreiten");
                    }
                    if (image.ContentType != "image/png" || !image.FileName.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new Exception("Bitte eine PNG-Datei auswählen");
                    }
                    // The whole upload is copied into memory and stored as the page template
                    // together with its content type.
                    var memoryStream = new MemoryStream();
                    image.InputStream.CopyTo(memoryStream);
                    seite.Vorlage = memoryStream.ToArray();
                    seite.ContentType = image.ContentType;
                }
                else if (seite.SeiteID != 0)
                {
                    // Without a new upload, an existing page gets its stored template back, so
                    // saving keeps the earlier image rather than whatever the posted model holds;
                    // a new page without an upload is saved with no template.
                    var db = formularEditor.SeiteDetail(seite.SeiteID);
                    seite.Vorlage = db.Vorlage;
                    seite.ContentType = db.ContentType;
                }

                formularEditor.SeiteSpeichern(seite);
                return RedirectToAction("EditFormular", new { id = seite.FormularID });
            }
            catch (Exception ex)
            {
                // This catch covers the size and type checks as well as saving, and the posted
                // page is shown again.
                TempData["Error"] = ex.Message;
                return View(seite);
            }
        }

        [BerechtigungFilter(Modul = "FormularEditor", berechtigungDurchRolePrüfen = true)]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteSeite(int id, int formularID)
        {
            FormularEditor formularEditor = new FormularEditor(User.Identity.Name);
            formularEditor.SeiteLoeschen(id);

            return RedirectToAction("EditFormular", new { id = formularID });
        }

        [BerechtigungFilter(Modul = "FormularEditor", berechtigungDurchRolePrüfen = true)]
        public ActionResult EditFelder(int id, int formularID)
        {
            BCHelper.AddPrevious(ViewBag, "Formular bearbeiten", "EditFormular", formularID);
            ViewBag.Title = "Felder bearbeiten";
            // Only the ids go to the view; the fields themselves come from FelderLaden.
            ViewBag.SeiteID = id;
            ViewBag.FormularID = formularID;
            return View();
        }

        [BerechtigungFilter(Modul = "FormularEditor", berechtigungDurchRolePrüfen = true)]
        public FileContentResult GetBildSeite(int id)
        {
            FormularEditor formularEditor = new FormularEditor(User.Identity.Name);
            Seite seite = formularEditor.SeiteDetail(id);
            // For a page without a template this returns null, which MVC answers with an empty
            // response.
            if (seite.Vorlage == null)
            {
                return null;
            }
            else
            {
                // A template stored without a content type is served as image/png.
                return new FileContentResult(seite.Vorlage, seite.ContentType ?? "image/png");
            }
        }

        [BerechtigungFilter(Modul = "FormularEditor", berechtigungDurchRolePrüfen = true)]
        public JsonResult FelderLaden(int seiteID)
        {
            FormularEditor formularEditor = new FormularEditor(User.Identity.Name);
            Feld[] felder = formularEditor.FelderDetail(seiteID);
            return Json(felder);
        }

        [BerechtigungFilter(Modul = "FormularEditor", berechtigungDurchRolePrüfen = true)]
        public JsonResult FelderSpeichern(Feld[] felder, int seiteID)
        {
            // When no fields are posted, the binder gives null; it is replaced by an empty array,
            // so FelderSpeichern still runs with zero fields for the page.
            if (felder == null)
            {
                felder = new Feld[] { };
            }
            FormularEditor formularEditor = new FormularEditor(User.Identity.Name);
            formularEditor.FelderSpeichern(felder, seiteID);

            // The reply is always true once saving finished without an exception.
            return Json(true);
        }

        [BerechtigungFilter(Modul = "FormularEditor", berechtigungDurchRolePrüfen = true)]
        public FileResult Vorschau(int id, int? seiteID)
        {
            FormularEditor formularEditor = new FormularEditor(User.Identity.Name);
            // The preview bytes are returned as application/pdf; seiteID may be null and is passed
            // on as is.
            var pdfBytes = formularEditor.Vorschau(id, seiteID);

            return File(pdfBytes, "application/pdf");
        }
    }
}
