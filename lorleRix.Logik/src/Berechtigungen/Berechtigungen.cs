/*
 * Manages the roles of one driving school and checks a user's access to a module. A role is a
 * Berechtigung row in the school's own context holding one flag per module; the user's assigned
 * role ID sits on the Benutzer row in braneliaContext, matched by user name and school name.
 * getBerechtigung reads one flag and, when the assigned role is missing or soft-deleted, first
 * runs standardBerechtigungenLaden, which seeds four default roles if no Administrator role exists
 * and repairs users' role assignments. Roles are removed by setting Geloescht rather than deleting
 * rows, and the Administrator role is refused by both the delete and the edit method.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DataAccess.braneliaContext;
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.braneliaDB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace lorleRix.Logik.Berechtigungen
{
    /// <summary>
    /// Role logic for one driving school; the roles live in the school's own context, while users
    /// and their BerechtigungID live in the shared braneliaContext.
    /// </summary>
    public class Berechtigungen : LogikBase
    {
        /// <summary>
        /// Benutzername and Fahrschule, which the queries below filter on, are members of
        /// LogikBase; this constructor only forwards the user name.
        /// </summary>
        public Berechtigungen(string benutzername) : base(benutzername)
        {
        }

        /// <summary>
        /// Lists the non-deleted roles as pairs of [BerechtigungID, Bezeichnung] strings, in the
        /// order the database returns them; with no roles the result is an empty array, not null.
        /// </summary>
        public string[][] berechtigungUebersicht()
        {
            using (var ctx = GetFahrschulContext())
            {
                List<string[]> liste = new List<string[]>();
                // The query is deferred: it runs once for Count and again when the foreach
                // enumerates it.
                var berechtigungen = from f in ctx.Berechtigung where !f.Geloescht select f;
                if (berechtigungen.Count() > 0)
                {
                    foreach (var Berechtigung in berechtigungen)
                    {
                        liste.Add(new string[] { Berechtigung.BerechtigungID.ToString(), Berechtigung.Bezeichnung.ToString() });
                    }
                }
                return liste.ToArray();
            }
        }

        /// <summary>
        /// Answers whether the current user's role grants the module named by modul. The name is
        /// matched exactly and case-sensitively against the switch labels; an unknown name, a
        /// missing user or role, or an exception yields false. Example: modul "Buchhaltung" for a
        /// user whose role is Buchhalter returns that role's Buchhaltung flag, which the defaults
        /// seed as true.
        /// </summary>
        public bool getBerechtigung(string modul)
        {
            using (var ctx = GetFahrschulContext())
            {
                // Two contexts are open at once: ctx for the school's roles and contex for the
                // shared user table; the user is read first because the role lookup needs its
                // BerechtigungID.
                using (braneliaContext contex = new braneliaContext())
                {
                    try
                    {
                        // Single throws when no user, or more than one user, has this name in this
                        // school; the catch below turns that into false.
                        Benutzer user = contex.Benutzer.Single(b => b.Benutzername == this.Benutzername && b.Fahrschulname == this.Fahrschule);
                        // user.BerechtigungID is sent to the database as a plain value, so the two
                        // contexts are never joined in one query. A null result means the ID
                        // points at no role or at a soft-deleted one.
                        var berechtigung = ctx.Berechtigung.SingleOrDefault(b => user.BerechtigungID == b.BerechtigungID && !b.Geloescht);

                        // Recovery path: standardBerechtigungenLaden may seed the defaults and
                        // give this user a valid role ID, saving through its own context. The user
                        // is then read again from a fresh braneliaContext because contex already
                        // tracks the old Benutzer entity, and Entity Framework would hand back
                        // that cached instance with the stale BerechtigungID.
                        if (berechtigung == null)
                        {
                            this.standardBerechtigungenLaden();
                            var globalContext = new braneliaContext();
                            user = globalContext.Benutzer.Single(b => b.Benutzername == this.Benutzername && b.Fahrschulname == this.Fahrschule); globalContext.Dispose();
                            // Single here, unlike the SingleOrDefault above, throws if the repair
                            // still left no matching role, and the catch returns false.
                            berechtigung = ctx.Berechtigung.Single(b => user.BerechtigungID == b.BerechtigungID && !b.Geloescht);
                        }
                        // Starts false so a module name that matches no case denies access.
                        bool ergebnis = false;

                        // Each case returns the flag of the same name on the role, with one
                        // exception: the label "Einnahmeabgleich" reads the property
                        // Einnahmenabgleich, so callers must use the label's spelling.
                        switch (modul)
                        {
                            case "Adressbuch":
                                ergebnis = berechtigung.Adressbuch;
                                break;
                            case "Anpassen":
                                ergebnis = berechtigung.Anpassen;
                                break;
                            case "Ausbildungskontrolle":
                                ergebnis = berechtigung.Ausbildungskontrolle;
                                break;
                            case "Benutzerverwaltung":
                                ergebnis = berechtigung.Benutzerverwaltung;
                                break;
                            case "Berechtigungen":
                                ergebnis = berechtigung.Berechtigungen;
                                break;
                            case "Buchhaltung":
                                ergebnis = berechtigung.Buchhaltung;
                                break;
                            case "Buchhaltungskategorie":
                                ergebnis = berechtigung.Buchhaltungskategorie;
                                break;
                            case "Datev":
                                ergebnis = berechtigung.Datev;
                                break;
                            case "Drucken":
                                ergebnis = berechtigung.Drucken;
                                break;
                            case "DruckenAusbildung":
                                ergebnis = berechtigung.DruckenAusbildung;
                                break;
                            case "DruckenBlanko":
                                ergebnis = berechtigung.DruckenBlanko;
                                break;
                            case "DruckenBuchhaltung":
                                ergebnis = berechtigung.DruckenBuchhaltung;
                                break;
                            case "DruckenFahrlehrer":
                                ergebnis = berechtigung.DruckenFahrlehrer;
                                break;
                            case "DruckenSchueler":
                                ergebnis = berechtigung.DruckenSchueler;
                                break;
                            case "DruckenGutschein":
                                ergebnis = berechtigung.DruckenGutschein;
                                break;
                            case "DruckenPruefungen":
                                ergebnis = berechtigung.DruckenPruefungen;
                                break;
                            case "DruckenRechnungswesen":
                                ergebnis = berechtigung.DruckenRechnungswesen;
                                break;
                            case "DruckenSeminare":
                                ergebnis = berechtigung.DruckenSeminare;
                                break;
                            case "DruckenStatistik":
                                ergebnis = berechtigung.DruckenStatistik;
                                break;
                            case "DruckenSVA":
                                ergebnis = berechtigung.DruckenSVA;
                                break;
                            case "DruckenText":
                                ergebnis = berechtigung.DruckenText;
                                break;
                            case "DruckenTheorie":
                                ergebnis = berechtigung.DruckenTheorie;
                                break;
                            case "Einnahmeabgleich":
                                ergebnis = berechtigung.Einnahmenabgleich;
                                break;
                            case "Einstellungen":
                                ergebnis = berechtigung.Einstellungen;
                                break;
                            case "ErsteSchritte":
                                ergebnis = berechtigung.ErsteSchritte;
                                break;
                            case "Fahrlehrer":
                                ergebnis = berechtigung.Fahrlehrer;
                                break;
                            case "Fahrpruefer":
                                ergebnis = berechtigung.Fahrpruefer;
                                break;
                            case "Fahrschulverwaltung":
                                ergebnis = berechtigung.Fahrschulverwaltung;
                                break;
                            case "Fahrtenbuch":
                                ergebnis = berechtigung.Fahrtenbuch;
                                break;
                            case "Fahrzeug":
                                ergebnis = berechtigung.Fahrzeug;
                                break;
                            case "Feedback":
                                ergebnis = berechtigung.Feedback;
                                break;
                            case "Filiale":
                                ergebnis = berechtigung.Filiale;
                                break;
                            case "FormularEditor":
                                ergebnis = berechtigung.FormularEditor;
                                break;
                            case "Fuehrerscheinklasse":
                                ergebnis = berechtigung.Fuehrerscheinklasse;
                                break;
                            case "Geburtstag":
                                ergebnis = berechtigung.Geburtstag;
                                break;
                            case "GlobalDB":
                                ergebnis = berechtigung.GlobalDB;
                                break;
                            case "Gutschein":
                                ergebnis = berechtigung.Gutschein;
                                break;
                            case "Home":
                                ergebnis = berechtigung.Home;
                                break;
                            case "Import":
                                ergebnis = berechtigung.Import;
                                break;
                            case "Konto":
                                ergebnis = berechtigung.Konto;
                                break;
                            case "Leistung":
                                ergebnis = berechtigung.Leistung;
                                break;
                            case "Leistungserfassung":
                                ergebnis = berechtigung.Leistungserfassung;
                                break;
                            case "Login":
                                ergebnis = berechtigung.Login;
                                break;
                            case "Lohnabrechnung":
                                ergebnis = berechtigung.Lohnabrechnung;
                                break;
                            case "Lohngruppe":
                                ergebnis = berechtigung.Lohngruppe;
                                break;
                            case "Mahnung":
                                ergebnis = berechtigung.Mahnung;
                                break;
                            case "MDE":
                                ergebnis = berechtigung.MDE;
                                break;
                            case "Meldung":
                                ergebnis = berechtigung.Meldung;
                                break;
                            case "MwSt":
                                ergebnis = berechtigung.MwSt;
                                break;
                            case "PasswortVergessen":
                                ergebnis = berechtigung.PasswortVergessen;
                                break;
                            case "Preisliste":
                                ergebnis = berechtigung.Preisliste;
                                break;
                            case "Rechnungswesen":
                                ergebnis = berechtigung.Rechnungswesen;
                                break;
                            case "Registrieren":
                                ergebnis = berechtigung.Registrieren;
                                break;
                            case "Schueler":
                                ergebnis = berechtigung.Schueler;
                                break;
                            case "Schuelerkonto":
                                ergebnis = berechtigung.Schuelerkonto;
                                break;
                            case "Schuelerseite":
                                ergebnis = berechtigung.Schuelerseite;
                                break;
                            case "Seminar":
                                ergebnis = berechtigung.Seminar;
                                break;
                            case "Sicherung":
                                ergebnis = berechtigung.Sicherung;
                                break;
                            case "Terminplaner":
                                ergebnis = berechtigung.Terminplaner;
                                break;
                            case "Text":
                                ergebnis = berechtigung.Text;
                                break;
                            case "Textverarbeitung":
                                ergebnis = berechtigung.Textverarbeitung;
                                break;
                            case "TheoretischerUnterricht":
                                ergebnis = berechtigung.TheoretischerUnterricht;
                                break;
                            case "Theoriethema":
                                ergebnis = berechtigung.Theoriethema;
                                break;
                        }
                        return ergebnis;
                    }
                    catch (Exception ex)
                    {
                        // Any exception raised inside the try, including database errors, is
                        // reported as no permission rather than passed to the caller.
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a new role after checking that no non-deleted role has the same Bezeichnung; a
        /// soft-deleted role with that name does not block it. The entity is always saved with
        /// Geloescht false, whatever the caller set. A clash throws an Exception with a German
        /// message, and nothing is saved.
        /// </summary>
        public void berechtigungAnlegen(Berechtigung neueBerechtigung)
        {
            using (var ctx = GetFahrschulContext())
            {
                bool vorhanden = false;
                // Any counts deleted rows too; on an empty table the name check is skipped.
                if (ctx.Berechtigung.Any())
                {
                    // The loop only records that at least one matching row exists; the matching
                    // itself is done in the database by Bezeichnung and Geloescht.
                    foreach (var problemBerechtigung in ctx.Berechtigung.Where(r => r.Bezeichnung == neueBerechtigung.Bezeichnung && !r.Geloescht))
                    {
                        vorhanden = true;
                    }
                }

                if (!vorhanden)
                {
                    neueBerechtigung.Geloescht = false;
                    // SaveChanges writes the row at once, so each call is committed on its own;
                    // the four calls in standardBerechtigungenLaden are therefore four separate
                    // saves.
                    ctx.Berechtigung.Add(neueBerechtigung);
                    ctx.SaveChanges();
                }
                else { throw new Exception("Eine Berechtigung mit dieser Bezeichnung ist bereits vorhanden!"); }
            }
        }

        /// <summary>
        /// Soft-deletes a role. An unknown ID does nothing; the Administrator role can never be
        /// deleted; a role still assigned to any user of this school is refused.
        /// </summary>
        public void berechtigungLoeschen(int BenutzerBerechtigungID)
        {
            using (var ctx = GetFahrschulContext())
            {
                using (var braneliaContext = new braneliaContext())
                {
                    // The lookup ignores Geloescht, so an already deleted role is found and marked
                    // deleted again; SingleOrDefault throws if two rows share the ID.
                    var rolle = ctx.Berechtigung.SingleOrDefault(r => r.BerechtigungID == BenutzerBerechtigungID);
                    if (rolle != null && rolle.Bezeichnung != "Administrator")
                    {
                        // This counts only this school's users in the shared context, since role
                        // IDs are per school.
                        if (braneliaContext.Benutzer.Where(b => b.BerechtigungID == BenutzerBerechtigungID && b.Fahrschulname == this.Fahrschule).Count() > 0)
                        {
                            // Thrown before the flag is set, so the role is left untouched.
                            throw new Exception("Es gibt noch Benutzer mit dieser Berechtigung. Bitte weise diesen Benutzern erst neue Berechtigungen zu.");
                        }
                        // The row is kept and only flagged; detail still returns it, while the two
                        // lists and the permission lookup skip it.
                        rolle.Geloescht = true;
                        ctx.SaveChanges();
                    }
                    // Kept apart from the branch above, which excludes the Administrator; only one
                    // of the two branches can act for a given role.
                    if (rolle != null && rolle.Bezeichnung == "Administrator")
                    {
                        throw new Exception("Der Administrator sollte nicht gelöscht werden!");
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites an existing role with the values of neueBerechtigung, matched by its
        /// BerechtigungID. The current row is read first only to refuse changes to the
        /// Administrator; the check looks at the stored name, so the Administrator role cannot be
        /// edited here.
        /// </summary>
        public void berechtigungAendern(Berechtigung neueBerechtigung)
        {
            using (var ctx = GetFahrschulContext())
            {
                // detail uses its own context, which is disposed by the time it returns, so rolle
                // is not tracked by ctx.
                var rolle = this.detail(neueBerechtigung.BerechtigungID);
                if (rolle.Bezeichnung == "Administrator") { throw new Exception("Der Administrator darf nicht bearbeitet werden"); }
                ctx.Entry(rolle).State = System.Data.Entity.EntityState.Detached;
                // Marking the passed object Modified attaches it to ctx and makes SaveChanges
                // update every mapped column from it, keyed by BerechtigungID; the caller must
                // pass a fully filled role, including Geloescht, because unset flags are written
                // as they are.
                ctx.Entry(neueBerechtigung).State = System.Data.Entity.EntityState.Modified;
                ctx.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the role with this ID, deleted or not, or null when none exists. The context is
        /// disposed on return, so the entity comes back detached.
        /// </summary>
        public Berechtigung detail(int id)
        {
            using (var ctx = GetFahrschulContext())
            {
                return ctx.Berechtigung.FirstOrDefault(r => r.BerechtigungID == id);
            }
        }

        /// <summary>
        /// Seeds the default roles and repairs role assignments for this school's users. Seeding
        /// runs only when no role named Administrator exists, deleted or not; the repair then runs
        /// whenever one exists. getBerechtigung calls this when a user's role cannot be found.
        /// </summary>
        public void standardBerechtigungenLaden()
        {
            using (var ctx = this.GetFahrschulContext())
            {
                using (var benutzerContext = new braneliaContext())
                {
                    // The check ignores Geloescht: a soft-deleted Administrator row also prevents
                    // seeding.
                    var standardBerechtigung = ctx.Berechtigung.FirstOrDefault(b => b.Bezeichnung == "Administrator");
                    if (standardBerechtigung == null)
                    {
                        // The four defaults differ only in their flags. Even the Administrator is
                        // created with Fahrschulverwaltung and FormularEditor set to false, so
                        // getBerechtigung denies those two modules to it.
                        Berechtigung r_admin = new Berechtigung() { Bezeichnung = "Administrator", BerechtigungID = 0, Geloescht = false, Adressbuch = true, Anpassen = true, Ausbildungskontrolle = true, Benutzerverwaltung = true, Berechtigungen = true, Buchhaltung = true, Buchhaltungskategorie = true, Datev = true, Drucken = true, DruckenAusbildung = true, DruckenBlanko = true, DruckenBuchhaltung = true, DruckenFahrlehrer = true, DruckenSchueler = true, DruckenGutschein = true, DruckenPruefungen = true, DruckenRechnungswesen = true, DruckenSeminare = true, DruckenStatistik = true, DruckenSVA = true, DruckenText = true, DruckenTheorie = true, Einnahmenabgleich = true, Einstellungen = true, ErsteSchritte = true, Fahrlehrer = true, Fahrpruefer = true, Fahrschulverwaltung = false, Fahrtenbuch = true, Fahrzeug = true, Feedback = true, Filiale = true, FormularEditor = false, Fuehrerscheinklasse = true, Geburtstag = true, GlobalDB = true, Gutschein = true, Home = true, Import = true, Konto = true, Leistung = true, Leistungserfassung = true, Login = true, Lohnabrechnung = true, Lohngruppe = true, Mahnung = true, MDE = true, Meldung = true, MwSt = true, PasswortVergessen = true, Preisliste = true, Rechnungswesen = true, Registrieren = true, Schueler = true, Schuelerkonto = true, Seminar = true, Sicherung = true, Terminplaner = true, Text = true, Textverarbeitung = true, TheoretischerUnterricht = true, Theoriethema = true };
                        // Same flags as the Administrator except Benutzerverwaltung and
                        // Berechtigungen, which are false and so deny those two modules.
                        Berechtigung r_fahrlehrerUneingeschraenkt = new Berechtigung() { Bezeichnung = "Fahrlehrer (uneingeschränkt)", BerechtigungID = 1, Geloescht = false, Adressbuch = true, Anpassen = true, Ausbildungskontrolle = true, Benutzerverwaltung = false, Berechtigungen = false, Buchhaltung = true, Buchhaltungskategorie = true, Datev = true, Drucken = true, DruckenAusbildung = true, DruckenBlanko = true, DruckenBuchhaltung = true, DruckenFahrlehrer = true, DruckenSchueler = true, DruckenGutschein = true, DruckenPruefungen = true, DruckenRechnungswesen = true, DruckenSeminare = true, DruckenStatistik = true, DruckenSVA = true, DruckenText = true, DruckenTheorie = true, Einnahmenabgleich = true, Einstellungen = true, ErsteSchritte = true, Fahrlehrer = true, Fahrpruefer = true, Fahrschulverwaltung = false, Fahrtenbuch = true, Fahrzeug = true, Feedback = true, Filiale = true, FormularEditor = false, Fuehrerscheinklasse = true, Geburtstag = true, GlobalDB = true, Gutschein = true, Home = true, Import = true, Konto = true, Leistung = true, Leistungserfassung = true, Login = true, Lohnabrechnung = true, Lohngruppe = true, Mahnung = true, MDE = true, Meldung = true, MwSt = true, PasswortVergessen = true, Preisliste = true, Rechnungswesen = true, Registrieren = true, Schueler = true, Schuelerkonto = true, Seminar = true, Sicherung = true, Terminplaner = true, Text = true, Textverarbeitung = true, TheoretischerUnterricht = true, Theoriethema = true };
                        Berechtigung r_fahrlehrer = new Berechtigung() { Bezeichnung = "Fahrlehrer", BerechtigungID = 2, Geloescht = false, Adressbuch = true, Anpassen = false, Ausbildungskontrolle = false, Benutzerverwaltung = false, Berechtigungen = false, Buchhaltung = false, Buchhaltungskategorie = false, Datev = false, Drucken = true, DruckenAusbildung = true, DruckenBlanko = true, DruckenBuchhaltung = false, DruckenFahrlehrer = false, DruckenSchueler = true, DruckenGutschein = true, DruckenPruefungen = true, DruckenRechnungswesen = false, DruckenSeminare = true, DruckenStatistik = true, DruckenSVA = true, DruckenText = true, DruckenTheorie = true, Einnahmenabgleich = false, Einstellungen = true, ErsteSchritte = true, Fahrlehrer = true, Fahrpruefer = true, Fahrschulverwaltung = false, Fahrtenbuch = true, Fahrzeug = true, Feedback = true, Filiale = false, FormularEditor = false, Fuehrerscheinklasse = true, Geburtstag = true, GlobalDB = false, Gutschein = true, Home = true, Import = false, Konto = false, Leistung = true, Leistungserfassung = true, Login = true, Lohnabrechnung = true, Lohngruppe = true, Mahnung = false, MDE = true, Meldung = false, MwSt = false, PasswortVergessen = true, Preisliste = false, Rechnungswesen = false, Registrieren = true, Schueler = true, Schuelerkonto = true, Seminar = true, Sicherung = false, Terminplaner = true, Text = false, Textverarbeitung = false, TheoretischerUnterricht = true, Theoriethema = true };
                        Berechtigung r_buchhalter = new Berechtigung() { Bezeichnung = "Buchhalter", BerechtigungID = 3, Geloescht = false, Adressbuch = true, Anpassen = true, Ausbildungskontrolle = false, Benutzerverwaltung = false, Berechtigungen = false, Buchhaltung = true, Buchhaltungskategorie = true, Datev = true, Drucken = true, DruckenAusbildung = false, DruckenBlanko = true, DruckenBuchhaltung = true, DruckenFahrlehrer = false, DruckenSchueler = false, DruckenGutschein = false, DruckenPruefungen = false, DruckenRechnungswesen = true, DruckenSeminare = false, DruckenStatistik = true, DruckenSVA = true, DruckenText = true, DruckenTheorie = false, Einnahmenabgleich = true, Einstellungen = true, ErsteSchritte = true, Fahrlehrer = false, Fahrpruefer = false, Fahrschulverwaltung = false, Fahrtenbuch = true, Fahrzeug = false, Feedback = true, Filiale = false, FormularEditor = false, Fuehrerscheinklasse = false, Geburtstag = true, GlobalDB = false, Gutschein = false, Home = true, Import = false, Konto = true, Leistung = true, Leistungserfassung = false, Login = true, Lohnabrechnung = true, Lohngruppe = true, Mahnung = true, MDE = false, Meldung = false, MwSt = true, PasswortVergessen = true, Preisliste = true, Rechnungswesen = true, Registrieren = true, Schueler = false, Schuelerkonto = false, Seminar = false, Sicherung = false, Terminplaner = false, Text = true, Textverarbeitung = true, TheoretischerUnterricht = false, Theoriethema = false };
                        // Created in this order through berechtigungAnlegen, each with its own
                        // save. If a non-deleted role already carries one of these names, that
                        // call throws and the roles after it are not created.
                        this.berechtigungAnlegen(r_admin);
                        this.berechtigungAnlegen(r_fahrlehrerUneingeschraenkt);
                        this.berechtigungAnlegen(r_fahrlehrer);
                        this.berechtigungAnlegen(r_buchhalter);
                    }
                    // Re-queried so that roles just saved by berechtigungAnlegen through other
                    // contexts are seen; this also covers the case where seeding was skipped.
                    if (ctx.Berechtigung.FirstOrDefault(b => b.Bezeichnung == "Administrator") != null)
                    {
                        // Rolle is compared by its ordering: Administrator and every value above
                        // it count as administrators, everyone else falls in the second query.
                        // Both queries are limited to this school.
                        var adminBenutzer = benutzerContext.Benutzer.Where(b => b.Rolle >= Rolle.Administrator && b.Fahrschulname == this.Fahrschule);
                        var andereBenutzer = benutzerContext.Benutzer.Where(b => b.Rolle < Rolle.Administrator && b.Fahrschulname == this.Fahrschule);
                        foreach (var user in adminBenutzer)
                        {
                            // Every administrator user is set to the non-deleted Administrator
                            // role, whatever role it had. First throws if the only Administrator
                            // row is soft-deleted, and then nothing is saved.
                            user.BerechtigungID = ctx.Berechtigung.First(b => b.Bezeichnung == "Administrator" && !b.Geloescht).BerechtigungID;
                        }
                        foreach (var benutzer in andereBenutzer)
                        {
                            // Other users keep their role unless it is missing or soft-deleted;
                            // only then is a replacement chosen, in this order: Fahrlehrer
                            // (uneingeschränkt), else any other non-deleted role except
                            // Administrator, else the Administrator. Example: a user pointing at a
                            // deleted Buchhalter role in a school that still has Fahrlehrer
                            // (uneingeschränkt) gets that role's ID.
                            if (ctx.Berechtigung.SingleOrDefault(b => b.BerechtigungID == benutzer.BerechtigungID && !b.Geloescht) == null)
                            {
                                if (ctx.Berechtigung.FirstOrDefault(b => b.Bezeichnung == "Fahrlehrer (uneingeschränkt)" && !b.Geloescht) != null)
                                {
                                    benutzer.BerechtigungID = ctx.Berechtigung.First(b => b.Bezeichnung == "Fahrlehrer (uneingeschränkt)" && !b.Geloescht).BerechtigungID;
                                }
                                else if (ctx.Berechtigung.FirstOrDefault(b => b.Bezeichnung != "Administrator" && !b.Geloescht) != null)
                                {
                                    // First without ordering takes whichever matching row the
                                    // database returns first.
                                    benutzer.BerechtigungID = ctx.Berechtigung.First(b => b.Bezeichnung != "Administrator" && !b.Geloescht).BerechtigungID;
                                }
                                else
                                {
                                    // Reached only when no non-deleted role other than the
                                    // Administrator exists; First throws if the Administrator is
                                    // deleted too.
                                    benutzer.BerechtigungID = ctx.Berechtigung.First(b => b.Bezeichnung == "Administrator" && !b.Geloescht).BerechtigungID;
                                }
                            }
                        }
                        // One save for all reassignments in the shared user table; the roles were
                        // already saved by their own calls.
                        benutzerContext.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Lists the non-deleted roles as key/value items, ID and Bezeichnung, ordered by ID, for a
        /// selection field.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
        {
            using (var ctx = GetFahrschulContext())
            {
                // ToList runs the query while the context is open; the Select then runs in memory
                // over that list, so the returned sequence can still be enumerated after the
                // context is disposed, and each enumeration builds new AuswahlItem objects.
                return ctx.Berechtigung.Where(b => !b.Geloescht).OrderBy(e => e.BerechtigungID).ToList().Select(e => new AuswahlItem<int, string>
                {
                    Key = e.BerechtigungID,
                    Value = e.Bezeichnung
                });
            }
        }
    }
}
