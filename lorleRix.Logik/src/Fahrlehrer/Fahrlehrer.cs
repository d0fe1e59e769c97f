/*
 * Provides the driving instructor records of the current school as selection lists, overview rows
 * and detail objects, and creates, updates and soft-deletes them. Each public method opens its own
 * FahrschulContext from the base class's Benutzername and Fahrschule and loads its results before
 * that context is disposed. fahrlehrerDetail flattens class assignments into KlassenzuordnungenIDs
 * and pads the contact list, and fahrlehrerAnlegen and fahrlehrerAendern turn those IDs back into
 * assignment rows. Login accounts are written to a separate global user context through
 * FahrlehrerBenutzerAnlegen, which logs its own errors instead of passing them on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.DatenVertrag.braneliaDB;

namespace lorleRix.Logik.Fahrlehrer
{
    /// <summary>
    /// Instructor logic bound to one user and school, both passed to every context it opens.
    /// </summary>
    public class Fahrlehrer : LogikBase
    {
        public Fahrlehrer(string benutzername) : base(benutzername) { }
        /// <summary>
        /// Lists active, non-deleted instructors ordered by number, plus the instructor with
        /// fahrlehrerID even when inactive, so a selection that already points at an inactive
        /// instructor can still show it. With the default -1 or with null no inactive row matches,
        /// because a null ID never equals FahrlehrerID.
        /// </summary>
        public IEnumerable<AuswahlItem<int, String>> getAuswahlListe(int? fahrlehrerID = -1)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // The first ToList runs the filtered query, so the projection with its number
                // formatting runs in memory; number 7 becomes "007 Vorname Name" and 1234 stays
                // "1234".
                IEnumerable<AuswahlItem<int, String>> list =
                    (from e in context.Fahrlehrer.Where(x => x.Geloescht == false && (x.Inaktiv == false || x.Inaktiv && fahrlehrerID != -1 && x.FahrlehrerID == fahrlehrerID)).OrderBy(x => x.FahrlehrerNr).ToList()
                     select new AuswahlItem<int, string>
                     {
                         Key = e.FahrlehrerID,
                         Value = e.FahrlehrerNr.ToString("#000") + " " + e.Vorname + " " + e.Name
                     }).ToList();

                // If Select() -> result is ITERATOR. .ToList() is needed.

                return list;
            }
        }

        /// <summary>
        /// Same text format as getAuswahlListe, but inactive instructors are always included; only
        /// deleted ones are left out.
        /// </summary>
        public IEnumerable<AuswahlItem<int, String>> getAuswahlListeAlle()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                IEnumerable<AuswahlItem<int, String>> list =
                    (from e in context.Fahrlehrer.Where(x => x.Geloescht == false).OrderBy(x => x.FahrlehrerNr).ToList()
                     select new AuswahlItem<int, string>
                     {
                         Key = e.FahrlehrerID,
                         Value = e.FahrlehrerNr.ToString("#000") + " " + e.Vorname + " " + e.Name
                     }).ToList();

                // If Select() -> result is ITERATOR. .ToList() is needed.

                return list;
            }
        }

        /// <summary>
        /// Unlike the selection lists this also requires Ist_Fahrlehrer, so active non-instructor
        /// staff are excluded; the result is not ordered.
        /// </summary>
        public IEnumerable<DatenVertrag.Fahrlehrer> getFahrlehrer()
        {
            using(var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                IEnumerable<DatenVertrag.Fahrlehrer> fahrlehrer = context.Fahrlehrer.Where(e => e.Geloescht == false && e.Inaktiv == false && e.Ist_Fahrlehrer == true).ToList();

                return fahrlehrer;
            }
        }

        /// <summary>
        /// Lists instructors assigned to the given licence class or to any of its base classes,
        /// with the same inactive exception as getAuswahlListe.
        /// </summary>
        public IEnumerable<AuswahlItem<int, String>> getAuswahlListeNachKlasse(int klassenID, int? fahrlehrerID = -1)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Single throws when no class with this ID exists.
                Fuehrerscheinklasse klasse = context.Fuehrerscheinklasse.Single(e => e.KlasseID == klassenID);
                List<int> grundklassenIDs = new List<int>();

                // The base class collection must be loaded explicitly before it is read below.
                context.Entry(klasse).Collection(e => e.MehrfachklassenGrundklassen).Load();
                if (klasse != null && klasse.MehrfachklassenGrundklassen != null && klasse.MehrfachklassenGrundklassen.Count > 0)
                {
                    grundklassenIDs = klasse.MehrfachklassenGrundklassen.Select(e => e.KlasseID).ToList();
                }

                // The class itself is always searched: class 5 with base classes 2 and 3 gives the
                // IDs 2, 3 and 5.
                grundklassenIDs.Add(klassenID);

                // The inner ToList loads the instructors, so the returned projection runs over
                // that list and needs no open context when the caller enumerates it.
                return (from x in (from e in context.FahrlehrerKlassenzuordnung where grundklassenIDs.Contains(e.KlasseID) && e.Fahrlehrer.Geloescht == false && (e.Fahrlehrer.Inaktiv == false || e.Fahrlehrer.Inaktiv && fahrlehrerID != -1 && e.Fahrlehrer.FahrlehrerID == fahrlehrerID) select e.Fahrlehrer).ToList()
                        select new AuswahlItem<int, string>
                        {
                            Key = x.FahrlehrerID,
                            Value = x.FahrlehrerNr.ToString("#000") + " " + x.Vorname + " " + x.Name
                        });
            }
        }

        /// <summary>
        /// Loads one instructor with contacts and class assignments, prepared for an edit form.
        /// </summary>
        public DatenVertrag.Fahrlehrer fahrlehrerDetail(int fahrlehrerID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                DatenVertrag.Fahrlehrer fl = context.Fahrlehrer.SingleOrDefault(e => e.FahrlehrerID == fahrlehrerID);

                context.Entry(fl).Collection(e => e.KontaktListe).Load();
                if (fl.KontaktListe == null)
                {
                    fl.KontaktListe = new List<Kontakt>();
                }

                // Pads the contacts to at least three with blank Kontakt objects;
                // fahrlehrerAendern later adds contacts whose KontaktID is not above zero as new
                // rows.
                while (fl.KontaktListe.Count < 3)
                {
                    fl.KontaktListe.Add(new Kontakt());
                }

                // Assignments are reduced to their class IDs, the form that fahrlehrerAnlegen and
                // fahrlehrerAendern read back.
                context.Entry(fl).Collection(e => e.Klassenzuordnungen).Load();
                if (fl.Klassenzuordnungen != null)
                {
                    fl.KlassenzuordnungenIDs = fl.Klassenzuordnungen.Select(e => e.KlasseID).ToList();
                }
                else
                {
                    fl.KlassenzuordnungenIDs = new List<int>();
                }

                return fl;
            }
        }

        /// <summary>
        /// Builds overview rows of eight strings: number, name, first name, street, postcode, town,
        /// an "X" when active and Ist_Fahrlehrer, and the ID as the last column. A null filter
        /// returns all non-deleted instructors.
        /// </summary>
        public string[][] GetUebersicht(AktivInaktiv? aktiv)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                IQueryable<DatenVertrag.Fahrlehrer> query = context.Fahrlehrer.Where(x => x.Geloescht == false
                                                                             && (aktiv == null
                                                                                 || (aktiv == AktivInaktiv.Aktiv && x.Inaktiv == false)
                                                                                 || (aktiv == AktivInaktiv.Inaktiv && x.Inaktiv == true)));

                List<string[]> liste = new List<string[]>();
                // The query is enumerated here, inside the using block, because it cannot run
                // after the context is disposed.
                foreach (DatenVertrag.Fahrlehrer fl in query)
                {
                    liste.Add(new[] { fl.FahrlehrerNr.ToString()??"",
                        fl.Name,
                        fl.Vorname,
                        fl.Strasse,
                        fl.Plz,
                        fl.Ort,
                        fl.Inaktiv == false && fl.Ist_Fahrlehrer == true ? "X":"",
                        fl.FahrlehrerID.ToString()??""});
                }

                return liste.ToArray();
            }
        }

        /// <summary>
        /// Saves a new instructor with its class assignments and, when a username is set, a login
        /// account.
        /// </summary>
        public bool fahrlehrerAnlegen(DatenVertrag.Fahrlehrer fahrlehrer)
        {
            try
            {
                using (var context = new FahrschulContext(Benutzername, Fahrschule))
                {
                    if (fahrlehrer.Inaktiv == false && fahrlehrer.Ist_Fahrlehrer == true)
                    {
                        // The licence check runs only for an active instructor with
                        // Ist_Fahrlehrer, and before anything is saved.
                        new Fahrschulverwaltung.Lizenzpruefung(Benutzer).Check_NeuerFahrlehrer();
                    }

                    if (fahrlehrer.Klassenzuordnungen == null)
                    {
                        fahrlehrer.Klassenzuordnungen = new List<FahrlehrerKlassenzuordnung>();
                    }
                    if (fahrlehrer.KlassenzuordnungenIDs != null)
                    {
                        // Each listed class ID becomes one new assignment entity; a repeated ID
                        // yields a repeated assignment.
                        foreach (int id in fahrlehrer.KlassenzuordnungenIDs)
                        {
                            FahrlehrerKlassenzuordnung e = new FahrlehrerKlassenzuordnung { KlasseID = id };
                            fahrlehrer.Klassenzuordnungen.Add(e);
                        }
                    }

                    if (fahrlehrer.Benutzername != null)
                    {
                        // The login is created before the instructor row is saved; its errors are
                        // logged inside, so the instructor is still saved when it fails.
                        FahrlehrerBenutzerAnlegen(fahrlehrer);
                    }

                    context.Fahrlehrer.Add(fahrlehrer);
                    context.SaveChanges();

                    return true;
                }
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException e)
            {
                // Only validation errors are rewrapped with a readable message; other exceptions
                // pass through unchanged.
                throw new Exception(getValidationErrorString(e), e);
            }

        }

        public bool fahrlehrerAendern(DatenVertrag.Fahrlehrer fahrlehrer)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                try
                {
                    // Loads the stored state for comparing the flags and the username, then
                    // detaches it so that the incoming object with the same key can be attached
                    // below.
                    DatenVertrag.Fahrlehrer fahrlehrerOld = context.Fahrlehrer.Single(x => x.FahrlehrerID == fahrlehrer.FahrlehrerID);
                    context.Entry(fahrlehrerOld).State = System.Data.Entity.EntityState.Detached;

                    // Wenn alter Fahrlehrer inaktiv ist und neuer Fahrlehrer aktiv
                    // oder der neue Fahrlehrer bekommt die Häkchen für Fahrlehrer
                    // muss Lizenzprüfung durchgeführt werden
                    if ((fahrlehrerOld.Inaktiv && !fahrlehrer.Inaktiv)
                        || (!fahrlehrerOld.Ist_Fahrlehrer && fahrlehrer.Ist_Fahrlehrer && !fahrlehrer.Inaktiv))
                    {
                        // Reactivation, or gaining Ist_Fahrlehrer while active, is logged, but the
                        // licence check runs only when Ist_Fahrlehrer is set on the new state.
                        Logger.For(Benutzer).Info("Fahrlehrer wird aktiviert: " + fahrlehrer.Vorname + " " + fahrlehrer.Name);
                        if (fahrlehrer.Ist_Fahrlehrer)
                        {
                            new Fahrschulverwaltung.Lizenzpruefung(Benutzer).Check_NeuerFahrlehrer();
                        }
                    }

                    // Wenn Fahrlehrer vorher aktiv war und jetzt nicht mehr ist
                    // oder
                    // Fahrlehrer vorher ein Fahrlehrer war und es jetzt nicht mehr ist
                    if ((!fahrlehrerOld.Inaktiv && fahrlehrer.Inaktiv)
                        || (fahrlehrerOld.Ist_Fahrlehrer && !fahrlehrer.Ist_Fahrlehrer && !fahrlehrer.Inaktiv))
                    {
                        // Deactivation, or losing Ist_Fahrlehrer while staying active, stamps
                        // InaktivSeit with the current time.
                        Logger.For(Benutzer).Info("Fahrlehrer wird deaktiviert: " + fahrlehrer.Vorname + " " + fahrlehrer.Name);
                        fahrlehrer.InaktivSeit = DateTime.Now;
                    }

                    if (fahrlehrer.KontaktListe != null)
                    {
                        int[] loschelisteKontakte = fahrlehrer.KontaktListe.Select(e => e.KontaktID).ToArray();
                        foreach (Kontakt e in fahrlehrer.KontaktListe)
                        {
                            e.FahrlehrerID = fahrlehrer.FahrlehrerID;
                            // Each contact is attached and marked as modified when it has a
                            // KontaktID above zero, otherwise as added; the padding entries from
                            // fahrlehrerDetail take the added path.
                            context.Kontakt.Attach(e);

                            if (e.KontaktID > 0)
                            {
                                context.Entry(e).State = System.Data.Entity.EntityState.Modified;
                            }
                            else
                            {
                                context.Entry(e).State = System.Data.Entity.EntityState.Added;
                            }
                        }
                    }

                    if (fahrlehrer.Benutzername != null && fahrlehrer.Passwort != null && fahrlehrer.EMail != null && fahrlehrer.Benutzername != fahrlehrerOld.Benutzername)
                    {
                        // A login is created only when username, password and e-mail are all set
                        // and the username differs from the stored one.
                        FahrlehrerBenutzerAnlegen(fahrlehrer);
                    }
                    else if ((fahrlehrer.Benutzername != null && fahrlehrer.EMail == null) || (fahrlehrer.Benutzername == null && fahrlehrer.EMail != null))
                    {
                        // A username without e-mail, or an e-mail without username, aborts before
                        // any save; with both set but no password and a changed name, neither
                        // branch applies and no login is created.
                        throw new Exception("Logindaten unvollständig");
                    }

                    // The first save writes the instructor's fields and contacts; assignments are
                    // reconciled afterwards against the rows then stored.
                    context.Fahrlehrer.Attach(fahrlehrer);
                    context.Entry(fahrlehrer).State = System.Data.Entity.EntityState.Modified;
                    context.SaveChanges();

                    if (fahrlehrer.Klassenzuordnungen == null)
                    {
                        fahrlehrer.Klassenzuordnungen = new List<FahrlehrerKlassenzuordnung>();
                    }

                    if (fahrlehrer.KlassenzuordnungenIDs == null)
                    {
                        fahrlehrer.KlassenzuordnungenIDs = new List<int>();
                    }

                    // Alle Klassenzuordnungen laden, deren KlasseID dem Fahrlehrer zugeordnet ist
                    List<FahrlehrerKlassenzuordnung> loeschListe = context.FahrlehrerKlassenzuordnung.Where(e => e.FahrlehrerID == fahrlehrer.FahrlehrerID).ToList();
                    // Stored assignments whose class is still listed are kept, others removed, and
                    // listed IDs not yet stored are added: stored 1 and 2 with IDs 2 and 3 removes
                    // 1, keeps 2 and adds 3.
                    List<int> enthalteneIDs = new List<int>();
                    foreach (FahrlehrerKlassenzuordnung klassenzuordnung in loeschListe)
                    {
                        // Wenn sie noch die KlasseID enthält, dann wird die Zuordnung wieder gespeichert
                        if (fahrlehrer.KlassenzuordnungenIDs.Contains(klassenzuordnung.KlasseID))
                        {
                            fahrlehrer.Klassenzuordnungen.Add(klassenzuordnung);
                            enthalteneIDs.Add(klassenzuordnung.KlasseID);
                        }
                        else // Sonst wird sie gelöscht
                        {
                            context.FahrlehrerKlassenzuordnung.Remove(klassenzuordnung);
                        }
                    }

                    // Neue Zuordnungen hinzufügen
                    foreach (int id in fahrlehrer.KlassenzuordnungenIDs.Where(e => !enthalteneIDs.Contains(e)))
                    {
                        fahrlehrer.Klassenzuordnungen.Add(new FahrlehrerKlassenzuordnung { KlasseID = id });
                    }

                    // The second save writes only the assignment changes, so a failure here leaves
                    // the instructor fields from the first save in place.
                    context.SaveChanges();
                    return true;
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException e)
                {
                    // The validation error is logged, then rethrown with the readable message.
                    Logger.For(Benutzer).Error("Fehler beim Speichern des Fahrlehrers", e);
                    throw new Exception(getValidationErrorString(e), e);
                }
            }
        }

        /// <summary>
        /// Creates the global login for an instructor; every error, including the checks below, is
        /// caught at the end and only logged, so callers carry on.
        /// </summary>
        private void FahrlehrerBenutzerAnlegen(DatenVertrag.Fahrlehrer fahrlehrer)
        {
            try { 
            // These checks throw into this method's own catch, not to the caller.
            if (fahrlehrer.Passwort == null) { throw new Exception("Kein Passwort eingegeben"); }
            if (fahrlehrer.EMail == null) { throw new Exception("Keine E-Mail-Adresse eingegeben"); }


                using (var globalContext = new lorleRix.DataAccess.braneliaContext.braneliaContext())
                using (var context = GetFahrschulContext())
                {
                    // Usernames must be unique per school, not across all schools.
                    if (globalContext.Benutzer.FirstOrDefault(x => x.Benutzername == fahrlehrer.Benutzername && x.Fahrschulname == Fahrschule) != null)
                    {
                            // Clearing the username changes the caller's object, so the instructor
                            // is then saved with an empty username.
                            fahrlehrer.Benutzername = "";
                            throw new Exception("Der Benutzername existiert bereits");
                    }

                    // BerechtigungID is the ID of the single non-deleted "Administrator"
                    // permission plus one; Single throws when there is not exactly one such entry,
                    // and that error is also only logged. The password is stored only as the hash
                    // from Crypto.HashPassword.
                    Benutzer benutzer = new Benutzer
                    {
                        Benutzername = fahrlehrer.Benutzername,
                        Fahrschulname = Fahrschule,
                        Anrede = fahrlehrer.Anrede,
                        Nachname = fahrlehrer.Name,
                        Name = fahrlehrer.Name,
                        Vorname = fahrlehrer.Vorname,
                        Taetigkeit = Rolle.Fahrlehrer.ToString(),
                        EMail = fahrlehrer.EMail,
                        Aktiv = true,
                        Rolle = Rolle.Fahrlehrer,
                        BerechtigungID = context.Berechtigung.Single(b => b.Bezeichnung == "Administrator" && b.Geloescht == false).BerechtigungID + 1,
                        Passwort = Benutzerverwaltung.Crypto.HashPassword(fahrlehrer.Passwort),
                        Erstelldatum = DateTime.Now,
                        LetzterLogin = DateTime.Now,
                        VorletzterLogin = DateTime.Now
                    };

                    // The new login is saved through the global context, separate from the
                    // school's data.
                    globalContext.Entry(benutzer).State = System.Data.Entity.EntityState.Added;
                    globalContext.SaveChanges();
                }
            }
            catch(Exception e)
            {
                Logger.For(Benutzer).Error(e.Message, e);
            }
        }

        /// <summary>
        /// Marks the instructor as deleted instead of removing the row, then removes the matching
        /// login.
        /// </summary>
        public void fahrlehrerLoeschen(int fahrlehrerID)
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Validation is switched off so the deletion flags are saved even if other stored
                // fields would fail entity validation.
                context.Configuration.ValidateOnSaveEnabled = false;
                DatenVertrag.Fahrlehrer fahrlehrer = context.Fahrlehrer.Single(e => e.FahrlehrerID == fahrlehrerID);
                fahrlehrer.Geloescht = true;
                fahrlehrer.LoeschDatum = DateTime.Now;
                // InaktivSeit is stamped only when the instructor was active, so an existing
                // inactive date is kept.
                if (fahrlehrer.Inaktiv == false)
                {
                    fahrlehrer.Inaktiv = true;
                    fahrlehrer.InaktivSeit = DateTime.Now;
                }

                // The instructor is saved before the login is touched; a failure while removing
                // the login leaves the instructor deleted.
                context.SaveChanges();

                // Ist Benutzer nicht leer, dann soll der Benutzer des Fahrlehrers gelöscht werden
                if (!string.IsNullOrEmpty(fahrlehrer.Benutzername))
                {
                    using (var globalContext = new lorleRix.DataAccess.braneliaContext.braneliaContext())
                    {
                        // When no login with this name exists for the school there is nothing to
                        // remove; the instructor is already saved as deleted by then.
                        Benutzer ben = globalContext.Benutzer.SingleOrDefault(x => x.Benutzername == fahrlehrer.Benutzername && x.Fahrschulname == Fahrschule);
                        if (ben != null)
                        {
                            globalContext.Entry(ben).State = System.Data.Entity.EntityState.Deleted;
                            globalContext.SaveChanges();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the next instructor number as the highest number plus one, counting deleted and
        /// inactive rows too; numbers 1, 4 and 9 give 10, and an empty table gives 1.
        /// </summary>
        public int getNaechsteNr()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Max cannot run on an empty table, so emptiness is checked first.
                if (context.Fahrlehrer.FirstOrDefault() != null)
                {
                    return context.Fahrlehrer.Max(e => e.FahrlehrerNr) + 1;
                }
                return 1;
            }
        }

        /// <summary>
        /// Finds the active, non-deleted instructor whose username equals the current user's, or
        /// null when there is none.
        /// </summary>
        public DatenVertrag.Fahrlehrer getLoggedFahrlehrer()
        {
            using (var context = new FahrschulContext(Benutzername, Fahrschule))
            {
                return context.Fahrlehrer.FirstOrDefault(e => e.Geloescht == false && e.Inaktiv == false && e.Ist_Fahrlehrer == true && e.Benutzername == Benutzername);
            }
        }
    }
}
