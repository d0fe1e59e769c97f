/*
 * Imports TLeistungListe rows as DatenVertrag.LeistungListe entities, resolving each foreign key
 * through the matching idz mapping. Unlike most importers here, it does not save per row. Each row
 * is only marked Added and kept in oldKeyToNewObject under its source key. DoCommit then saves the
 * whole batch and registers each source key with its now generated LeistungListeID in
 * idz.LeistungListe. Mahnung resolves its fee entry through idz.LeistungListe, so it can only find
 * these rows after DoCommit has run.
 */
using lorleRix.DatenVertrag;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace lorleRix.Import.Daten
{
    public class LeistungListe : BaseImport
    {
        public LeistungListe(ImportIDZuordnungen idz, string cStr) : base(idz,cStr) { }

        /// <summary>
        /// Holds the rows added since the last DoCommit, keyed by source LeistungListeKey. A
        /// duplicate key within one batch makes Dictionary.Add throw ArgumentException.
        /// </summary>
        Dictionary<int, DatenVertrag.LeistungListe> oldKeyToNewObject = new Dictionary<int, DatenVertrag.LeistungListe>();

        public override System.Data.DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TLeistungListe;");
        }

        public override void ImportDataRow(DataRow r, DataAccess.FSDaten.FahrschulContext fc)
        {
            DatenVertrag.LeistungListe l = new DatenVertrag.LeistungListe();
            l.LeistungID = I(r["LeistungKey"], this.idz.Leistung);
            l.Datum = (DateTime)N(r["Datum"]);

            // Only the time-of-day part of Anfangszeit is kept and the date part is dropped. A
            // null leaves Anfangszeit unset.
            var dt = (DateTime?)N(r["Anfangszeit"]);
            if (dt.HasValue) l.Anfangszeit = dt.Value.TimeOfDay;

            l.Dauer = (int?)N(r["Dauer"]);
            l.KlasseID = I(r["KlasseKey"], idz.Fuehrerscheinklasse);
            l.FahrzeugID = I(r["FahrzeugKey"], idz.Fahrzeug);
            // Bestanden is a three-state short in the source: -1 maps to true, 0 to false and 1 to
            // null. Any other value, e.g. 2, aborts the row with an exception.
            short be = (short)N(r["Bestanden"]);
            if (be == -1)
            {
                l.Bestanden = true;
            }
            else if (be == 0)
            {
                l.Bestanden = false;
            }
            else if (be == 1)
            {
                l.Bestanden = null;
            }
            else
            {
                throw new Exception("Unbekannter Wert für Bestanden: " + be);
            }
            l.SchuelerID = I(r["SchülerKey"], idz.Schueler);
            l.Preis = (decimal?)N(r["Preis"]);
            l.FahrlehrerID = I(r["LehrerKey"], idz.Fahrlehrer);
            l.Lohn = (decimal?)N(r["Lohn"]);
            l.Bezahlt = (bool)N(r["Bezahlt"]);
            l.BezahltAm = (DateTime?)N(r["BezahltAm"]);
            l.BezahltMit = (Zahlungsart?)N(r["BezahltMit"]);
            l.PrueferID = I(r["PrüferKey"], this.idz.Fahrpruefer);
            l.RechnungID = I(r["RechnungKey"], this.idz.Rechnung);

            int? buchungID = I(r["BuchungKey"], idz.Buchung);
            // The Buchung is attached as a loaded entity. Single throws if the mapped ID matches
            // no row or more than one.
            if (buchungID != null) l.Buchung = fc.Buchung.Single(b => b.BuchungID == buchungID);

            var mwStSatz = (float?)N(r["MwStSatz"]);
            // The float rate becomes a decimal so it can be compared with MwSt.MwStSatz, e.g. 19f
            // becomes 19m.
            var mwStSatzDec = (mwStSatz == null ? (decimal?)null : (decimal)mwStSatz);

            if (mwStSatzDec != null)
            {
                // Local is searched before the database because nothing is saved until DoCommit. A
                // MwSt created for an earlier row in the same batch exists only in Local, and
                // without this check each row with that rate would add another one.
                var mwSt = fc.MwSt.Local.FirstOrDefault(x => x.MwStSatz == mwStSatzDec)
                    ?? fc.MwSt.FirstOrDefault(x => x.MwStSatz == mwStSatzDec);
                if (mwSt == null)
                {
                    // A rate with no match gets a new MwSt with MwStNr 99, which is saved together
                    // with the batch.
                    mwSt = new MwSt() { MwStNr = 99, MwStSatz = (decimal)mwStSatzDec };
                    fc.Entry(mwSt).State = EntityState.Added;
                }
                l.MwSt = mwSt;
            }
            l.DatumLehrer = (DateTime?)N(r["DatumLehrer"]);
            // Trailers are resolved through the same idz.Fahrzeug mapping as vehicles.
            l.AnhaengerID = I(r["AnhängerKey"], idz.Fahrzeug);
            l.TerminID = I(r["TerminKey"], idz.Terminplaner);
            l.Dirty = (bool)N(r["dirty"]);

            fc.Entry(l).State = EntityState.Added;

            oldKeyToNewObject.Add((int)r["LeistungListeKey"], l);
        }

        public override void DoCommit(DataAccess.FSDaten.FahrschulContext fc)
        {
            // SaveChanges must come first so that every LeistungListeID has been generated before
            // it is registered.
            fc.SaveChanges();
            foreach (var key in this.oldKeyToNewObject.Keys)
            {
                var val = this.oldKeyToNewObject[key];
                this.idz.LeistungListe.Add(key, val.LeistungListeID);
            }
            // Clearing stops the next DoCommit from passing this batch's keys to
            // idz.LeistungListe.Add again.
            this.oldKeyToNewObject.Clear();
        }

    }
}
