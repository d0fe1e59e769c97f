/*
 * Imports TLohnLeistung rows, each a Preis for one Leistung within one Lohngruppe, optionally tied
 * to a license class, and saves each row immediately. The source keys are translated through
 * idz.Lohngruppe and idz.Leistung, so those imports must have run first.
 */
using lorleRix.DatenVertrag;
using System.Data;
using System.Data.Entity;

namespace lorleRix.Import.Daten
{
    public class LohnLeistung : BaseImport
    {
        public LohnLeistung(ImportIDZuordnungen idz, string cStr) : base(idz,cStr) { }

        public override System.Data.DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TLohnLeistung;");
        }

        public override void ImportDataRow(DataRow r, DataAccess.FSDaten.FahrschulContext fc)
        {
            var l = new DatenVertrag.LohnLeistung();
            l.LohngruppeID = I(r["LohngruppeKey"],this.idz.Lohngruppe);
            l.LeistungID = I(r["LeistungKey"],idz.Leistung);
            // A null or 0 KlasseKey means no class. KlasseID then stays unset instead of 0 being
            // looked up in idz.Fuehrerscheinklasse.
            if (!r.IsNull("KlasseKey") && (int?)r["KlasseKey"] != 0)
            {
                l.KlasseID = I(r["KlasseKey"],idz.Fuehrerscheinklasse);
            }
            l.Preis = (decimal)(N(r["Preis"]));
            l.Geloescht = (bool)N(r["gelöscht"]);
            fc.Entry(l).State = EntityState.Added;
            fc.SaveChanges();
        }
    }
}
