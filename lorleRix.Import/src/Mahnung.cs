/*
 * Imports payment reminders from TMahnung and links each one to its pupil. When it can be
 * resolved, the reminder is also linked to the LeistungListe entry holding its fee. Each reminder
 * is saved immediately, and its generated MahnungID is registered in idz.Mahnung under the source
 * MahnungKey.
 */
using lorleRix.DatenVertrag;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;

namespace lorleRix.Import.Daten
{
    public class Mahnung : BaseImport
    {
        public Mahnung(ImportIDZuordnungen idz, string cStr) : base(idz,cStr) {}

        public override System.Data.DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TMahnung;");
        }

        public override void ImportDataRow(DataRow r, DataAccess.FSDaten.FahrschulContext fc)
        {
            var m = new DatenVertrag.Mahnung();
            m.Nr = (int)N(r["MahnungNr"]);
            m.Datum = (DateTime)N(r["MahnungDatum"]);
            m.Betrag = (decimal)N(r["MahnungBetrag"], decimal.Zero);
            m.Gebuehr = (decimal)N(r["MahnungGebühren"], decimal.Zero);
            m.Storniert = (bool)N(r["Storniert?"]);
            m.SchuelerID = I(r["SchülerKey"], idz.Schueler);
            m.LeistungenBis = (DateTime)N(r["LeistungenBis"]);
            m.MahnungKopf = (string)N(r["Mahnungskopf"]);
            m.MahnungFuss = (string)N(r["Mahnungsfuß"]);
            // A KeyNotFoundException from the lookup leaves LeistungListeID unset, and the
            // reminder is still saved. idz.LeistungListe is only filled by LeistungListe.DoCommit,
            // so the fee link also stays empty if that commit has not run before.
            try
            {
                m.LeistungListeID = I(r["MahngebührLeistungKey"], idz.LeistungListe);
            }
            catch (KeyNotFoundException)
            {
            } // wird evtl. nicht übertragen
            
            fc.Entry(m).State = EntityState.Added;
            fc.SaveChanges();

            this.idz.Mahnung.Add((int)r["MahnungKey"], m.MahnungID);
        }
    }
}
