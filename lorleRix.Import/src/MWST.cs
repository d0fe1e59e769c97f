/*
 * Imports the VAT rates from TMwst, resolving the three account references through idz.Konto. Each
 * rate is saved on its own so that its generated MwStID can be registered in idz.Mwst under the
 * source MwstKey. Leistung resolves its MwStKey through idz.Mwst.
 */
using lorleRix.DatenVertrag;
using System.Data;
using System.Data.Entity;

namespace lorleRix.Import.Daten
{
    public class Mwst : BaseImport
    {
        public Mwst(ImportIDZuordnungen idz, string cStr) : base(idz,cStr) {}

        public override System.Data.DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TMwst;");
        }

        public override void ImportDataRow(DataRow r, DataAccess.FSDaten.FahrschulContext fc)
        {
            var m = new DatenVertrag.MwSt();
            // MwstNr arrives as a double and is truncated toward zero, so 2.0 gives 2 and 2.9 also
            // gives 2. Mwstsatz arrives as a float and becomes a decimal, e.g. 19f gives 19m.
            m.MwStNr = (int)(double)N(r["MwstNr"]);
            m.MwStSatz = (decimal)(float)N(r["Mwstsatz"]);
            m.Geloescht = (bool)N(r["gelöscht"]);
            m.UstKontoID = I(r["UstKontoKey"],this.idz.Konto);
            m.VstKontoID = I(r["VstKontoKey"],this.idz.Konto);
            m.ZahlungErloeskontoID = I(r["ZahlungErloeskontoKey"],this.idz.Konto);
            fc.Entry(m).State = EntityState.Added;
            fc.SaveChanges();
            // MwstKey is cast without N, so the source key must be non-null.
            this.idz.Mwst.Add((int)r["MwstKey"], m.MwStID);
        }
    }
}
