/*
 * Imports TLohngruppe rows as Lohngruppe entities and saves each one immediately. The generated
 * LohngruppeID is then registered in idz.Lohngruppe under the source LohngruppeKey. LohnLeistung
 * resolves its LohngruppeKey through that mapping, so this import has to come first.
 */
using lorleRix.DatenVertrag;
using System;
using System.Data;
using System.Data.Entity;

namespace lorleRix.Import.Daten
{
    public class Lohngruppe : BaseImport
    {
        public Lohngruppe(ImportIDZuordnungen idz, string cStr) : base(idz,cStr) {}

        public override System.Data.DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TLohngruppe;");
        }

        public override void ImportDataRow(DataRow r, DataAccess.FSDaten.FahrschulContext fc)
        {
            var l = new DatenVertrag.Lohngruppe();
            l.LohngruppeNr = (int)N(r["LohngruppeNr"]);
            l.LohngruppeName = (string)N(r["LohngruppeName"]);
            // GültigAb is the only column here cast to a nullable type. A missing validity date is
            // therefore kept as null.
            l.GueltigAb = (DateTime?)N(r["GültigAb"]);
            l.Geloescht = (bool)N(r["gelöscht"]);
            fc.Entry(l).State = EntityState.Added;
            fc.SaveChanges();
            this.idz.Lohngruppe.Add((int)r["LohngruppeKey"], l.LohngruppeID);
        }
    }
}
