using lorleRix.DataAccess.braneliaContext;
using lorleRix.DatenVertrag.braneliaDB;
using System;
using System.Data.Entity.Validation;
using System.Linq;

namespace lorleRix.Logik
{
    /// <summary>
    /// Klasse für Logik-Klassen, stellt Funktionen zum Parsen des Benutzers und Prüfung der Berechtigung bereit
    /// </summary>
    public abstract class LogikBase : IDisposable
    {
        /// <summary>
        /// Benutzer (Benutzername@Fahrschulname)
        /// </summary>
        public string Benutzer { get; private set; }

        /// <summary>
        /// Benutzername ohne Fahrschulname
        /// </summary>
        public string Benutzername { get; private set; }

        /// <summary>
        /// Fahrschulname ohne Benutzername  (für Aufruf an FahrschulContext)
        /// </summary>
        public string Fahrschule { get; private set; }

        /// <summary>
        /// Wirft eine Exception, falls der Benutzer das falsche Format hat (Benutzername@Fahrschulname)
        /// </summary>
        /// <param name="benutzer">Benutzer</param>
        protected LogikBase(string benutzer)
        {
            // Parsed before any property is set, so an object with a malformed user name is never
            // created.
            string[] user = ParseBenutzer(benutzer);

            Benutzer = benutzer;
            Benutzername = user[0];
            Fahrschule = user[1];
        }

        /// <summary>
        /// Parst Benutzer in seine Bestandteile. Wirft Exceptions falls der Benutzer nicht das Format Benutzername@Fahrschulname hat.
        /// </summary>
        /// <param name="benutzer">Zu parsender Benutzer</param>
        /// <returns></returns>
        public static string[] ParseBenutzer(string benutzer)
        {
            if (benutzer == null)
                throw new ArgumentException("Benutzer");
            // Exactly one '@' is required; "a@b@c" or a name without '@' is rejected.
            string[] user = benutzer.Split('@');
            if (user.Length != 2)
                throw new FormatException("Benutzer hat ungültiges Format (Benutzername@Fahrschule)!");
            return user;
        }

        /// <summary>
        /// Gibt strings für alle bei der Validierung aufgetretenen Fehler aus
        /// </summary>
        /// <param name="dbEx">Exception, welche bei der DB-Validierung geworfen wurde</param>
        /// <returns>String mit den Validierungsfehlern</returns>
        public static string getValidationErrorString(System.Data.Entity.Validation.DbEntityValidationException dbEx)
        {
            string retStr = "Validation Error:\n";
            foreach (DbEntityValidationResult validationError in dbEx.EntityValidationErrors)
            {
                foreach (DbValidationError err in validationError.ValidationErrors)
                {
                    retStr += string.Format("Property: {0} Error: {1}\n",
                        err.PropertyName, err.ErrorMessage);
                }
            }

            return retStr;
        }

        /// <summary>
        /// Prüft, ob ausreichende Berechtigung für die Aktion vorhanden ist.
        /// </summary>
        /// <param name="benoetigteRolle">Benoetigte Rolle</param>
        protected void BerechtigungPruefen(Rolle benoetigteRolle)
        {
            // Rights are read fresh from the central database on every check, not cached.
            using (var globalContext = new braneliaContext())
            {
                // First() throws InvalidOperationException if the user does not exist, so an
                // unknown user fails rather than passing.
                var benutzerRolle = (from x in globalContext.Benutzer
                            where x.Benutzername == Benutzername && x.Fahrschulname == Fahrschule
                            select x.Rolle).First();

                // Rolle is treated as flags: every bit of the required role must be set, for
                // example required 0b0110 against held 0b0100 fails.
                if ((benutzerRolle & benoetigteRolle) != benoetigteRolle)
                    throw new System.Security.SecurityException("Benutzer hat keine ausreichende Berechtigung!");
            }
        }

        /// <summary>
        /// (Künftig nicht mehr verwenden) Stellt einen neuen Fahrschulkontext bereit
        /// </summary>
        /// <returns>FahrschulContext der Fahrschule des Benutzers</returns>
        protected DataAccess.FSDaten.FahrschulContext GetFahrschulContext()
        {
            return new DataAccess.FSDaten.FahrschulContext(Benutzername, Fahrschule);
        }

        /// <summary>
        /// Gibt die verwendeten Ressourcen frei
        /// </summary>
        public void Dispose()
        {
        }
    }
}
