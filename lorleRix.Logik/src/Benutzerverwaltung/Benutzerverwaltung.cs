using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.DatenVertrag.Registrierung;

namespace lorleRix.Logik.Benutzerverwaltung
{
    /// <summary>
    /// The users of the caller's school (braneliaDB) with their permission profile and the
    /// instructor (school database) whose login they are.
    /// </summary>
    public class Benutzerverwaltung : LogikBase
    {
        public Benutzerverwaltung(string benutzer) : base(benutzer)
        {
        }

        /// <summary>The school's users, ordered by name.</summary>
        public List<Benutzer> BenutzerUebersicht()
        {
            using (var context = new braneliaContext())
            {
                return context.Benutzer.Where(b => b.Fahrschulname == Fahrschule).OrderBy(b => b.Benutzername).ToList();
            }
        }

        /// <summary>The user of the school as the edit form shows him, without password; throws if there is none.</summary>
        public BenutzerRegistrierung BenutzerDetail(string benutzername)
        {
            using (var context = new braneliaContext())
            using (var fsContext = GetFahrschulContext())
            {
                var b = context.Benutzer.FirstOrDefault(x => x.Benutzername == benutzername && x.Fahrschulname == Fahrschule);
                if (b == null)
                    throw new Exception("Der Benutzer " + benutzername + " existiert nicht!");
                var fahrlehrer = fsContext.Fahrlehrer.FirstOrDefault(f => f.Benutzername == b.Benutzername && !f.Geloescht);
                return new BenutzerRegistrierung
                {
                    Benutzername = b.Benutzername, Anrede = b.Anrede, Name = b.Name ?? b.Nachname, Vorname = b.Vorname, EMail = b.EMail,
                    BerechtigungID = b.BerechtigungID, Aktiv = b.Aktiv, FahrlehrerID = fahrlehrer == null ? (int?)null : fahrlehrer.FahrlehrerID
                };
            }
        }

        /// <summary>
        /// Saves the user: an unknown name is a new login of the school (password required), a
        /// known one gets the form's data, a new password only when one is entered. The profile
        /// must be an active one of the school. With an instructor chosen, the login becomes
        /// that instructor's (his Benutzername) and the user gets the role Fahrlehrer.
        /// </summary>
        public void Speichern(BenutzerRegistrierung benutzer)
        {
            if (string.IsNullOrWhiteSpace(benutzer.Benutzername))
                throw new Exception("Kein Benutzername eingegeben");
            if (!string.IsNullOrEmpty(benutzer.Passwort) && benutzer.Passwort != benutzer.PasswortWdh)
                throw new Exception("Das Passwort stimmt nicht mit der Wiederholung überein");
            DateTime jetzt = DateTime.Now;
            using (var context = new braneliaContext())
            using (var fsContext = GetFahrschulContext())
            {
                if (!fsContext.Berechtigung.Any(r => r.BerechtigungID == benutzer.BerechtigungID && !r.Geloescht))
                    throw new Exception("Die gewählte Berechtigung existiert nicht!");
                var b = context.Benutzer.FirstOrDefault(x => x.Benutzername == benutzer.Benutzername && x.Fahrschulname == Fahrschule);
                if (b == null)
                {
                    if (string.IsNullOrEmpty(benutzer.Passwort))
                        throw new Exception("Kein Passwort eingegeben");
                    Rolle rolle = benutzer.FahrlehrerID != null ? Rolle.Fahrlehrer : Rolle.Rezeption;
                    b = new Benutzer { Benutzername = benutzer.Benutzername, Fahrschulname = Fahrschule, Rolle = rolle, Taetigkeit = rolle.ToString(), Erstelldatum = jetzt, AngelegtAm = jetzt, LetzterLogin = jetzt, VorletzterLogin = jetzt };
                    context.Benutzer.Add(b);
                }
                b.Anrede = benutzer.Anrede;
                b.Name = benutzer.Name;
                b.Nachname = benutzer.Name;
                b.Vorname = benutzer.Vorname;
                b.EMail = benutzer.EMail;
                b.BerechtigungID = benutzer.BerechtigungID;
                b.Aktiv = benutzer.Aktiv;
                b.GeaendertAm = jetzt;
                if (!string.IsNullOrEmpty(benutzer.Passwort))
                    b.Passwort = Crypto.HashPassword(benutzer.Passwort);

                if (benutzer.FahrlehrerID != null)
                {
                    var fahrlehrer = fsContext.Fahrlehrer.Single(f => f.FahrlehrerID == benutzer.FahrlehrerID);
                    foreach (var anderer in fsContext.Fahrlehrer.Where(f => f.Benutzername == b.Benutzername && f.FahrlehrerID != fahrlehrer.FahrlehrerID))
                        anderer.Benutzername = null;
                    fahrlehrer.Benutzername = b.Benutzername;
                    if (b.Rolle < Rolle.Administrator)
                        b.Rolle = Rolle.Fahrlehrer;
                    fsContext.Configuration.ValidateOnSaveEnabled = false;
                    fsContext.SaveChanges();
                }
                context.Configuration.ValidateOnSaveEnabled = false;
                context.SaveChanges();
            }
        }
    }
}
