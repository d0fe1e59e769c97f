using System;
using System.Linq;
using System.Security.Cryptography;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DataAccess.Verwaltung;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.DatenVertrag.Registrierung;

namespace lorleRix.Logik.Benutzerverwaltung
{
    /// <summary>
    /// Functions on the central database (braneliaDB) that need no logged-in school context.
    /// </summary>
    public static class Grundfunktionen
    {
        /// <summary>
        /// Returns the school with the given name from the central database; throws if there is
        /// none.
        /// </summary>
        public static Fahrschule GetFahrschule(string fahrschulname)
        {
            using (var context = new braneliaContext())
            {
                return context.Fahrschule.Single(f => f.Fahrschulname == fahrschulname);
            }
        }

        /// <summary>
        /// Opens the central database (migrating it on first use) and reads from it; throws when
        /// it cannot be reached.
        /// </summary>
        public static void CheckDbConnection()
        {
            using (var context = new braneliaContext())
            {
                context.Fahrschule.Any();
            }
        }

        /// <summary>
        /// Returns the user Benutzername@Fahrschule, or null if there is none; with an e-mail
        /// address given, only if it is his. Names are matched as the database compares them
        /// (without regard to case).
        /// </summary>
        public static Benutzer GetBenutzer(string benutzer, string email)
        {
            string[] teile = LogikBase.ParseBenutzer((benutzer ?? "").Trim());
            string name = teile[0], fahrschule = teile[1];
            using (var context = new braneliaContext())
            {
                var user = context.Benutzer.FirstOrDefault(b => b.Benutzername == name && b.Fahrschulname == fahrschule);
                if (user != null && !string.IsNullOrEmpty(email) && !string.Equals(user.EMail, email.Trim(), StringComparison.OrdinalIgnoreCase))
                    return null;
                return user;
            }
        }

        /// <summary>
        /// The login name as the account is stored (Benutzername@Fahrschule in the stored
        /// spelling), so a name typed in other case or with blanks around it refers to the same
        /// account everywhere; an unknown name is returned trimmed.
        /// </summary>
        public static string NormalisiereBenutzername(string benutzer)
        {
            var user = GetBenutzer(benutzer, "");
            return user == null ? benutzer.Trim() : user.Benutzername + "@" + user.Fahrschulname;
        }

        /// <summary>
        /// Whether the password is the one of the active user Benutzername@Fahrschule of an
        /// active school. A successful check moves the last login to VorletzterLogin and sets
        /// LetzterLogin to now.
        /// </summary>
        public static bool LoginPruefen(string benutzer, string passwort)
        {
            if (string.IsNullOrEmpty(benutzer) || string.IsNullOrEmpty(passwort) || benutzer.Split('@').Length != 2)
                return false;
            string[] teile = LogikBase.ParseBenutzer(benutzer.Trim());
            string name = teile[0], fahrschule = teile[1];
            using (var context = new braneliaContext())
            {
                var user = context.Benutzer.Include("Fahrschule").FirstOrDefault(b => b.Benutzername == name && b.Fahrschulname == fahrschule);
                if (user == null || !user.Aktiv || user.Fahrschule == null || !user.Fahrschule.Aktiv || !Crypto.VerifyHashedPassword(user.Passwort, passwort))
                    return false;
                user.VorletzterLogin = user.LetzterLogin;
                user.LetzterLogin = DateTime.Now;
                context.Configuration.ValidateOnSaveEnabled = false;
                context.SaveChanges();
                return true;
            }
        }

        /// <summary>
        /// A random code of the given length from letters and digits.
        /// </summary>
        public static string SicherheitscodeGenerieren(int laenge)
        {
            const string zeichen = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            byte[] zufall = new byte[laenge];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(zufall);
            return new string(zufall.Select(b => zeichen[b % zeichen.Length]).ToArray());
        }

