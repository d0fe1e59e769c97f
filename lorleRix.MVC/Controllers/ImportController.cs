/*
 * Takes an uploaded .ids file, copies it into the temp folder under a name made from the user's
 * school and a new Guid, and runs the import on a background thread. The browser is then
 * redirected to the progress page and reads the import log through GetLog. The log sits beside the
 * copied file with a .log extension, and GetLog rebuilds that path from the identifier and the
 * current identity. TempData["LogIdentifier"] carries the identifier from the POST to Progress,
 * and TempData["Error"] carries messages back to Index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using lorleRix;
using lorleRix.MVC;
using lorleRix.MVC.App_Code;
using lorleRix.Logik;
using lorleRix.MVC.Filters;
using lorleRix.Import;

namespace lorleRix.MVC.Controllers
{
    /// <summary>
    /// Controller für den Import einer *.ids-Datei.
    /// </summary>
    public class ImportController : Controller
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der ImportController-Klasse.
        /// </summary>
        public ImportController()
        {
            // Sets the breadcrumb label "Import" in the constructor, so it applies to every action
            // of this controller.
            BCHelper.SetBcNames(ViewBag, new string[] { "Import" });
        }
        /// <summary>
        /// Gibt die Startseite des Imports zurück.
        /// </summary>
        /// <returns>Die Ansicht.</returns>
        [BerechtigungFilter(Modul = "Import")]
        public ActionResult Index()
        {
            try
            {
                // Any exception from the licence check only sets the error text; the selection
                // page is still shown.
                Logik.Fahrschulverwaltung.Lizenzpruefung check = new Logik.Fahrschulverwaltung.Lizenzpruefung(User.Identity.Name);
                check.Check_LizenzVorhanden();
            }
            catch (Exception)
            {
                TempData["Error"] = "Bitte tragen Sie vor dem Import einen gültigen Lizenzcode ein!";
            }
            ViewBag.Title = "Datei auswählen";
            return View();
        }

        /// <summary>
        /// Behandelt den POST-Aufruf zum Starten des Imports.
        /// </summary>
        /// <param name="idsfile">Die im Formular ausgewählte ids-Datei.</param>
        /// <param name="mdbBenutzer">Der Benutzername der Fahrschulverwaltung.</param>
        /// <param name="mdbPasswort">Das Passwort der Fahrschulverwaltung.</param>
        /// <returns>Die Ansicht.</returns>
        [HttpPost]
        [ValidateAntiForgeryToken]
        [BerechtigungFilter(Modul = "Import")]
        public ActionResult Index(HttpPostedFileBase idsfile, string mdbBenutzer, string mdbPasswort)
        {
            ViewBag.Title = "Datei auswählen";
            try
            {
                // The extension check ignores case, so "daten.IDS" passes; a null file or any
                // other extension throws below and ends up as the error message.
                if (idsfile != null && idsfile.FileName.EndsWith(".ids", StringComparison.OrdinalIgnoreCase))
                {
                    // The identity is split at '@': "user@school1" gives benutzer "user" and
                    // fahrschule "school1"; a name without '@' throws at index 1 and is caught
                    // below.
                    string benutzer = User.Identity.Name.Split('@')[0];
                    string fahrschule = User.Identity.Name.Split('@')[1];
                    Guid id = Guid.NewGuid();
                    // The new Guid keeps paths of parallel imports apart, and FileMode.CreateNew
                    // fails rather than overwrite an existing file.
                    string idsPath = Path.Combine(Path.GetTempPath(), $"Branelia_{fahrschule}_Import_{id}.ids");
                    using (FileStream fs = new FileStream(idsPath, FileMode.CreateNew, FileAccess.ReadWrite))
                        idsfile.InputStream.CopyTo(fs);
                    // GetLog rebuilds exactly this log name from the identifier and the school, so
                    // both formats must stay in step.
                    string logFile = Path.ChangeExtension(idsPath, ".log");
                    // The prefix must match the StartsWith and Replace in GetLog.
                    string logIdentifier = "BraneliaImport_" + id;
                    Import.Logger logger = new Import.Logger(logFile, User.Identity.Name);
                    TempData["LogIdentifier"] = logIdentifier;
                    TaskHelper th = new TaskHelper();
                    // The import runs on a separate thread, so the request returns right away; the
                    // lambda captures the path, the logger and the credentials.
                    th.StartThread(() =>
                    {
                        Import.Import import = new Import.Import(logger);
                        import.Importieren(idsPath, mdbBenutzer, mdbPasswort, benutzer, fahrschule);
                    });
                    logger.ImportStart();
                    return RedirectToAction("Progress");
                }
                else
                    throw new Exception("Die Datei ist ungültig!");
            }
            catch (Exception e)
            {
                // The same form view is returned with the message in TempData.
                TempData["Error"] = "Fehler: " + e.Message;
            }
            return View();
        }

        /// <summary>
        /// Zeigt den Fortschritt des Imports an.
        /// </summary>
        /// <returns>Die Ansicht.</returns>
        [BerechtigungFilter(Modul = "Import")]
        public ActionResult Progress()
        {
            // Without an identifier, for example when the page is opened directly, the user is
            // sent back to Index.
            if (TempData["LogIdentifier"] == null)
            {
                TempData["Error"] = "NULL";
                return RedirectToAction("Index");
            }
            ViewBag.Title = "Import wird durchgeführt";
            return View();
        }

        /// <summary>
        /// Liest die Log-Datei des laufenden Imports.
        /// </summary>
        /// <param name="logIdentifier">Der eindeutige Identifier der log-Datei.</param>
        /// <returns>Das JSON-Objekt.</returns>
        [BerechtigungFilter(Modul = "Import")]
        public JsonResult GetLog(string logIdentifier)
        {
            try
            {
                if (logIdentifier != null && logIdentifier.StartsWith("BraneliaImport_"))
                {
                    // A remainder that is not a Guid throws and is swallowed, so only a parsed
                    // Guid reaches the path.
                    Guid id = Guid.Parse(logIdentifier.Replace("BraneliaImport_", ""));
                    // The school comes from the current identity, so only log names of the user's
                    // own school are built.
                    string fahrschule = User.Identity.Name.Split('@')[1];
                    string logFile = Path.Combine(Path.GetTempPath(), $"Branelia_{fahrschule}_Import_{id}.log");
                    // FileShare.ReadWrite allows the file to be read while another handle still
                    // has it open for writing.
                    using (FileStream fs = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        StreamReader sr = new StreamReader(fs);
                        string log = sr.ReadToEnd();
                        return Json(new
                        {
                            log = log,
                            success = true,
                            error = false
                        }, JsonRequestBehavior.AllowGet);
                    }
                }
            }
            catch (Exception)
            {
            }
            // A missing or invalid identifier and any read failure all end here with null instead
            // of a JSON object.
            return null;
        }
    }
}
