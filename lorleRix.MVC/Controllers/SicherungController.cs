/*
 * Lets a user download a backup file and upload one to restore from, both behind the Sicherung
 * permission filter and an anti-forgery token. Each action creates a fresh, GUID-named folder
 * under the system temp path, opens its permissions and works on one file inside it. Backup has
 * Sicherung write that file and then reads it into memory; Restore copies the upload there and
 * passes the path to Sicherung. Errors go to TempData and the log. A finally block always tries to
 * remove the file and the folder.
 */
using lorleRix.Logik.Sicherung;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;

namespace lorleRix.MVC.Controllers
{
    public class SicherungController : Controller
    {
        #region Konstruktoren

        /// <summary>
        /// Der Seite den Titel etc. setzen
        /// </summary>
        public SicherungController()
        {
            BCHelper.SetBcNames(ViewBag, new string[] { "Sicherung" });
        }

        #endregion

        /// <summary>
        /// On Windows this grants the world SID (Everyone) read, write, append, attribute, delete
        /// and read-permission rights. The inheritance flags pass these rights on to files and
        /// subfolders created in the folder later, such as the backup file.
        /// </summary>
        private void BerechtigungenSetzen(string pfad)
        {
            // Unix (Mono) has no ACLs here: the folder is opened to everyone by its mode instead.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                new Mono.Unix.UnixDirectoryInfo(pfad).FileAccessPermissions = Mono.Unix.FileAccessPermissions.AllPermissions;
                return;
            }
            DirectoryInfo dInfo = new DirectoryInfo(pfad);
            DirectorySecurity dSecurity = dInfo.GetAccessControl();
            FileSystemAccessRule fsar = new FileSystemAccessRule(
                new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes
                | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes
                | FileSystemRights.Delete | FileSystemRights.ReadPermissions,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None,
                AccessControlType.Allow);
            // The rule only reaches the disk when SetAccessControl writes the changed ACL back.
            dSecurity.AddAccessRule(fsar);
            dInfo.SetAccessControl(dSecurity);

        }

        #region Section

        [Filters.BerechtigungFilter(Modul = "Sicherung")]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Backup der empfangenen Datenbank in ein ZIP-File
        /// </summary>
        [Filters.BerechtigungFilter(Modul = "Sicherung")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Backup(string s)
        {
            // These are declared outside the try so that finally can use them. If a failure comes
            // before they are assigned, they stay null, and the cleanup's exception is swallowed.
            string serverDat = null, pfad = null;
            try
            {
                //erstelle einen zufälligen Pfad im Zielverzeichnis, da in diesen Ordner jeder Schreibrechte hat.
                pfad = Path.Combine(Path.GetTempPath(), "branelia6_Temp_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(pfad);
                //Berechtigungen setzen
                BerechtigungenSetzen(pfad);

                //erstelle einen zufälligen Dateinamen im Zielpfad
                serverDat = Path.Combine(pfad, "braneliaBackup_" + Guid.NewGuid().ToString() + ".if6");

                Sicherung sicherung = new Sicherung(User.Identity.Name);
                //sichere die Datenbank
                sicherung.Sichern(serverDat);
                //lädt das ZIP-File in den Speicher
                byte[] datei = System.IO.File.ReadAllBytes(serverDat);

                //BetriebsID entfernen
                string betriebsId = User.Identity.Name.Split('@')[1];
                //erstelle einen Zeitstempel für den Downloadnamen
                string tempName = "branelia-Backup-" + betriebsId + "-" + DateTime.Now.ToString("yyyyMMdd") + ".if6";

                Logik.Logger.For(User.Identity.Name).Info("Backup erfolgreich!");

                // The file is already in memory, so finally may delete it before the response is
                // sent. The download name takes the user-name part after the first '@', for
                // example "x@1234" gives 1234, plus the current date as yyyyMMdd.
                return File(datei, System.Net.Mime.MediaTypeNames.Application.Octet, tempName);
            }
            catch (Exception ex)
            {
                // Only the message reaches the user; the full exception goes to the log.
                TempData["Error"] = ex.Message;
                Logik.Logger.For(User.Identity.Name).Error("Fehler beim Backup", ex);
            }
            finally
            {
                //lösche ggf. den Zwischenspeicher
                try
                {
                    // The file must go first, because Directory.Delete without the recursive flag
                    // removes only an empty folder. Failures here are ignored.
                    System.IO.File.Delete(serverDat);
                    System.IO.Directory.Delete(pfad);
                }
                catch (Exception)
                { }
            }

            return RedirectToAction("Index");
        }

        /// <summary>
        /// Wiederherstellung der Datenbank
        /// </summary>
        [Filters.BerechtigungFilter(Modul = "Sicherung")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Restore(HttpPostedFileBase restoreFile)
        {
            string serverDat = null, pfad = null;
            try
            {
                // Only the extension is checked, case-insensitively, so "a.IF6" passes. A missing
                // upload fails here, before any folder exists.
                if (restoreFile == null || !restoreFile.FileName.EndsWith(".if6", StringComparison.OrdinalIgnoreCase))
                {
                    throw new Exception("Ungültige Datei");
                }
                //erstelle einen zufälligen Pfad im Zielverzeichnis -> normale SQL-Dienste haben dort Schreibrechte, daher zwischenspeichern.
                pfad = Path.Combine(Path.GetTempPath(), "branelia6_Temp_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(pfad);
                //Berechtigungen setzen
                BerechtigungenSetzen(pfad);

                //erstelle einen zufälligen Dateinamen im Zielpfad
                serverDat = Path.Combine(pfad, "braneliaBackup_" + Guid.NewGuid().ToString() + ".if6");


                //lade Datei in den Zwischenspeicher
                using (FileStream fs = new FileStream(serverDat, FileMode.CreateNew, FileAccess.ReadWrite))
                {
                    // The using block closes the stream before Wiederherstellen opens the same
                    // file.
                    restoreFile.InputStream.CopyTo(fs);
                }

                Sicherung s = new Sicherung(User.Identity.Name);
                //lade Datei aus dem Zwischenspeicher und spiele sie ein
                s.Wiederherstellen(serverDat, true);
                TempData["Message"] = "Wiederherstellung erfolgreich!";

                Logik.Logger.For(User.Identity.Name).Info("Restore erfolgreich!");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                Logik.Logger.For(User.Identity.Name).Error("Fehler beim Restore", ex);
            }
            finally
            {
                //lösche ggf. den Zwischenspeicher
                try
                {
                    System.IO.File.Delete(serverDat);
                    System.IO.Directory.Delete(pfad);
                }
                catch (Exception)
                { }
            }

            // Success and failure both end here, and TempData carries the message to the next
            // request.
            return RedirectToAction("Index");
        }
        #endregion
    }
}