        /// <summary>
        /// Registers a new school: its own database with a new SQL login (db_owner), its Mandant
        /// and school record in braneliaDB, and its first user as Administrator, whose
        /// permission profiles are then laid out in the school's database. The maker is told of
        /// the registration by mail (the password is not in it). Throws if the school login name
        /// is taken or the database or login cannot be created.
        /// </summary>
        public static void Registrieren(RegisterInfo ri, string url)
        {
            string fahrschulname = ri.FahrschulAnmeldeName;
            DateTime jetzt = DateTime.Now;
            using (var context = new braneliaContext())
            {
                if (context.Fahrschule.Any(f => f.Fahrschulname == fahrschulname))
                    throw new Exception("Der Anmeldename der Fahrschule ist bereits vergeben!");

                string dbName = "FS_" + fahrschulname;
                string dbUser = DBSicherheitsfunktionen.getNewSQLBenutzerName();
                string dbPasswort = SicherheitscodeGenerieren(32);
                var sicherheit = new DBSicherheitsfunktionen(braneliaContext.GetConnectionString(), dbName);
                if (!sicherheit.CreateEmptyDatabase())
                    throw new Exception("Die Datenbank der Fahrschule konnte nicht angelegt werden!");
                if (!sicherheit.SQLBenutzerAnlegen(dbUser, dbPasswort))
                    throw new Exception("Der Datenbank-Benutzer der Fahrschule konnte nicht angelegt werden!");

                // Fields the form does not ask for (Telefon2, AvisiereinstellungenID, Wertestring)
                // are stored empty, which the Required checks would refuse.
                context.Configuration.ValidateOnSaveEnabled = false;
                var mandant = new Mandant { Mandantname = ri.Firma1, Firma = ri.Firma1, Kundennummer = fahrschulname, Strasse = ri.Strasse, Postleitzahl = ri.PLZ, Ort = ri.Ort, Land = "Deutschland", Telefon1 = ri.Telefon, Telefax = ri.Fax, AngelegtAm = jetzt };
                context.Mandant.Add(mandant);
                context.Fahrschule.Add(new Fahrschule
                {
                    Fahrschulname = fahrschulname, Firma1 = ri.Firma1, Firma2 = ri.Firma2, Strasse = ri.Strasse, Postleitzahl = ri.PLZ, Plz = ri.PLZ, Ort = ri.Ort, Land = "Deutschland",
                    Telefon = ri.Telefon, Telefon1 = ri.Telefon, Telefon2 = ri.Fax ?? "", eMail = ri.EMail, AvisiereinstellungenID = "", Wertestring = "", Aktiv = true,
                    DBName = dbName, DBUser = dbUser, DBPasswort = dbPasswort, Erstelldatum = jetzt, AngelegtAm = jetzt, Mandant = mandant
                });
                var b = ri.Benutzer;
                context.Benutzer.Add(new Benutzer
                {
                    Benutzername = b.Benutzername, Fahrschulname = fahrschulname, Anrede = b.Anrede, Nachname = b.Name, Name = b.Name, Vorname = b.Vorname,
                    Taetigkeit = Rolle.Administrator.ToString(), EMail = b.EMail, Aktiv = true, Rolle = Rolle.Administrator, Passwort = Crypto.HashPassword(b.Passwort),
                    LetzterLogin = jetzt, VorletzterLogin = jetzt, Erstelldatum = jetzt, AngelegtAm = jetzt, GeaendertAm = jetzt
                });
                context.SaveChanges();
            }

            new Berechtigungen.Berechtigungen(ri.Benutzer.Benutzername + "@" + fahrschulname).standardBerechtigungenLaden();
            EMail.HerstellerEMail.HerstellerMailSenden("Neue Registrierung: " + fahrschulname, ri + "\n\n" + ri.Benutzer + "\nRegistriert über: " + url);
        }

        /// <summary>
        /// Stores a password-reset code for the user, valid for one day.
        /// </summary>
        public static void updateBenutzerResetCode(Benutzer benutzer, string resetCode)
        {
            using (var context = new braneliaContext())
            {
                var user = context.Benutzer.Single(b => b.Benutzername == benutzer.Benutzername && b.Fahrschulname == benutzer.Fahrschulname);
                user.ResetCode = resetCode;
                user.ResetCodeGueltigBis = DateTime.Now.AddDays(1);
                context.Configuration.ValidateOnSaveEnabled = false;
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Sets the user's new password and uses up his reset code; false if the user is gone or
        /// the password is empty.
        /// </summary>
        public static bool updateBenutzerPasswort(Benutzer benutzer, string passwort)
        {
            if (string.IsNullOrEmpty(passwort))
                return false;
            using (var context = new braneliaContext())
            {
                var user = context.Benutzer.SingleOrDefault(b => b.Benutzername == benutzer.Benutzername && b.Fahrschulname == benutzer.Fahrschulname);
                if (user == null)
                    return false;
                user.Passwort = Crypto.HashPassword(passwort);
                user.ResetCode = null;
                user.ResetCodeGueltigBis = null;
                user.GeaendertAm = DateTime.Now;
                context.Configuration.ValidateOnSaveEnabled = false;
                context.SaveChanges();
                return true;
            }
        }
    }
}
