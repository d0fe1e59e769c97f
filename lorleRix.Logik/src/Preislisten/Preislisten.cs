/*
 * Manages price lists and their prices per service and driving-licence class, stored through
 * FahrschulContext. Each public method opens its own context using the Benutzername and Fahrschule
 * inherited from LogikBase, and disposes it before returning. A list starts out flagged Unfertig
 * in leerePreisliste and gets its prices through GetPreise and SetPreise. getAuswahlListe and
 * Uebersicht leave Unfertig lists out, and Uebersicht deletes them with their prices each time it
 * runs. A price row is identified by list, service and class. A class ID of 0 is turned into null,
 * meaning the price does not depend on a class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess;
using lorleRix.DataAccess.FSDaten;
using System.Data.Entity.Core;
using System.Data.SqlClient;
using System.Data.Entity;

namespace lorleRix.Logik.Preislisten
{
    /// <summary>
    /// Entities returned by these methods are no longer tracked once the method's context is
    /// disposed, so callers must pass them back to Aendern or SetPreise to persist changes.
    /// </summary>
    public class Preislisten : LogikBase
    {
        public Preislisten(string benutzerName)
            : base(benutzerName)
        {
            
        }

        /// <summary>
        /// Offers only lists that are not deleted, inactive or unfertig, ordered by number. ToList
        /// runs the query before the context is disposed, and the text is formatted in memory with
        /// the number padded to at least three digits, e.g. number 7 named "Standard" becomes "007
        /// Standard".
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
        {
            using (FahrschulContext repo = new FahrschulContext(Benutzername, Fahrschule))

                return repo.Preisliste.Where(e=>!e.Geloescht && !e.Inaktiv && !e.Unfertig).OrderBy(x=>x.PreislisteNr).ToList().Select(e => 
                {
                    return new AuswahlItem<int, string>()
                    {
                        Key = e.PreislisteID,
                        Value = e.PreislisteNr.ToString("#000") + " " + e.PreislisteName
                    };
                });
        }
        /// <summary>
        /// Single throws when no list has this ID.
        /// </summary>
        public string getPreislistenName(int preislisteID)
        {
            using (FahrschulContext repo = new FahrschulContext(Benutzername, Fahrschule))
                return repo.Preisliste.Single(e => e.PreislisteID == preislisteID).PreislisteName;
        }
        /// <summary>
        /// A null or 0 class returns the fixed class-independent label without a query; an unknown
        /// class ID makes Single throw.
        /// </summary>
        public string getKlasseName(int? klassenID)
        {
            if (!klassenID.HasValue || klassenID == 0)
                return "Klassenunabhängig";

            using (var repo = new FahrschulContext(Benutzername, Fahrschule))
                return repo.Fuehrerscheinklasse.Single(e => e.KlasseID == klassenID).KlassenBezeichnung;
        }
        /// <summary>
        /// Builds the complete price grid for one list and class, with one entry per matching
        /// service whether or not a price is stored.
        /// </summary>
        public IEnumerable<PreisLeistung> GetPreise(int preislistenID, int? klassenID)
        {
            using (var repo = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Class 0 becomes null so that the KlasseID comparison below finds
                // class-independent rows and new placeholder rows are stored with null.
                if (klassenID == 0)
                    klassenID = null;

                var preisliste = repo.Preisliste.Single(e => e.PreislisteID == preislistenID);

                Fuehrerscheinklasse klasse = null;
                if (klassenID != null)
                {
                    // An unknown class ID gives a null klasse, so class-independent services are
                    // listed while klassenID keeps the unknown value.
                    klasse = repo.Fuehrerscheinklasse.Include("MehrfachklassenGrundklassen").SingleOrDefault(e => e.KlasseID == klassenID.Value);
                }



                List<Leistung> leistungen;
                // Picks the service set by class kind: no class uses services that are neither
                // KlassenBezogen nor DoppelklassenBezogen, a Mehrfachklasse uses
                // DoppelklassenBezogen services, and any other class uses KlassenBezogen ones.
                if (klasse == null)
                {
                    leistungen = repo.Leistung.Where(e => !e.Geloescht && !e.KlassenBezogen && !e.DoppelklassenBezogen).ToList();
                }
                else if (klasse.Ist_Mehrfachklasse)
                {
                    leistungen = repo.Leistung.Where(e => !e.Geloescht && e.DoppelklassenBezogen).ToList();
                }
                else
                {
                    leistungen = repo.Leistung.Where(e => !e.Geloescht && e.KlassenBezogen).ToList();
                }

                // A plain ID array lets Contains be translated into the SQL query.
                var leistungsIDs = leistungen.Select(x => x.LeistungID).ToArray();

                var preise = repo.PreisLeistung.Where(e => e.PreislisteID == preislistenID && e.KlasseID == klassenID && leistungsIDs.Contains(e.LeistungID))
                                       .ToList();

                foreach (var lei in leistungen)
                {
                    var pl = preise.FirstOrDefault(e => e.LeistungID == lei.LeistungID);
                    if (pl == null)
                    {
                        // The placeholder is not added to the context and keeps the default Preis;
                        // SetPreise inserts it only if the caller later gives it a non-zero price.
                        // Both display flags start as true.
                        pl = new PreisLeistung()
                        {
                            PreislisteID = preislistenID,
                            LeistungID = lei.LeistungID,
                            KlasseID = klassenID,
                            MwStID = lei.MwStID,
                            AnzeigenPreisliste = true,
                            AnzeigenAuftrag = true
                        };

                        preise.Add(pl);
                    }

                    // Number and name are copied from the current service into every row, stored
                    // or new, so that display and the sort below use current service data.
                    pl.LeistungsNr = lei.LeistungNr;
                    pl.Leistungsbezeichnung = lei.LeistungName;
                }
                // Stored rows come first in the list and placeholders are appended, so this sort
                // by service number restores one combined order.
                preise=preise.OrderBy(x => x.LeistungsNr).ToList();
                return preise;
            }
        }
        /// <summary>
        /// Saves edited grid rows in a single SaveChanges. No stored row with a non-zero price
        /// inserts the passed object, and no stored row with a null or zero price is ignored. A
        /// stored row with a non-zero price gets price, MwSt and both flags copied, and a stored
        /// row with a null or zero price is deleted.
        /// </summary>
        public void SetPreise(IEnumerable<PreisLeistung> preise)
        {
            using (var repo = new FahrschulContext(Benutzername, Fahrschule))
            {
                foreach (var pl in preise)
                {
                    if (pl.KlasseID == 0)
                        pl.KlasseID = null;

                    // SingleOrDefault throws if more than one stored row has the same list,
                    // service and class.
                    var plRepo = repo.PreisLeistung.SingleOrDefault(e => e.LeistungID == pl.LeistungID && e.PreislisteID == pl.PreislisteID && e.KlasseID == pl.KlasseID);

                    if (plRepo == null)
                    {
                        // The caller's object itself is attached as Added, so a placeholder from
                        // GetPreise is inserted with its default PreisLeistungID.
                        if (pl.Preis != null && pl.Preis != 0)
                            repo.Entry(pl).State = System.Data.Entity.EntityState.Added;
                    }
                    else if (pl.Preis != null && pl.Preis != 0)
                    {
                        plRepo.Preis = pl.Preis;
                        plRepo.MwStID = pl.MwStID;
                        plRepo.AnzeigenPreisliste = pl.AnzeigenPreisliste;
                        plRepo.AnzeigenAuftrag = pl.AnzeigenAuftrag;
                    }
                    else
                    {
                        repo.Entry(plRepo).State = System.Data.Entity.EntityState.Deleted;
                    }
                }
                repo.SaveChanges();
            }
        }
        /// <summary>
        /// Creates and saves a list immediately, flagged Unfertig so it stays hidden until that
        /// flag is cleared. Its number is one above the highest existing number, deleted and
        /// unfertig lists included, e.g. existing numbers 3 and 8 give 9; an empty table gives 1.
        /// </summary>
        public Preisliste leerePreisliste()
        { 
            using (FahrschulContext repo = new FahrschulContext(Benutzername, Fahrschule))
            {
                var pl = new Preisliste();
                if (repo.Preisliste.FirstOrDefault() != null)
                {
                    pl.PreislisteNr = repo.Preisliste.Max(e => e.PreislisteNr) + 1;
                }
                else
                {
                    pl.PreislisteNr = 1;
                }
                pl.Unfertig = true;
                pl.PreislisteName = "Neue Preisliste";
                pl.GueltigAb = DateTime.Today;
                repo.Preisliste.Add(pl);
                repo.SaveChanges();
                return pl;
            }
        }
        public void Aendern(Preisliste p)
        {
            using (FahrschulContext repo = new FahrschulContext(Benutzername, Fahrschule))
            { 
                // Marking the whole entity Modified writes every scalar property from the passed
                // object, so the caller must send a fully populated list.
                repo.Entry(p).State = System.Data.Entity.EntityState.Modified;
                repo.SaveChanges();
                // This cleanup runs after the list is saved and removes every price row with a
                // null or zero price in all lists, not only in this one.
                foreach (var e in repo.PreisLeistung.Where(e => e.Preis == null || e.Preis == 0))
                {
                    repo.Entry(e).State = System.Data.Entity.EntityState.Deleted;
                }
                repo.SaveChanges();
            }
        }
        /// <summary>
        /// Returns the overview rows as ID, number, name, valid-from date as a short date in the
        /// current culture (empty when not set), and "Aktiv" or "Inaktiv".
        /// </summary>
        public string[][] Uebersicht(string filter)
        {
            if (filter == null) filter = "";
            using (FahrschulContext repo = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Each unfertig list is deleted together with its price rows, and all of these
                // deletions are saved before the overview query runs.
                foreach (var pl in repo.Preisliste.Where(e => e.Unfertig))
                {
                    foreach (var preisLeistung in repo.PreisLeistung.Where(e => e.PreislisteID == pl.PreislisteID))
                    {
                        repo.Entry(preisLeistung).State = EntityState.Deleted;
                    }
                    repo.Entry(pl).State = EntityState.Deleted;
                }
                repo.SaveChanges();
                int intFilter;
                // A non-numeric filter leaves intFilter at 0, so a text filter also matches a list
                // numbered 0. A numeric filter such as "12" matches number 12 or a name containing
                // "12".
                int.TryParse(filter, out intFilter);
                var query = repo.Preisliste
                                .Where(t => !t.Geloescht && 
                                            !t.Unfertig  && 
                                            (filter == "" || 
                                            t.PreislisteName.Contains(filter)|| 
                                            t.PreislisteNr==intFilter)).OrderBy(x=>x.PreislisteNr);

                var list = new List<string[]>();
                foreach (var i in query)
                {
                    // ToString on an int never returns null, so the ?? fallbacks never apply.
                    list.Add(new string[]
                    {
                        i.PreislisteID.ToString() ?? "",
                        i.PreislisteNr.ToString() ?? "",
                        i.PreislisteName,
                        i.GueltigAb.HasValue?i.GueltigAb.Value.ToShortDateString():"",
                        i.Inaktiv?"Inaktiv":"Aktiv"
                    });
                }
                return list.ToArray();
            }
        }
        /// <summary>
        /// Lists the students on one price list who are not deleted and match the filter in name,
        /// address, postcode, town or student number. The two concatenations let a full name match
        /// when typed first name first or last name first. Single throws if the list does not
        /// exist.
        /// </summary>
        public PreislistenModel SchuelerUebersicht(string filter,int preislistenID)
        {
            if (filter == null)
                filter = "";

            using (var repo = new FahrschulContext(Benutzername, Fahrschule))
            {
                var query = repo.Schueler.Where(x => x.PreislisteID == preislistenID &&
                                                     !x.Geloescht &&
                                                      (filter == "" ||
                                                      x.Name.Contains(filter) ||
                                                      x.Vorname.Contains(filter) ||
                                                      x.Strasse.Contains(filter) ||
                                                      x.Plz.Contains(filter) ||
                                                      x.Ort.Contains(filter) ||
                                                      x.SchuelerNr.Contains(filter) ||
                                                      (x.Vorname + " " + x.Name).Contains(filter) ||
                                                      (x.Name + " " + x.Vorname).Contains(filter)));
                PreislistenModel model = new PreislistenModel();
                model.preisliste = repo.Preisliste.Single(e => e.PreislisteID == preislistenID);
                model.schueler = query.ToList();
                return model;
            }
        }
        public void updateSchuelerPreisliste(List<int> schueler, int newPreislistenID)
        {
            using (var repo = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Moves the chosen students to the new list. Deleted students, students already on
                // that list and IDs without a student are skipped without error.
                foreach (var item in repo.Schueler.Where(x => schueler.Contains(x.SchuelerID) &&
                                                              !x.Geloescht &&
                                                              x.PreislisteID != newPreislistenID))
                {
                    item.PreislisteID = newPreislistenID;
                }
                repo.SaveChanges();
            }
        }
        public void Loeschen(int id)
        {
            using (FahrschulContext repo = new FahrschulContext(Benutzername, Fahrschule))
            {
                // A soft delete: the list and its price rows stay in the database and are only
                // hidden by the Geloescht checks.
                repo.Preisliste.Single(e => e.PreislisteID == id).Geloescht = true;
                repo.SaveChanges();
            }
        }
        /// <summary>
        /// Without a student (null or 0) this returns 0 without a query. Otherwise it looks up the
        /// row for the student's list, service and class: a missing row gives 0 and a row with no
        /// price gives null. Single throws for an unknown student ID.
        /// </summary>
        public decimal? getPreis(int leistungsID, int? klassenID, int? schuelerID)
        {
            decimal? preis = new decimal?(0m);
            if (!schuelerID.HasValue || schuelerID == 0) return preis;
          
            using (FahrschulContext repo = new FahrschulContext(Benutzername, Fahrschule))
            {
                var schueler = repo.Schueler.Single(e => e.SchuelerID == schuelerID);
                var preisLeistung=repo.PreisLeistung.FirstOrDefault(e => e.PreislisteID == schueler.PreislisteID && 
                                                                         e.LeistungID == leistungsID && 
                                                                         e.KlasseID == klassenID);
                if (preisLeistung != null)
                    preis = preisLeistung.Preis;

            }
            return preis;
        }
        public int? getMwStID(int leistungsID, int? klassenID, int schuelerID)
        {
                 int? mwstID = null;
            using (FahrschulContext repo = new FahrschulContext(Benutzername, Fahrschule))
            {
                var schueler = repo.Schueler.Single(e => e.SchuelerID == schuelerID);
                // Unlike getPreis, this needs a class on both sides, so class-independent rows
                // never match and a null class always yields a null MwSt ID. A student without a
                // price list also yields null.
                var preisLeistung = repo.PreisLeistung.FirstOrDefault(e => schueler.PreislisteID.HasValue && 
                                                                           e.PreislisteID == schueler.PreislisteID && 
                                                                           e.LeistungID == leistungsID &&
                                                                           e.KlasseID.HasValue && klassenID.HasValue && 
                                                                           e.KlasseID == klassenID);

                if (preisLeistung != null)
                    mwstID = preisLeistung.MwStID;

            }
                return mwstID;
        }
        public Preisliste Detail(int preislisteID)
        {
            using (FahrschulContext repo = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Returns the list without its price rows, and they cannot be loaded later because
                // the context is disposed.
                return repo.Preisliste.Single(e => e.PreislisteID == preislisteID);
            }
        }
        /// <summary>
        /// Copies a list as a new active, non-deleted list named with the prefix "(Kopie) ". The
        /// copy keeps the valid-from date and the Unfertig flag and gets the number one above the
        /// highest existing number. It is returned after saving, so it carries its new ID.
        /// </summary>
        public Preisliste copy(int preislisteID)
        {
            using (FahrschulContext repo = new FahrschulContext(Benutzername, Fahrschule))
            {
                Preisliste original = repo.Preisliste.Include("ListePreisLeistung").Single(e => e.PreislisteID == preislisteID);
                var preisliste = new Preisliste();
                
                preisliste.PreislisteID = 0;
                preisliste.Geloescht = false;
                preisliste.GueltigAb = original.GueltigAb;
                preisliste.Inaktiv = false;
                preisliste.PreislisteName = "(Kopie) " + original.PreislisteName;
                preisliste.Unfertig = original.Unfertig;
                int max = 0;
                // All lists are loaded into memory to find the highest number. The original always
                // exists here, so the result is at least its number plus one.
                foreach (var pl in repo.Preisliste.ToList())
                {
                    if (pl.PreislisteNr > max)
                        max = pl.PreislisteNr;
                }
                preisliste.PreislisteNr = max + 1;

                preisliste.ListePreisLeistung = new List<PreisLeistung>();

                // Each copied row is added to the new list's collection, so the new list's key is
                // written into the row when both are inserted by the single SaveChanges call.
                foreach (var pl in original.ListePreisLeistung)
                {
                    var p = new PreisLeistung();
                    p.PreisLeistungID = 0;
                    preisliste.ListePreisLeistung.Add(p);
                    p.AnzeigenAuftrag = pl.AnzeigenAuftrag;
                    p.AnzeigenPreisliste=pl.AnzeigenPreisliste;
                    p.KlasseID = pl.KlasseID;
                    p.LeistungID = pl.LeistungID;
                    p.Leistungsbezeichnung = pl.Leistungsbezeichnung;
                    p.MwStID = pl.MwStID;
                    p.Preis = pl.Preis;
                    repo.Entry(p).State=EntityState.Added;

                }
                repo.Entry(preisliste).State=EntityState.Added;
                repo.SaveChanges();
                return preisliste;
            }
        }
    }
 }
