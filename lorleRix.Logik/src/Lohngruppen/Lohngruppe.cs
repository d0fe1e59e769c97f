/*
 * Manages pay groups (Lohngruppe rows) and their per-service pay entries (LohnLeistung rows). Each
 * public method opens its own FahrschulContext with the inherited Benutzername and Fahrschule and
 * disposes it before returning, so every returned entity is detached. neueLohngruppe saves a
 * placeholder flagged Unfertig, lohngruppeAendern clears that flag, and lohngruppeUebersicht
 * hard-deletes any placeholders still flagged. Pay entries for a group and class are built by
 * merging stored rows with a new unsaved row for each applicable service that has none, and
 * setLohnleistung writes them back by price. Groups are deleted softly through Geloescht.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Linq;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Logik.Helper;

namespace lorleRix.Logik.Lohngruppen
{
    public class Lohngruppe : LogikBase
    {
        /// <summary>
        /// Only passes the user name on; the Benutzername and Fahrschule used below to open each
        /// context are not declared in this class.
        /// </summary>
        public Lohngruppe(string benutzername)
            : base(benutzername)
        {
        }

        #region Getter

        /// <summary>
        /// Gibt eine Auswahlliste für die Dropdowns zurück
        /// </summary>
        /// <returns></returns>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
        {
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                // ToArray runs the query while the context is still open. Only soft-deleted groups
                // are excluded, so unfinished placeholders appear in the list.
                return db.Lohngruppe.Where(e => !e.Geloescht).Select(e => new AuswahlItem<int, string>
                {
                    Key = e.LohngruppeID,
                    Value = e.LohngruppeName
                }).ToArray();
            }
        }

        /// <summary>
        /// Gibt die Lohngruppe zurück
        /// </summary>
        /// <param name="lohngruppeID"></param>
        /// <returns></returns>
        public DatenVertrag.Lohngruppe lohngruppeDetail(int lohngruppeID)
        {
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Returns null for an unknown ID and throws if more than one row has it; the
                // entity is returned after its context is disposed.
                return db.Lohngruppe.SingleOrDefault(e => e.LohngruppeID == lohngruppeID);
            }
        }

        /// <summary>
        /// Holt die Lohngruppeneinträge für die Überischt
        /// </summary>
        /// <returns></returns>
        public string[][] lohngruppeUebersicht(string filter, bool? inaktiv)
        {
            // An empty filter makes the filter == "" test below true, so every group passes the
            // filter.
            if (filter == null)
                filter = "";

            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Returns null, not an empty array, but only when the table holds no rows at all,
                // deleted ones included.
                if (db.Lohngruppe.Count() == 0)
                    return null;

                // Evtl unfertige Datensätze (Zb. Wegen Abstürzen) löschen
                int intFilter;
                // TryParse leaves intFilter at 0 when the text is not a number. For example "12"
                // matches LohngruppeNr 12 as well as names containing "12".
                Int32.TryParse(filter, out intFilter);

                // Removes placeholders left by neueLohngruppe that were never saved through
                // lohngruppeAendern, together with their pay rows; this is a hard delete, unlike
                // lohngruppeLoeschen.
                var unfertige = db.Lohngruppe.Where(e=>e.Unfertig == true);
                foreach(var lohngruppe in unfertige)
                {
                    foreach(var lohnleistung in db.LohnLeistung.Where(e=>e.LohngruppeID == lohngruppe.LohngruppeID))
                    {
                        db.Entry(lohnleistung).State = EntityState.Deleted;
                    }
                    db.Entry(lohngruppe).State = EntityState.Deleted;
                }
                // Commits the removals before the overview query runs.
                db.SaveChanges();

                // A group is shown when it is neither deleted nor unfinished and its name contains
                // the filter or its number equals the parsed value.
                IQueryable<DatenVertrag.Lohngruppe> erg = db.Lohngruppe.Where(t => t.Geloescht == false
                    && t.Unfertig == false
                    && (filter == "" || t.LohngruppeName.Contains(filter) || t.LohngruppeNr == intFilter));

                List<string[]> Helfer = new List<string[]>();
                // Each group is turned into one string row by DatenUebersichtsHelper while the
                // context is still open.
                foreach (var lohngruppe in erg)
                {
                    Helfer.Add(DatenUebersichtsHelper.getUebersichtsArray(lohngruppe));
                }
                return Helfer.ToArray();
            }
        }

        /// <summary>
        /// Gibt die Lohnleistungen nach Klasse zurück
        /// </summary>
        /// <param name="lohngruppeID"></param>
        /// <param name="klassenID"></param>
        /// <returns></returns>
        public IEnumerable<DatenVertrag.LohnLeistung> getLohnleistung(int lohngruppeID, int? klassenID)
        {
            // Returns one entry per service that applies to the class: the stored row if one
            // exists, otherwise a new unsaved LohnLeistung for this group and class.
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Wenn 0 dann Klassenunabhängig
                if (klassenID == 0)
                    klassenID = null;

                Fuehrerscheinklasse lohnKlasse = null;

                // If the ID is not found, lohnKlasse stays null, so the class-independent services
                // are chosen while klassenID still filters the stored rows.
                if (klassenID != null)
                    lohnKlasse = db.Fuehrerscheinklasse
                        .Include("MehrfachklassenGrundklassen")
                        .SingleOrDefault(e => e.KlasseID == klassenID.Value);

                // Service selection has three cases: no class gives services that are neither
                // KlassenBezogen nor DoppelklassenBezogen, a class with Ist_Mehrfachklasse gives
                // DoppelklassenBezogen services, and any other class gives KlassenBezogen
                // services.
                List<Leistung> klassenleistungsarten = null;

                // Bei Null dann Klassenunabhängig zurückgeben
                if (lohnKlasse == null)
                {
                    klassenleistungsarten = db.Leistung.Where(e => !e.Geloescht && e.KlassenBezogen == false && e.DoppelklassenBezogen == false).ToList();
                }
                // Mehrfachklasse
                else if (lohnKlasse.Ist_Mehrfachklasse == true)
                {
                    klassenleistungsarten = db.Leistung.Where(e => !e.Geloescht && e.DoppelklassenBezogen == true).ToList();
                }
                // Klassenbezogene Leistungen einfacher Führerscheinklassen
                else
                {
                    klassenleistungsarten = db.Leistung.Where(e => !e.Geloescht && e.KlassenBezogen == true).ToList();
                }

                // The ID array is passed to Contains in the next query so only stored rows for the
                // selected services are loaded. Under EF's default null handling, a null klassenID
                // there matches rows whose KlasseID is null.
                int[] leistungsIDs = klassenleistungsarten.Select(x => x.LeistungID).ToArray();

                // Die Klassenbezogenden Leistungarten aus der Liste Prüfen ob diese in der in der Lohnleistung angelegt sind
                List<LohnLeistung> lohnleistungen = db.LohnLeistung
                    .Where(e => e.LohngruppeID == lohngruppeID && e.KlasseID == klassenID
                        && (e.LeistungID.HasValue && leistungsIDs.Contains(e.LeistungID.Value))).ToList();

                foreach (var leistung in klassenleistungsarten)
                {
                    // Matching is by LeistungID only, because group and class are already fixed by
                    // the query above.
                    LohnLeistung lohn = lohnleistungen.FirstOrDefault(e => e.LeistungID == leistung.LeistungID);
                    if (lohn == null)
                    {
                        // The new row is not added to the context, so nothing is saved here; it
                        // reaches the database only through setLohnleistung.
                        lohn = new LohnLeistung
                        {
                            LohngruppeID = lohngruppeID,
                            LeistungID = leistung.LeistungID,
                            Klasse = lohnKlasse,
                            KlasseID = klassenID,
                            Leistung = leistung
                        };
                        lohnleistungen.Add(lohn);
                    }
                }

                // The stored rows are loaded without Include, but the Leistung entities are
                // already tracked in this context from the service query, so EF fills in their
                // Leistung navigation before this sort reads LeistungNr.
                lohnleistungen = lohnleistungen.OrderBy(x => x.Leistung.LeistungNr).ToList();

                return lohnleistungen;
            }
        }

        /// <summary>
        /// Gibt den kummulierten Preis aller Lohnleistungen zurück
        /// </summary>
        /// <param name="lohngruppeID"></param>
        /// <param name="klassenID"></param>
        /// <returns></returns>
        public decimal getPreisOfLohnLeistung(int lohngruppeID, int? klassenID)
        {
            // Builds the same merged list as getLohnleistung and returns the sum of Preis over it.
            // For example, stored rows priced 12.50 and 30.00 contribute 42.50.
            decimal preis = 0;
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Wenn 0 dann Klassenunabhängig
                if (klassenID == 0)
                    klassenID = null;

                Fuehrerscheinklasse lohnKlasse = null;

                if(klassenID != null)
                    lohnKlasse = db.Fuehrerscheinklasse
                        .Include("MehrfachklassenGrundklassen")
                        .SingleOrDefault(e => e.KlasseID == klassenID.Value);

                List<DatenVertrag.Leistung> klassenleistungsarten = null;

                // Bei Null dann Klassenunabhängig zurückgeben
                if (lohnKlasse == null)
                {
                    klassenleistungsarten = db.Leistung.Where(e => e.Geloescht == false && e.KlassenBezogen == false && e.DoppelklassenBezogen == false).ToList();
                }
                // Mehrfachklasse
                else if (lohnKlasse.Ist_Mehrfachklasse == true)
                {
                    klassenleistungsarten = db.Leistung.Where(e => !e.Geloescht && e.DoppelklassenBezogen == true).ToList();
                }
                // Klassenbezogene Leistungen einfacher Führerscheinklassen
                else
                {
                    klassenleistungsarten = db.Leistung.Where(e => !e.Geloescht && e.KlassenBezogen == true).ToList();
                }

                // Unlike getLohnleistung, the stored-row query below loads Leistung explicitly
                // with Include.
                int[] leistungsIDs = klassenleistungsarten.Select(x => x.LeistungID).ToArray();

                // Die Klassenbezogenden Leistungarten aus der Liste Prüfen ob diese in der in der Lohnleistung angelegt sind
                List<LohnLeistung> lohnleistungen = db.LohnLeistung.Include("Leistung")
                    .Where(e => e.LohngruppeID == lohngruppeID && e.KlasseID == klassenID
                        && leistungsIDs.Contains(e.LeistungID.Value)).ToList();

                foreach (var leistung in klassenleistungsarten)
                {
                    LohnLeistung lohn = lohnleistungen.FirstOrDefault(e => e.LeistungID == leistung.LeistungID);
                    if (lohn == null)
                    {
                        lohn = new LohnLeistung
                        {
                            LohngruppeID = lohngruppeID,
                            LeistungID = leistung.LeistungID,
                            Klasse = lohnKlasse,
                            KlasseID = klassenID,
                            Leistung = leistung
                        };
                        lohnleistungen.Add(lohn);
                    }
                }

                lohnleistungen = lohnleistungen.OrderBy(x => x.Leistung.LeistungNr).ToList();

                foreach (var lohnleistung in lohnleistungen)
                {
                    // The unsaved rows created above are summed along with the stored ones, so
                    // their Preis values count toward the total.
                    preis += lohnleistung.Preis;
                }
                return preis;
            }
        }

        /// <summary>
        /// Meldet neuen Lohngruppennamen zurück
        /// </summary>
        /// <returns></returns>
        public DatenVertrag.Lohngruppe neueLohngruppe()
        {
            // Saves a placeholder group immediately so it gets its ID; it stays flagged Unfertig
            // until lohngruppeAendern saves it, and the next lohngruppeUebersicht call deletes it
            // otherwise.
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                DatenVertrag.Lohngruppe lohngruppe = new DatenVertrag.Lohngruppe();
                // Max on an empty table would throw, hence the check first. Numbering counts
                // deleted and unfinished rows too: with a highest number of 7 the new group gets
                // 8.
                if (db.Lohngruppe.FirstOrDefault() != null)
                    lohngruppe.LohngruppeNr = db.Lohngruppe.Max(e=>e.LohngruppeNr) + 1;
                else
                    lohngruppe.LohngruppeNr = 1;
                lohngruppe.Unfertig = true;
                lohngruppe.LohngruppeName = "Neue Lohngruppe";
                lohngruppe.GueltigAb = DateTime.Today;
                db.Lohngruppe.Add(lohngruppe);
                db.SaveChanges();

                return lohngruppe;
            }
        }

        /// <summary>
        /// Gibt die naechste für eine neue Anlage freie LohngruppenNr zurück
        /// </summary>
        /// <returns></returns>
        public int getNaechsteNr()
        {
            // Same numbering as neueLohngruppe without creating a row, so two calls with no insert
            // between them return the same number.
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                if (db.Lohngruppe.FirstOrDefault() != null)
                    return db.Lohngruppe.Max(e => e.LohngruppeNr) + 1;
                else
                    return 1;
            }
        }

        /// <summary>
        /// Gibt den Lohngruppennamen zurück.
        /// </summary>
        /// <param name="lohngruppeID"></param>
        /// <returns></returns>
        public string getLohngruppeName(int lohngruppeID)
        {
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Single throws for an unknown ID rather than returning null.
                return db.Lohngruppe.Single(e => e.LohngruppeID == lohngruppeID).LohngruppeName;
            }
        }

        /// <summary>
        /// Gibt die Klasse zurück
        /// </summary>
        /// <param name="klassenID"></param>
        /// <returns></returns>
        public string getKlasseName(int? klassenID)
        {
            // Null and 0 both mean class-independent and return the fixed label without opening a
            // context; an unknown ID makes Single throw.
            if (klassenID.HasValue && klassenID != 0)
            {
                using (var db = new FahrschulContext(Benutzername, Fahrschule))
                {
                    return db.Fuehrerscheinklasse.Single(e => e.KlasseID == klassenID).KlassenBezeichnung;
                }
            }
            else
                return "Klassenunabhängig";
        }
        #endregion

        #region Setter

        /// <summary>
        /// Landet die Lohnleistung
        /// </summary>
        /// <param name="loehne"></param>
        public void setLohnleistung(IEnumerable<LohnLeistung> loehne)
        {
            // Each incoming entry is matched on the LeistungID, LohngruppeID and KlasseID triple.
            // A nonzero price on a new entry inserts it, a zero price on a new entry is ignored, a
            // nonzero price on a stored row updates it, and a zero price on a stored row deletes
            // it.
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                foreach (LohnLeistung pl in loehne)
                {
                    // Hilfsweise 0 aus finanzieller Sicht immer null
                    if (pl.KlasseID == 0)
                        pl.KlasseID = null;

                    // Setting KlasseID 0 to null above changes the caller's object too.
                    // SingleOrDefault throws if the triple occurs more than once.
                    var lohn = db.LohnLeistung.SingleOrDefault(e => e.LeistungID == pl.LeistungID && e.LohngruppeID == pl.LohngruppeID && e.KlasseID == pl.KlasseID);
                    

                    // The caller's object itself is attached as Added, so it becomes tracked by
                    // this context.
                    if (lohn == null)
                    {
                        // Buchung mit 0 löschen = im Viewmodel passiert ja nix
                        if (pl.Preis != 0)
                            db.Entry(pl).State = EntityState.Added;
                    }
                    else
                    {
                        // Only Preis is copied onto the stored row; other fields of the incoming
                        // entry are ignored.
                        if (pl.Preis != 0)
                        {
                            lohn.Preis = pl.Preis;
                        }
                        else
                        {
                            db.Entry(lohn).State = EntityState.Deleted;
                        }
                    }
                }
                // One SaveChanges for the whole batch, so EF writes all changes in one transaction
                // or none of them if it throws.
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Ändert eine Lohngruppe
        /// </summary>
        /// <param name="lohngruppe"></param>
        /// <returns></returns>
        public bool lohngruppeAendern(DatenVertrag.Lohngruppe lohngruppe)
        {
            // Attaching and marking Modified updates every mapped column from the passed object,
            // so it must carry all current values, not just the changed ones. Clearing Unfertig
            // here is what keeps a placeholder from neueLohngruppe from being removed by the
            // overview, and clearing Geloescht also restores a deleted group.
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                try
                {
                    lohngruppe.Geloescht = false;
                    lohngruppe.Unfertig = false;

                    db.Lohngruppe.Attach(lohngruppe);
                    db.Entry(lohngruppe).State = EntityState.Modified;

                    db.SaveChanges();
                    return true;
                }
                catch (DbEntityValidationException ex)
                {
                    // Only validation failures are rewrapped, with the message built by
                    // getValidationErrorString; other exceptions pass through unchanged.
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
        }

        /// <summary>
        /// Legt eine neue Lohngruppe an.
        /// </summary>
        /// <param name="lohngruppe"></param>
        public bool lohngruppeAnlegen(DatenVertrag.Lohngruppe lohngruppe)
        {
            // Unlike lohngruppeAendern, Unfertig and LohngruppeNr are taken as the caller set
            // them; getNaechsteNr can supply the number.
            try
            {
                using (var db = new FahrschulContext(Benutzername, Fahrschule))
                {
                    lohngruppe.Geloescht = false;

                    db.Lohngruppe.Add(lohngruppe);
                    db.SaveChanges();
                    return true;
                }
            }
            catch (DbEntityValidationException ex)
            {
                throw new Exception(getValidationErrorString(ex), ex);
            }
        }

        /// <summary>
        /// Löscht einen Eintag
        /// </summary>
        /// <param name="lohngruppeID"></param>
        /// <returns></returns>
        public bool lohngruppeLoeschen(int lohngruppeID)
        {
            using (var db = new FahrschulContext(Benutzername, Fahrschule))
            {
                // Soft delete: the group is hidden from getAuswahlListe and the overview, but its
                // pay rows stay and lohngruppeDetail still returns it. Returns false for an
                // unknown ID.
                var lohngruppe = db.Lohngruppe.SingleOrDefault(e => e.LohngruppeID == lohngruppeID);
                if (lohngruppe != null)
                {
                    lohngruppe.Geloescht = true;
                    db.SaveChanges();

                    return true;
                }

                return false;
            }
        }

        #endregion
    }
}
