using System;
using System.Collections.Generic;
using System.Data.Entity;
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
        /// Returns the student with the licences he already holds, his contacts and billing
        /// addresses; throws if the ID is unknown.
        /// </summary>
        public DatenVertrag.Schueler schuelerDetail(int schuelerID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Schueler.Include("VorhandeneKlassen").Include("KontaktListe").Include("Rechnungsadressen").Single(s => s.SchuelerID == schuelerID);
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

        /// <summary>
        /// Selection of all non-deleted students, inactive ones included, as in getAuswahlListe.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListeUngefiltert()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return Auswahl(context.Schueler.Where(s => !s.Geloescht));
            }
        }

        private static List<AuswahlItem<int, string>> Auswahl(IQueryable<DatenVertrag.Schueler> schueler)
        {
            return schueler.OrderBy(s => s.Name).ThenBy(s => s.Vorname).ToList()
                .Select(s => new AuswahlItem<int, string> { Key = s.SchuelerID, Value = s.SchuelerNr + " - " + s.Name + ", " + s.Vorname }).ToList();
        }

        /// <summary>
        /// Selection of the non-deleted students of a class, as in getAuswahlListe: those who
        /// applied for it or have a non-deleted service recorded in it.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListeNachKlasse(int klasseID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return Auswahl(context.Schueler.Where(s => !s.Geloescht && (s.BeantragteKlassenID == klasseID
                    || context.LeistungListe.Any(l => l.SchuelerID == s.SchuelerID && l.KlasseID == klasseID && !l.Geloescht))));
            }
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
        /// Overview rows of the non-deleted students (Schueler: no seminar) or participants
        /// (Teilnehmer: with a seminar), narrowed by status, applied-for class and a text found in
        /// number, name, first name or town. Each row holds the columns the student marks with
        /// DatenUebersicht, the ID first; sorted by name and first name.
        /// </summary>
        public string[][] GetUebersicht(SchuelerTeilnehmer? schuelerTeilnehmer, Ausbildungsstatus? ausbildungsstatus, int? beantragteKlasseID, string filter)
        {
            filter = filter ?? "";
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Schueler.Where(s => !s.Geloescht
                        && (schuelerTeilnehmer == null || (schuelerTeilnehmer == SchuelerTeilnehmer.Teilnehmer) == (s.SeminarID != null))
                        && (ausbildungsstatus == null || s.Ausbildungsstatus == ausbildungsstatus)
                        && (beantragteKlasseID == null || s.BeantragteKlassenID == beantragteKlasseID)
                        && (filter == "" || s.SchuelerNr.Contains(filter) || s.Name.Contains(filter) || s.Vorname.Contains(filter) || s.Ort.Contains(filter)))
                    .OrderBy(s => s.Name).ThenBy(s => s.Vorname).ToList()
                    .Select(s => Helper.DatenUebersichtsHelper.getUebersichtsArray(s)).ToArray();
            }
        }

        /// <summary>
        /// The next student number: one above the highest numeric SchuelerNr (deleted students
        /// included, so no number is given twice), 1 for the first.
        /// </summary>
        public string naechsteSchuelerNr()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                long nr, max = 0;
                foreach (string s in context.Schueler.Select(s => s.SchuelerNr).ToList())
                    if (long.TryParse(s, out nr) && nr > max)
                        max = nr;
                return (max + 1).ToString();
            }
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
        /// Saves a new or changed student or participant with his contacts, held classes and billing
        /// addresses; contacts without a value, held classes without a class and billing addresses
        /// without a name are left out (and removed from a stored student). The student belongs to
        /// the user's school. With a user name, the student's login is created or its password set
        /// (SchuelerLoginSpeichern); a name another user has already is refused before anything is
        /// saved. Validation errors are thrown as one message listing each field.
        /// </summary>
        public void schuelerSpeichern(DatenVertrag.Schueler schueler, string loginUrl)
        {
            if (!string.IsNullOrEmpty(schueler.Benutzername))
            {
                using (var global = new braneliaContext())
                {
                    if (global.Benutzer.Any(b => b.Benutzername == schueler.Benutzername && b.Fahrschulname == Fahrschule && b.SchuelerID != schueler.SchuelerID))
                        throw new Exception("Der Benutzername existiert bereits");
                }
            }
            schueler.Fahrschule = Fahrschule;
            var kontakte = (schueler.KontaktListe ?? new List<Kontakt>()).Where(k => !string.IsNullOrWhiteSpace(k.KontaktWert)).ToList();
            var klassen = (schueler.VorhandeneKlassen ?? new List<VorhandeneKlasse>()).Where(v => !string.IsNullOrWhiteSpace(v.Klasse)).ToList();
            var adressen = (schueler.Rechnungsadressen ?? new List<SchuelerRechnungsadresse>()).Where(r => !string.IsNullOrWhiteSpace(r.RAName)).ToList();
            kontakte.ForEach(k => k.SchuelerID = schueler.SchuelerID);
            klassen.ForEach(v => v.SchuelerID = schueler.SchuelerID);
            adressen.ForEach(r => r.SchuelerID = schueler.SchuelerID);

            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                try
                {
                    if (schueler.SchuelerID == 0)
                    {
                        schueler.KontaktListe = kontakte;
                        schueler.VorhandeneKlassen = klassen;
                        schueler.Rechnungsadressen = adressen;
                        context.Schueler.Add(schueler);
                    }
                    else
                    {
                        var alt = context.Schueler.Include("KontaktListe").Include("VorhandeneKlassen").Include("Rechnungsadressen").Single(s => s.SchuelerID == schueler.SchuelerID);
                        context.Entry(alt).CurrentValues.SetValues(schueler);
                        Abgleichen(context, alt.KontaktListe, kontakte, k => k.KontaktID);
                        Abgleichen(context, alt.VorhandeneKlassen, klassen, v => v.VorhandeneKlasseID);
                        Abgleichen(context, alt.Rechnungsadressen, adressen, r => r.RechnungsAdresseID);
                    }
                    context.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
            if (!string.IsNullOrEmpty(schueler.Benutzername))
                SchuelerLoginSpeichern(schueler, loginUrl);
        }

        /// <summary>
        /// Makes the stored children equal the posted ones: stored ones not posted are deleted,
        /// posted ones with a stored ID are copied onto it, the others are added.
        /// </summary>
        private static void Abgleichen<T>(FahrschulContext context, List<T> alt, List<T> neu, Func<T, int> id) where T : class
        {
            foreach (var a in alt.Where(a => !neu.Any(n => id(n) == id(a))).ToList())
                context.Entry(a).State = EntityState.Deleted;
            foreach (var n in neu)
            {
                var a = id(n) == 0 ? null : alt.FirstOrDefault(x => id(x) == id(n));
                if (a != null)
                    context.Entry(a).CurrentValues.SetValues(n);
                else
                    alt.Add(n);
            }
        }

        /// <summary>
        /// Creates the student's login (Rolle.Schueler, linked by SchuelerID) in braneliaDB, or sets
        /// its password when passwortsetzen is checked. A new login gets the password entered, or a
        /// generated one, and the permission profile for the student page (SchuelerBerechtigungID);
        /// the student is mailed his login name, a generated password and the login address.
        /// </summary>
        private void SchuelerLoginSpeichern(DatenVertrag.Schueler schueler, string loginUrl)
        {
            string passwort = schueler.passwortsetzen && !string.IsNullOrEmpty(schueler.Passwort) ? schueler.Passwort : null;
            using (var global = new braneliaContext())
            {
                var benutzer = global.Benutzer.FirstOrDefault(b => b.Benutzername == schueler.Benutzername && b.Fahrschulname == Fahrschule);
                if (benutzer != null)
                {
                    if (passwort == null)
                        return;
                    benutzer.Passwort = Crypto.HashPassword(passwort);
                    benutzer.GeaendertAm = DateTime.Now;
                    global.SaveChanges();
                    return;
                }
                bool erzeugt = passwort == null;
                if (erzeugt)
                    passwort = Grundfunktionen.SicherheitscodeGenerieren(10);
                DateTime jetzt = DateTime.Now;
                global.Benutzer.Add(new Benutzer
                {
                    Benutzername = schueler.Benutzername, Fahrschulname = Fahrschule, Anrede = schueler.Anrede, Nachname = schueler.Name, Name = schueler.Name,
                    Vorname = schueler.Vorname, Taetigkeit = Rolle.Schueler.ToString(), EMail = schueler.EMail, Aktiv = true, Rolle = Rolle.Schueler,
                    SchuelerID = schueler.SchuelerID, BerechtigungID = SchuelerBerechtigungID(), Passwort = Crypto.HashPassword(passwort),
                    LetzterLogin = jetzt, VorletzterLogin = jetzt, Erstelldatum = jetzt, AngelegtAm = jetzt, GeaendertAm = jetzt
                });
                global.SaveChanges();
                if (!string.IsNullOrEmpty(schueler.EMail))
                    EMail.HerstellerEMail.HerstellerMailSenden(schueler.EMail, "Ihr Zugang zur Fahrschule",
                        "Benutzername: " + schueler.Benutzername + "@" + Fahrschule + "\n" + (erzeugt ? "Passwort: " + passwort + "\n" : "") + "Anmeldung: " + loginUrl);
            }
        }

        /// <summary>
        /// The permission profile of student logins: the first active one granting the student
        /// page (Schuelerseite); if the school has none, a profile "Schüler" granting only that page,
        /// the start page and logging in is created.
        /// </summary>
        private int SchuelerBerechtigungID()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var profil = context.Berechtigung.FirstOrDefault(b => b.Schuelerseite && !b.Geloescht);
                if (profil == null)
                {
                    profil = new Berechtigung { Bezeichnung = "Schüler", Schuelerseite = true, Home = true, Login = true, PasswortVergessen = true };
                    context.Berechtigung.Add(profil);
                    context.SaveChanges();
                }
                return profil.BerechtigungID;
            }
        }

        /// <summary>
        /// Deletes the student (he stays stored, marked deleted) and removes his login.
        /// </summary>
        public void schuelerLoeschen(int schuelerID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Only the flag changes, so old rows that fail today's validation rules are
                // deleted as well.
                context.Configuration.ValidateOnSaveEnabled = false;
                context.Schueler.Single(s => s.SchuelerID == schuelerID).Geloescht = true;
                context.SaveChanges();
            }
            using (var global = new braneliaContext())
            {
                foreach (var b in global.Benutzer.Where(b => b.Fahrschulname == Fahrschule && b.SchuelerID == schuelerID).ToList())
                    global.Benutzer.Remove(b);
                global.SaveChanges();
            }
        }

        /// <summary>
        /// The services to book automatically for the student, as set in Anpassen: for a student
        /// without a seminar those marked AutoBuchenSchueler, for a participant of an FES or ASF
        /// seminar those marked AutobuchenFES or AutobuchenASF. Each is proposed for booking
        /// (Buchen) with its number, name and the student's price (AutoBuchenPreis).
        /// </summary>
        public List<AutoBuchenLeistung> GetAutoBuchenListe(int schuelerID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var schueler = context.Schueler.Include("Seminar").Single(s => s.SchuelerID == schuelerID);
                Seminarart? art = schueler.Seminar == null ? (Seminarart?)null : schueler.Seminar.Seminarart;
                bool fes = art == Seminarart.FES;
                bool asf = art == Seminarart.ASF;
                var liste = context.AutoBuchenLeistung.Include("Leistung")
                    .Where(a => !a.Leistung.Geloescht && (art == null ? a.AutoBuchenSchueler : (fes && a.AutobuchenFES) || (asf && a.AutobuchenASF)))
                    .OrderBy(a => a.Leistung.LeistungNr).ToList();
                foreach (var a in liste)
                {
                    a.LeistungNr = a.Leistung.LeistungNr;
                    a.LeistungName = a.Leistung.LeistungName;
                    a.LeistungPreis = AutoBuchenPreis(a.Leistung, schueler).GetValueOrDefault();
                    a.Buchen = true;
                }
                return liste;
            }
        }

        /// <summary>
        /// Books today, for the student, each service of the list marked Buchen, at the price and
        /// VAT of the student's price list (the class he applies for where the service depends on
        /// the class; the service's own VAT when the list has none), with his regular instructor
        /// where the service needs an instructor. Other values posted with the list are not used.
        /// </summary>
        public void AutoBuchen(int schuelerID, AutoBuchenLeistung[] autobuchenleistung)
        {
            if (autobuchenleistung == null)
                return;
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                var schueler = context.Schueler.Single(s => s.SchuelerID == schuelerID);
                var preislisten = new Preislisten.Preislisten(Benutzer);
                foreach (var a in autobuchenleistung.Where(a => a.Buchen))
                {
                    var leistung = context.Leistung.Single(l => l.LeistungID == a.LeistungID);
                    int? klasseID = leistung.KlassenBezogen || leistung.DoppelklassenBezogen ? schueler.BeantragteKlassenID : null;
                    context.LeistungListe.Add(new LeistungListe
                    {
                        SchuelerID = schuelerID, LeistungID = leistung.LeistungID, Datum = DateTime.Today, KlasseID = klasseID,
                        Preis = AutoBuchenPreis(leistung, schueler),
                        MwStID = (klasseID.HasValue ? preislisten.getMwStID(leistung.LeistungID, klasseID, schuelerID) : null) ?? leistung.MwStID,
                        FahrlehrerID = leistung.LehrerAbhaengig ? schueler.StammfahrlehrerID : null
                    });
                }
                try
                {
                    context.SaveChanges();
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
        }

        /// <summary>
        /// The student's price of a service from his price list, for the class he applies for
        /// where the service depends on the class.
        /// </summary>
        private decimal? AutoBuchenPreis(Leistung leistung, DatenVertrag.Schueler schueler)
        {
            int? klasseID = leistung.KlassenBezogen || leistung.DoppelklassenBezogen ? schueler.BeantragteKlassenID : null;
            return new Preislisten.Preislisten(Benutzer).getPreis(leistung.LeistungID, klasseID, schueler.SchuelerID);
        }

        /// <summary>
        /// Gives each active, non-deleted student with an e-mail address and no login yet a login
        /// with a generated password, mailed to him with the login address (SchuelerLoginSpeichern).
        /// The login name is his stored Benutzername, else his first name and name in letters and
        /// digits; a name the school has already, or one shorter than three characters, gets his
        /// SchuelerID appended. The name is stored on the student.
        /// </summary>
        public void generateSchuelerLoginForNotExist(string loginUrl)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            using (var global = new braneliaContext())
            {
                var mitLogin = global.Benutzer.Where(b => b.Fahrschulname == Fahrschule && b.SchuelerID != null).Select(b => b.SchuelerID.Value).ToList();
                // Only the login name changes on the students, so old rows that fail today's
                // validation rules get it as well.
                context.Configuration.ValidateOnSaveEnabled = false;
                foreach (var schueler in context.Schueler.Where(s => !s.Geloescht && !s.Inaktiv && s.EMail != null && s.EMail != "" && !mitLogin.Contains(s.SchuelerID)).ToList())
                {
                    string name = !string.IsNullOrEmpty(schueler.Benutzername) ? schueler.Benutzername
                        : new string((schueler.Vorname + schueler.Name).Where(c => c < 128 && char.IsLetterOrDigit(c)).ToArray());
                    if (name.Length < 3 || global.Benutzer.Any(b => b.Benutzername == name && b.Fahrschulname == Fahrschule))
                        name += schueler.SchuelerID;
                    schueler.Benutzername = name;
                    schueler.passwortsetzen = false;
                    context.SaveChanges();
                    SchuelerLoginSpeichern(schueler, loginUrl);
                }
            }
        }
    }
}
