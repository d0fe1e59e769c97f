/*
 * Reads, lists, creates, changes and soft-deletes driving licence class records. Each method opens
 * its own FahrschulContext with the user name and school from LogikBase and disposes it before
 * returning, so no context or tracked entity is shared between calls. Selection lists are
 * key/value pairs of class ID and designation, filtered by the Geloescht, Ist_Alt_Klasse, Aktuell
 * and Inaktiv flags in different combinations. Combined classes are stored through the
 * MehrfachklassenGrundklassen collection: fuehrerscheinklasseAnlegenAusIDs builds one from several
 * base classes, while getStandardAuswahlListe, getKlasseAuswahl and getGrundklassenAuswahl read
 * that collection to leave out or expand such classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.Validation;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Logik.Helper;
using lorleRix.Logik.Schueler;

namespace lorleRix.Logik.FuehrerscheinKlassen
{
    public class FuehrerscheinKlassen : LogikBase
    {
        public FuehrerscheinKlassen(string benutzername) : base(benutzername) { }

        /// <summary>
        /// Ermittelt alle Fuehrerscheinklassen fuer die Auswahlliste.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
        {
            // The query is turned into an array with ToArray while the context is still open. A
            // lazy query returned from here would only be enumerated after the using block has
            // disposed the context.
            using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
            {
                // Offers only classes that are not deleted, not old, current and not inactive,
                // sorted by designation.
                return
                    (from e in db.Fuehrerscheinklasse
                     where e.Geloescht == false && e.Ist_Alt_Klasse == false && e.Aktuell == true && e.Inaktiv == false
                     orderby e.KlassenBezeichnung
                     select new AuswahlItem<int, string>() { Key = e.KlasseID, Value = e.KlassenBezeichnung }).ToArray();
            }
        }

        /// <summary>
        /// Ermittelt alle Fuehrerscheinklassen, die durch den Schüler beantragt wurden, für die Auswahlliste.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAuswahlListeNachSchueler(int schuelerID)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
            {
                // The student is loaded through SchuelerVerwaltung in its own call, separately
                // from the context opened above.
                DatenVertrag.Schueler schueler = new SchuelerVerwaltung(Benutzer).schuelerDetail(schuelerID);

                // Collects the requested class ID plus the IDs of all classes the student already
                // holds that carry an ID. For example, requested ID 5 and held classes with IDs 3
                // and null give [5, 3].
                List<int> schuelerklassen = new List<int>();
                if (schueler.BeantragteKlassenID.HasValue)
                    schuelerklassen.Add(schueler.BeantragteKlassenID.Value);

                schuelerklassen.AddRange(schueler.VorhandeneKlassen.Where(x => x.FuehrerscheinklasseID.HasValue).Select(x => x.FuehrerscheinklasseID.Value));

                // Uses the same flag filter as getAuswahlListe, narrowed to the collected IDs. An
                // empty ID list yields an empty result, and a repeated ID still yields the class
                // only once.
                return
                    (from e in db.Fuehrerscheinklasse
                     where e.Geloescht == false && e.Ist_Alt_Klasse == false && e.Aktuell == true && e.Inaktiv == false && schuelerklassen.Contains(e.KlasseID)
                     orderby e.KlassenBezeichnung
                     select new AuswahlItem<int, string>() { Key = e.KlasseID, Value = e.KlassenBezeichnung }).ToArray();
            }
        }

        /// <summary>
        /// Ermittelt alle Fuehrerscheinklassen fuer die Auswahlliste.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getAlle()
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
            {
                // Only deleted classes are excluded, so old, inactive and non-current classes
                // appear as well.
                return (from e in db.Fuehrerscheinklasse
                        where e.Geloescht == false
                        orderby e.KlassenBezeichnung
                        select new AuswahlItem<int, string>() { Key = e.KlasseID, Value = e.KlassenBezeichnung }).ToArray();
            }
        }

        /// <summary>
        /// Ermittelt alle Fuehrerscheinklassen für die Auswahlliste der Vorbesitze, ohne Berücksichtigung des Aktuell-Flags
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getVorbesitzListe()
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
            {
                // The Aktuell, Inaktiv and Ist_Alt_Klasse flags are all ignored here, so classes
                // held in the past stay selectable after they are no longer offered.
                return (from e in db.Fuehrerscheinklasse
                        where e.Geloescht == false
                        orderby e.KlassenBezeichnung
                        select new AuswahlItem<int, string>() { Key = e.KlasseID, Value = e.KlassenBezeichnung }).ToArray();
            }
        }

        /// <summary>
        /// Ermittelt alle standardmäßig auswählbaren Fuehrerscheinklassen fuer Auswahlliste.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getStandardAuswahlListe()
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
            {
                // Loads current, active, non-deleted classes into memory. Ist_Alt_Klasse is not
                // checked here, unlike in getAuswahlListe.
                List<Fuehrerscheinklasse> grundklassen = db.Fuehrerscheinklasse.Where(e => e.Geloescht == false && e.Aktuell == true && e.Inaktiv == false).ToList();
                List<AuswahlItem<int, string>> klassen = new List<AuswahlItem<int, string>>();
                foreach (var g in grundklassen)
                {
                    // Loads each class's base-class collection explicitly, which costs one extra
                    // query per class.
                    db.Entry(g).Collection("MehrfachklassenGrundklassen").Load();

                    // Only classes with no base classes are added, so combined classes are left
                    // out. The list keeps the database's row order and is not sorted.
                    if ((g.MehrfachklassenGrundklassen == null) || !(g.MehrfachklassenGrundklassen.Count > 0))
                    {
                        klassen.Add(new AuswahlItem<int, string>() { Key = g.KlasseID, Value = g.KlassenBezeichnung });
                    }
                }
                return klassen;
            }
        }

        /// <summary>
        /// Ermittelt ein Fuehrerscheinklasse anhand der ID.
        /// </summary>
        public Fuehrerscheinklasse fuehrerscheinKlassenDetail(int fuehrerscheinklasseID)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
            {
                // Returns null when no class has the ID and throws if several do. Soft-deleted
                // classes are returned as well.
                return db.Fuehrerscheinklasse.SingleOrDefault(e => e.KlasseID == fuehrerscheinklasseID);
            }
        }

        /// <summary>
        /// Holt Liste mit Strings-Array für Fuehrerscheinklassen-Übersicht.
        /// 
        /// Filter kann aus Text, ID oder beidem bestehen. Ist ID ungueltig, dann wird Id als Filterkriterium nicht herangezogen
        /// </summary>
        public string[][] fuehrerscheinKlasseUebersicht(string filter, bool? aktuell)
        {
            // A null filter is treated as empty, which turns off both the text and the ID
            // condition in the query below.
            if (filter == null)
                filter = "";

            int intFilter;

            using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
            {
                // Returns null instead of an empty array when the table holds no rows at all. If
                // every row is deleted, the result is an empty array.
                if (db.Fuehrerscheinklasse.Count() == 0) return null;
                // When parsing fails, intFilter becomes 0. The filter "12" matches KlasseID 12 and
                // any designation containing "12", while "BE" matches designations containing "BE"
                // or KlasseID 0.
                int.TryParse(filter, out intFilter);

                var fsk = db.Fuehrerscheinklasse.Where(t => t.Geloescht == false && (filter == "" || t.KlassenBezeichnung.Contains(filter) || t.KlasseID == intFilter));
                List<string[]> result = new List<string[]>();
                foreach (Fuehrerscheinklasse k in fsk)
                {
                    // A null aktuell keeps every row. True or false keeps only rows with that
                    // Aktuell value, and this check runs in memory after the rows are loaded.
                    if ((!aktuell.HasValue) || (aktuell.Value == k.Aktuell))
                        result.Add(DatenUebersichtsHelper.getUebersichtsArray(k));
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// Gibt alle moeglichen Mehrfachklassen-Grundklassen zurueck.
        /// </summary>
        public Fuehrerscheinklasse[] fuehrerscheinKlasseGrundklassen()
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
            {
                // Returns null on an empty table. Otherwise it returns every non-combined class,
                // including deleted and inactive ones.
                if (db.Fuehrerscheinklasse.Count() == 0) return null;
                return db.Fuehrerscheinklasse.Where(fk => fk.Ist_Mehrfachklasse == false).ToArray();
            }
        }

        /// <summary>
        /// Legt eine neue Fuehrerscheinklasse an. Gibt den Erfolg zurueck.
        /// </summary>
        public bool fuehrerscheinklasseAnlegen(Fuehrerscheinklasse fuehrerscheinklasse)
        {
            try
            {
                using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
                {
                    if (fuehrerscheinklasse.MehrfachklassenGrundklassen != null)
                    {
                        var temp = fuehrerscheinklasse.MehrfachklassenGrundklassen.Count;
                    }
                    // A new class always starts as not deleted, whatever value the caller set.
                    fuehrerscheinklasse.Geloescht = false;
                    db.Fuehrerscheinklasse.Add(fuehrerscheinklasse);
                    db.SaveChanges();
                    // The method returns true whenever it returns at all. Failures reach the
                    // caller as exceptions instead.
                    return true;
                }
            }
            catch (DbEntityValidationException ex)
            {
                // Validation errors are rethrown with a readable message from
                // getValidationErrorString. The original exception is kept as the inner exception.
                throw new Exception(getValidationErrorString(ex), ex);
            }
        }

        /// <summary>
        /// Legt eine neue Fuehrerscheinklasse an.
        /// </summary>
        public bool fuehrerscheinklasseAnlegenAusIDs(int[] ids)
        {
            try
            {
                using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
                {
                    Fuehrerscheinklasse nKlasse = new Fuehrerscheinklasse();
                    // The base classes are read through this context, so they are tracked as
                    // existing rows when they are added to the new class's collection. IDs with no
                    // matching row are skipped, a repeated ID adds its class only once, and the
                    // loop follows database order, not the order of ids.
                    var klassen = db.Fuehrerscheinklasse.Where(e => ids.Contains(e.KlasseID));
                    string bezeichnung = "";
                    bool anhaenger = false;
                    bool fish = false;
                    nKlasse.MehrfachklassenGrundklassen = new List<Fuehrerscheinklasse>();
                    foreach (var klasse in klassen)
                    {
                        // Joins the designations with " + ". For example, classes B and BE give "B
                        // + BE". With an empty or unmatched ids array, the designation stays
                        // empty.
                        if (bezeichnung != "") bezeichnung += " + ";
                        bezeichnung += klasse.KlassenBezeichnung;

                        // The combined class depends on a trailer, or on an accompanying vehicle,
                        // as soon as any of its base classes does.
                        anhaenger = anhaenger || klasse.Ist_Anhaengerabhaengig;
                        fish = fish || klasse.Ist_Begleiterfahrzeugabhaengig;
                        nKlasse.MehrfachklassenGrundklassen.Add(klasse);
                    }
                    nKlasse.KlassenBezeichnung = bezeichnung;
                    nKlasse.Ist_Anhaengerabhaengig = anhaenger;
                    nKlasse.Ist_Begleiterfahrzeugabhaengig = fish;
                    nKlasse.Aktuell = true;
                    nKlasse.Geloescht = false;
                    db.Fuehrerscheinklasse.Add(nKlasse);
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
        /// Aendert eine bereits vorhandene Fuehrerscheinklasse. Gibt den Erfolg zurueck.
        /// </summary>
        public bool fuehrerscheinklasseAendern(Fuehrerscheinklasse fuehrerscheinklasse)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
            {
                try
                {
                    // Saving an edit always clears Geloescht, so changing a soft-deleted class
                    // brings it back.
                    fuehrerscheinklasse.Geloescht = false;

                    if (fuehrerscheinklasse.MehrfachklassenGrundklassen != null)
                    {
                        var temp = fuehrerscheinklasse.MehrfachklassenGrundklassen.Count;
                    }

                    db.Fuehrerscheinklasse.Attach(fuehrerscheinklasse);
                    // Marking the entity as Modified makes SaveChanges write every column from the
                    // passed object, not only the changed ones. The caller must therefore supply a
                    // fully populated entity.
                    db.Entry(fuehrerscheinklasse).State = System.Data.Entity.EntityState.Modified;

                    db.SaveChanges();
                    return true;
                }
                catch (DbEntityValidationException ex)
                {
                    throw new Exception(getValidationErrorString(ex), ex);
                }
            }
        }

        /// <summary>
        /// Loescht eine bereits vorhandene Fuehrerscheinklasse.
        /// </summary>
        public void fuehrerscheinklasseLoeschen(int fuehrerscheinKlasseID)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
            {
                var fk = db.Fuehrerscheinklasse.SingleOrDefault(e => e.KlasseID == fuehrerscheinKlasseID);
                // The delete is soft: only the flag is set and the row stays in place.
                // fuehrerscheinKlassenDetail still finds it, and fuehrerscheinklasseAendern clears
                // the flag again.
                fk.Geloescht = true;
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Ermittelt alle Fuehrerscheinklassen für die Auswahl in der Schülerverwaltung.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getKlasseAuswahl(int? schuelerID)
        {
            // With a student ID, the list holds that student's requested class and its base
            // classes. Without one, it falls back to the general selection list.
            if (schuelerID != null)
            {
                using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
                {
                    var klassen = new List<AuswahlItem<int, string>>();
                    // Single throws when no student has this ID. The Include eagerly loads the
                    // requested class together with its base classes.
                    var schueler = db.Schueler.Include("BeantragteKlasse.MehrfachklassenGrundklassen").Single(e => e.SchuelerID == schuelerID.Value);

                    if (schueler.BeantragteKlasse != null)
                    {
                        db.Entry(schueler.BeantragteKlasse).Collection("MehrfachklassenGrundklassen").Load();
                        // The requested class comes first, followed by its base classes, and none
                        // of their flags are checked. For example, requested class 7 with base
                        // classes 2 and 3 gives keys 7, 2, 3. A student with no requested class
                        // yields an empty list rather than the fallback.
                        klassen.Add(new AuswahlItem<int, string>() { Key = schueler.BeantragteKlasse.KlasseID, Value = schueler.BeantragteKlasse.KlassenBezeichnung });
                        foreach (Fuehrerscheinklasse g in schueler.BeantragteKlasse.MehrfachklassenGrundklassen)
                        {
                            klassen.Add(new AuswahlItem<int, string>() { Key = g.KlasseID, Value = g.KlassenBezeichnung });
                        }
                    }
                    return klassen;
                }
            }

            return this.getAuswahlListe();
        }

        /// <summary>
        /// Ermittelt alle Fuehrerscheinklassen anhand der Grundklassen des übergebenen Schülers für die Auswahl in der Schülerverwaltung.
        /// </summary>
        public IEnumerable<AuswahlItem<int, string>> getGrundklassenAuswahl(int? schuelerID)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, this.Fahrschule))
            {
                var klassen = new List<AuswahlItem<int, string>>();
                // This only defines the query with its Include. It runs in one of the two branches
                // below.
                var includeKlasse = db.Schueler.Include("BeantragteKlasse.MehrfachklassenGrundklassen");

                DatenVertrag.Schueler schueler;
                if (schuelerID != null)
                {
                    schueler = includeKlasse.Single(e => e.SchuelerID == schuelerID.Value);
                }
                else
                {
                    // Without an ID, this takes the first non-deleted student the database
                    // returns, since no order is given.
                    schueler = includeKlasse.FirstOrDefault(e => e.Geloescht == false);
                }

                // Null can only come from the FirstOrDefault branch, because Single throws
                // instead.
                if(schueler == null)
                {
                    return klassen;
                }


                if (schueler.BeantragteKlasse != null)
                {
                    // A combined class is replaced by its base classes and does not appear itself.
                    // A plain class is listed on its own.
                    if (schueler.BeantragteKlasse.Ist_Mehrfachklasse)
                    {
                        foreach (Fuehrerscheinklasse g in schueler.BeantragteKlasse.MehrfachklassenGrundklassen)
                        {
                            klassen.Add(new AuswahlItem<int, string>() { Key = g.KlasseID, Value = g.KlassenBezeichnung });
                        }
                    }
                    else
                    {
                        klassen.Add(new AuswahlItem<int, string>() { Key = schueler.BeantragteKlasse.KlasseID, Value = schueler.BeantragteKlasse.KlassenBezeichnung });
                    }
                }

                return klassen;
            }
        }
    }
}
