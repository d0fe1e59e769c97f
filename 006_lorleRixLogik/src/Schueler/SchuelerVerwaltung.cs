using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.braneliaDB;
using lorleRix.Logik.Benutzerverwaltung;

namespace lorleRix.Logik.Schueler
{
    /// <summary>
    /// Administration of the school's students.
    /// </summary>
    public class SchuelerVerwaltung : LogikBase
    {
        public SchuelerVerwaltung(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Returns the student with the licences he already holds; throws if the ID is unknown.
        /// </summary>
        public DatenVertrag.Schueler schuelerDetail(int schuelerID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Schueler.Include("VorhandeneKlassen").Single(s => s.SchuelerID == schuelerID);
            }
        }

        /// <summary>
        /// Selection of the active, non-deleted students as "SchuelerNr - Name, Vorname", sorted
        /// by name.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return Auswahl(context.Schueler.Where(s => !s.Geloescht && !s.Inaktiv));
            }
        }

        private static List<AuswahlItem<int, string>> Auswahl(IQueryable<DatenVertrag.Schueler> schueler)
        {
            return schueler.OrderBy(s => s.Name).ThenBy(s => s.Vorname).ToList()
                .Select(s => new AuswahlItem<int, string> { Key = s.SchuelerID, Value = s.SchuelerNr + " - " + s.Name + ", " + s.Vorname }).ToList();
        }

        /// <summary>
        /// Applies the two settings on old students. With AusbildungAbbrechenNachMonate, a
        /// training still running is marked as abgebrochen when the student has no service within
        /// the last X months and registered before that. With InaktivSetzenNachMonate, a student
        /// whose training is finished or broken off and who has no service within the last X
        /// months is set inactive, together with the matching inactive status. A setting left
        /// empty does nothing.
        /// </summary>
        public void AlteSchuelerInaktivSetzen()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                DatenVertrag.Anpassen anpassen = context.Anpassen.FirstOrDefault();
                if (anpassen == null)
                    return;
                // Only the status fields change, so old rows that fail today's validation rules
                // are updated as well.
                context.Configuration.ValidateOnSaveEnabled = false;

                if (anpassen.AusbildungAbbrechenNachMonate.HasValue)
                {
                    DateTime grenze = DateTime.Today.AddMonths(-anpassen.AusbildungAbbrechenNachMonate.Value);
                    foreach (var schueler in OhneLeistungSeit(context, grenze)
                        .Where(s => (s.Ausbildungsstatus == Ausbildungsstatus.nochInDerAusbildung || s.Ausbildungsstatus == Ausbildungsstatus.theoretischePrfungBestanden)
                            && (!s.Anmeldedatum.HasValue || s.Anmeldedatum < grenze)).ToList())
                    {
                        schueler.Ausbildungsstatus = Ausbildungsstatus.ausbildungAbgebrochen;
                    }
                    context.SaveChanges();
                }

                if (anpassen.InaktivSetzenNachMonate.HasValue)
                {
                    DateTime grenze = DateTime.Today.AddMonths(-anpassen.InaktivSetzenNachMonate.Value);
                    foreach (var schueler in OhneLeistungSeit(context, grenze)
                        .Where(s => !s.Inaktiv && (s.Ausbildungsstatus == Ausbildungsstatus.ausbildungAbgeschlossen || s.Ausbildungsstatus == Ausbildungsstatus.ausbildungAbgebrochen)).ToList())
                    {
                        schueler.Inaktiv = true;
                        schueler.Ausbildungsstatus = schueler.Ausbildungsstatus == Ausbildungsstatus.ausbildungAbgeschlossen
                            ? Ausbildungsstatus.inaktivUndAusbildungAbgeschlossen
                            : Ausbildungsstatus.inaktivUndAusbildungAbgebrochen;
                    }
                    context.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Non-deleted students without a non-deleted service dated on or after grenze.
        /// </summary>
        private static IQueryable<DatenVertrag.Schueler> OhneLeistungSeit(FahrschulContext context, DateTime grenze)
        {
            return context.Schueler.Where(s => !s.Geloescht
                && !context.LeistungListe.Any(l => l.SchuelerID == s.SchuelerID && !l.Geloescht && l.Datum >= grenze));
        }

        /// <summary>
        /// Non-deleted students as choices "Name, Vorname", sorted by name.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlName()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Schueler.Where(s => !s.Geloescht).OrderBy(s => s.Name).ThenBy(s => s.Vorname)
                    .Select(s => new AuswahlItem<int, string> { Key = s.SchuelerID, Value = s.Name + ", " + s.Vorname }).ToArray();
            }
        }

        /// <summary>
        /// Gives each active, non-deleted student with an e-mail address and no login yet a login
        /// (Rolle.Schueler, linked by SchuelerID) with a generated password and the permission
        /// profile of the student page, and mails him his login name, the password and the login
        /// address. The login name is his stored Benutzername, else his first name and name in
        /// letters and digits; a name the school has already gets his SchuelerID appended. The
        /// name is stored on the student.
        /// </summary>
        public void generateSchuelerLoginForNotExist(string loginUrl)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            using (var global = new braneliaContext())
            {
                var mitLogin = global.Benutzer.Where(b => b.Fahrschulname == Fahrschule && b.SchuelerID != null).Select(b => b.SchuelerID.Value).ToList();
                var ohneLogin = context.Schueler.Where(s => !s.Geloescht && !s.Inaktiv && s.EMail != null && s.EMail != "" && !mitLogin.Contains(s.SchuelerID)).ToList();
                if (ohneLogin.Count == 0)
                    return;
                var profil = context.Berechtigung.FirstOrDefault(b => b.Schuelerseite && !b.Geloescht);
                if (profil == null)
                {
                    profil = new Berechtigung { Bezeichnung = "Schüler", Schuelerseite = true, Home = true, Login = true, PasswortVergessen = true };
                    context.Berechtigung.Add(profil);
                }
                // Only the login name changes on the students, so old rows that fail today's
                // validation rules get it as well.
                context.Configuration.ValidateOnSaveEnabled = false;
                context.SaveChanges();

                foreach (var schueler in ohneLogin)
                {
                    string name = !string.IsNullOrEmpty(schueler.Benutzername) ? schueler.Benutzername
                        : new string((schueler.Vorname + schueler.Name).Where(c => c < 128 && char.IsLetterOrDigit(c)).ToArray());
                    if (name.Length < 3 || global.Benutzer.Any(b => b.Benutzername == name && b.Fahrschulname == Fahrschule))
                        name += schueler.SchuelerID;
                    string passwort = Grundfunktionen.SicherheitscodeGenerieren(10);
                    DateTime jetzt = DateTime.Now;
                    global.Benutzer.Add(new Benutzer
                    {
                        Benutzername = name, Fahrschulname = Fahrschule, Anrede = schueler.Anrede, Nachname = schueler.Name, Name = schueler.Name,
                        Vorname = schueler.Vorname, Taetigkeit = Rolle.Schueler.ToString(), EMail = schueler.EMail, Aktiv = true, Rolle = Rolle.Schueler,
                        SchuelerID = schueler.SchuelerID, BerechtigungID = profil.BerechtigungID, Passwort = Crypto.HashPassword(passwort),
                        LetzterLogin = jetzt, VorletzterLogin = jetzt, Erstelldatum = jetzt, AngelegtAm = jetzt, GeaendertAm = jetzt
                    });
                    global.SaveChanges();
                    schueler.Benutzername = name;
                    context.SaveChanges();
                    EMail.HerstellerEMail.HerstellerMailSenden(schueler.EMail, "Ihr Zugang zur Fahrschule",
                        "Benutzername: " + name + "@" + Fahrschule + "\nPasswort: " + passwort + "\nAnmeldung: " + loginUrl);
                }
            }
        }
    }
}
