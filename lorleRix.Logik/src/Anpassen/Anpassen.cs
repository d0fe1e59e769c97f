/*
 * Reads and writes the single settings record (Anpassen), the Wunschnummer value stored under the
 * user key "OhneDatum", and the list of automatic bookings. Load returns the first stored record
 * or, when there is none, builds one with default accounts and saves it at once. It then attaches
 * the automatic bookings, sorted by service number. Save upserts the key row and the settings
 * record, decides for each automatic booking whether to add, update or delete it, commits
 * everything in one SaveChanges and then calls SchuelerVerwaltung.AlteSchuelerInaktivSetzen. Get
 * and GetKontoFuerZahlungsart are static helpers for callers that already hold a context.
 */
namespace lorleRix.Logik.Anpassen
{
    using System;
    using System.Data;
    using System.Data.Entity;
    using System.Linq;
    using lorleRix.DataAccess.FSDaten;
    using lorleRix.DatenVertrag;

    public class Anpassen : LogikBase
    {
        public Anpassen(string benutzername)
            : base(benutzername)
        {
        }

        /// <summary>
        /// Works on the caller's context; a missing settings record yields a new, unsaved Anpassen.
        /// </summary>
        internal static DatenVertrag.Anpassen Get(FahrschulContext fc)
        {
            int wunschnummer;

            try
            {
                // With no "OhneDatum" row, SingleOrDefault returns null and reading Wert throws
                // NullReferenceException, which the catch turns into the default 1; more than one
                // such row throws InvalidOperationException instead.
                wunschnummer = Convert.ToInt32(fc.UserObjekt.SingleOrDefault(w => w.Schluessel == "OhneDatum").Wert);
            }
            catch(NullReferenceException)
            {
                wunschnummer = 1;
            }

            var anpassen = fc.Anpassen.FirstOrDefault() ?? new DatenVertrag.Anpassen();
            // Set after the record is chosen, so the key value always overrides whatever the
            // record carries.
            anpassen.Wunschnummer = wunschnummer;

            return anpassen;
        }

        /// <summary>
        /// Gibt die in den Einstellungen hinterlegte KontoID für die Zahlungsart zurück.
        /// </summary>
        internal static int GetKontoFuerZahlungsart(DatenVertrag.Anpassen anpassen, Zahlungsart zahlungsart)
        {
            // Starts as null, so a payment type outside the three handled ones, or a handled type
            // whose account field is unset, ends in the exception below; for example Scheck with
            // ScheckKontoID null.
            int? kontoID = null;

            if (zahlungsart == Zahlungsart.Barzahlung)
            {
                kontoID = anpassen.BarzahlungsKontoID;
            }
            else if(zahlungsart == Zahlungsart.Scheck)
            {
                kontoID = anpassen.ScheckKontoID;
            }
            else if (zahlungsart == Zahlungsart.Ueberweisung)
            {
                kontoID = anpassen.UeberweisungsKontoID;
            }

            if (!kontoID.HasValue)
            {
                throw new Exception("Für die Zahlungsart " + zahlungsart.ToString() + " wurde kein Konto eingetragen");
            }

            return kontoID.Value;
        }

        public DatenVertrag.Anpassen Load()
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                var anpassen = new DatenVertrag.Anpassen();
                if (fc.Anpassen.FirstOrDefault() != null)
                {
                    anpassen = fc.Anpassen.FirstOrDefault();
                }
                else
                {
                    // The first non-deleted account of type Kasse becomes the cash account; if
                    // none exists, BarzahlungsKontoID keeps its default.
                    var barzahlungKonto = fc.Konto.FirstOrDefault(x => x.Geloescht == false && x.Kontoart == Kontoart.Kasse);
                    
                    if (barzahlungKonto != null)
                    {
                        anpassen.BarzahlungsKontoID = barzahlungKonto.KontoID;
                    }
                    
                    // The displayed account is the first non-deleted account of any type.
                    anpassen.AngezeigtesKontoID = fc.Konto.FirstOrDefault(x => x.Geloescht == false).KontoID;
                    // Save opens its own context, so the new record, the "OhneDatum" key and the
                    // inactive-student update are all written before Load goes on.
                    Save(anpassen);
                }

                // Include loads each Leistung so its number and name can be copied onto the
                // display fields below.
                anpassen.AutoBuchenLeistung = fc.AutoBuchenLeistung.Include("Leistung").OrderBy(x => x.Leistung.LeistungNr).ToList();
                foreach (var aBLeistung in anpassen.AutoBuchenLeistung)
                {
                    aBLeistung.LeistungNr = aBLeistung.Leistung.LeistungNr;
                    aBLeistung.LeistungName = aBLeistung.Leistung.LeistungName;
                }

                try
                {
                    // Same fallback to 1 as in Get when the key row is missing.
                    anpassen.Wunschnummer = Convert.ToInt32(fc.UserObjekt.SingleOrDefault(w => w.Schluessel == "OhneDatum").Wert);
                }
                catch (NullReferenceException)
                {
                    anpassen.Wunschnummer = 1;
                }

                return anpassen;
            }
        }

        public void Save(DatenVertrag.Anpassen anpassen)
        {
            using (var fc = new FahrschulContext(Benutzername, Fahrschule))
            {
                var userObjekt = fc.UserObjekt.SingleOrDefault(w => w.Schluessel == "OhneDatum");
                if (userObjekt == null)
                {
                    userObjekt = new UserObjekt();
                    userObjekt.Schluessel = "OhneDatum";
                    userObjekt.Wert = anpassen.Wunschnummer.ToString();
                    fc.Entry(userObjekt).State = EntityState.Added;
                }
                else
                {
                    userObjekt.Wert = anpassen.Wunschnummer.ToString();
                    fc.Entry(userObjekt).State = EntityState.Modified;
                }

                // An empty table means the passed object is inserted; otherwise it is treated as
                // the existing row and all its values are written.
                if (fc.Anpassen.Count() == 0)
                {
                    fc.Entry(anpassen).State = System.Data.Entity.EntityState.Added;
                }
                else
                {
                    fc.Entry(anpassen).State = System.Data.Entity.EntityState.Modified;
                }

                if (anpassen.AutoBuchenLeistung != null)
                {
                    foreach (var aBleistung in anpassen.AutoBuchenLeistung)
                    {
                        // Existing entries with none of the three flags set are deleted. New
                        // entries (ID 0) are always inserted, even with no flag set. For example,
                        // ID 7 with all flags false is deleted, and ID 0 with all flags false is
                        // added.
                        if (aBleistung.AutoBuchenSchueler == true || aBleistung.AutobuchenASF || aBleistung.AutobuchenFES || aBleistung.AutoBuchenLeistungID == 0)
                        {
                            fc.Entry(aBleistung).State = aBleistung.AutoBuchenLeistungID == 0 ? EntityState.Added : EntityState.Modified;
                        }
                        else
                        {
                            fc.Entry(aBleistung).State = EntityState.Deleted;
                        }
                    }
                }

                fc.SaveChanges();

                // Runs only after the commit, with a new logic instance for the same user.
                new Logik.Schueler.SchuelerVerwaltung(this.Benutzer).AlteSchuelerInaktivSetzen();
            }
        }
    }
}
