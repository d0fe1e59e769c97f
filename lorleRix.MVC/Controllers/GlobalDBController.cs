/*
 * Lets an authorized user refresh the database shared by all tenants from the configured update
 * server, or download a backup of it. Update and Download both work through a throwaway folder
 * under the system temp path. The folder is created, opened to everyone by BerechtigungenSetzen,
 * and given a uniquely named .bak file, and both are deleted again in a finally block. Update
 * downloads the file and passes its path to Sicherung for restore, while Download has Sicherung
 * write the backup there and returns its bytes. Errors go to TempData and end in a redirect to
 * Index.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using lorleRix.Logik;
using lorleRix.Logik.Sicherung;
using System.Security.Principal;
using System.IO;
using System.Net;
using lorleRix.MVC.Filters;

namespace lorleRix.MVC.Controllers
{
    /// <summary>Der GlobalDBController-Controller zeigt die Aktualisierungsseite für die GlobalDB an (GlobalDB: Pro branelia-Installation wird eine gemeinsame Datenbank geteilt, für alle Mandanten)</summary>
    public class GlobalDBController : Controller
    {
        /// <summary>Initialisiert die neue Instanz des GlobalDBController-Controllers</summary>
        public GlobalDBController()
        {
            BCHelper.SetBcNames(base.ViewBag, "Formulare");
            BCHelper.SetBcLinks(base.ViewBag, "GlobalDB");
        }

        /// <summary>
        /// Called right after the temp folder is created and before Sicherung reads or writes the
        /// .bak file in it. On Windows it adds one inheritable Allow rule for the world SID, so
        /// files created inside receive the same rights. Changing permissions and taking ownership
        /// are not included.
        /// </summary>
        private void BerechtigungenSetzen(string pfad)
        {
            // Unix (Mono) has no ACLs here: the folder is opened to everyone by its mode instead.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                new Mono.Unix.UnixDirectoryInfo(pfad).FileAccessPermissions = Mono.Unix.FileAccessPermissions.AllPermissions;
                return;
            }
            DirectoryInfo info = new DirectoryInfo(pfad);
            // The existing ACL is read and extended rather than replaced, so rules already on the
            // folder stay in place.
            System.Security.AccessControl.DirectorySecurity sec = info.GetAccessControl();

            // Allow Everyone
            sec.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                System.Security.AccessControl.FileSystemRights.ReadData                         // (RD)    - Allows to read data from a file or list the contents of a folder
                        | System.Security.AccessControl.FileSystemRights.WriteData              // (WD)    - Allows to write data to the file or to create a file
                        | System.Security.AccessControl.FileSystemRights.AppendData             // (AD)    - Allows new data to be added to the end of the file or to create subfolders
                        | System.Security.AccessControl.FileSystemRights.ReadExtendedAttributes // (REA)   - Allows to read the extended attributes of a file or folder
                        | System.Security.AccessControl.FileSystemRights.WriteExtendedAttributes// (WEA)   - Allows to write the extended attributes of a file or folder
                        | System.Security.AccessControl.FileSystemRights.ReadAttributes         // (RA)    - Allows to read attributes of a file or folder (such as read-only, and hidden)
                        | System.Security.AccessControl.FileSystemRights.WriteAttributes        // (WA)    - Allows to write attributes of a file or folder
                        | System.Security.AccessControl.FileSystemRights.Delete                 // (D)     - Allows to delete the file or folder
                        | System.Security.AccessControl.FileSystemRights.ReadPermissions,       // (RP)    - Allows to read the file or folder permissions
                System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit,
                System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow));

            info.SetAccessControl(sec);
        }

        /// <summary>Gibt den View zur Aktualisierung der GlobalDB zurück.</summary>
        /// <returns>GlobalDB-Update-View</returns>
        [BerechtigungFilter(Modul = "GlobalDB")]
        public ActionResult Index()
        {
            FormularEditor form = new FormularEditor(User.Identity.Name);
            // Column 3 of each row from FormularUebersicht is collected and sorted alphabetically
            // for the view.
            ViewBag.FormularListe = (from x in form.FormularUebersicht() select x[3]).OrderBy(x => x).ToArray();
            return View();
        }

        /// <summary>Lädt die neue GlobalDB von einem vorgegebenen Pfad und spielt sie als Sicherung ein.</summary>
        /// <returns>Weiterleitung zur Index-Aktion, um den Update-View aufzurufen</returns>
        [ValidateAntiForgeryToken]
        [HttpPost]
        [BerechtigungFilter(Modul = "GlobalDB")]
        public ActionResult Update()
        {
            // Both paths start as null, so the finally block can attempt cleanup even when the
            // failure came before they were set; the exception that cleanup then raises is
            // swallowed.
            string pfad = null, pfad2 = null;
            try
            {
                // Next(1000) yields 0 to 999, for example branelia6_Temp_417. CreateDirectory does
                // nothing if that folder already exists, and the GUID in the file name keeps the
                // files of concurrent requests apart.
                pfad2 = Path.Combine(Path.GetTempPath(), "branelia6_Temp_" + new Random().Next(1000).ToString());
                Directory.CreateDirectory(pfad2);
                BerechtigungenSetzen(pfad2);
                pfad = Path.Combine(pfad2, "branelia_GlobalDB_" + Guid.NewGuid().ToString() + ".bak");
                WebClient dl = new WebClient();
                // The UpdateServer setting is concatenated as-is, so it must end with a slash for
                // the fixed relative path to be appended correctly.
                dl.DownloadFile(System.Configuration.ConfigurationManager.AppSettings["UpdateServer"] + "branelia6/GlobalDB/GlobalDB.bak", pfad);

                Sicherung sic = new Sicherung(User.Identity.Name);
                // Restore runs only after the download has completed, because a failed download
                // throws before Sicherung is created.
                sic.GlobalDBWiederherstellen(pfad);

                TempData["Message"] = "Aktualisierung erfolgreich!";
            }
            catch (Exception ex)
            {
                // Only the message reaches the user, while the full exception is logged for the
                // current user.
                TempData["Error"] = ex.Message;
                Logger.For(User.Identity.Name).Error("Fehler beim Formular-Update", ex);
            }
            finally
            {
                try
                {
                    System.IO.File.Delete(pfad);
                    // Directory.Delete without recursion succeeds only on an empty folder, so the
                    // file has to be deleted first.
                    System.IO.Directory.Delete(pfad2);
                }
                catch (Exception) { }
            }
            return RedirectToAction("Index");
        }

        /// <summary>Gibt die BackupDatei der aktuellen GlobalDB zum Download zurück</summary>
        /// <returns>Die BackupDatei der aktuellen GlobalDB</returns>
        [BerechtigungFilter(Modul = "GlobalDB")]
        public ActionResult Download()
        {
            string pfad = null, pfad2 = null;
            try
            {
                pfad2 = Path.Combine(Path.GetTempPath(), "branelia6_Temp_" + new Random().Next(1000).ToString());
                Directory.CreateDirectory(pfad2);
                BerechtigungenSetzen(pfad2);
                pfad = Path.Combine(pfad2, "branelia_GlobalDB_" + Guid.NewGuid().ToString() + ".bak");
                Sicherung sic = new Sicherung(User.Identity.Name);
                sic.GlobalDBSichern(pfad);
                // The whole backup is read into memory because the finally block deletes the file
                // after this return but before the response is sent.
                byte[] b = System.IO.File.ReadAllBytes(pfad);
                return File(b, "application/octet-stream", "GlobalDB.bak");
            }
            catch (Exception ex)
            {
                // Unlike Update, the error is not logged here; it only reaches Index through
                // TempData.
                TempData["Error"] = ex.Message;
            }
            finally
            {
                try
                {
                    System.IO.File.Delete(pfad);
                    System.IO.Directory.Delete(pfad2);
                }
                catch (Exception) { }
            }
            return RedirectToAction("Index");
        }
    }
}
