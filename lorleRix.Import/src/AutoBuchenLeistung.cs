/*
 * Imports TAutoBuchenLeistung rows as automatic-booking settings for a service found through
 * idz.Leistung, keeping only rows that auto-book for the student or for ASF.
 */
using System.Data;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Import.Daten
{
    public class AutoBuchenLeistung : BaseImport
    {
        public AutoBuchenLeistung(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TAutoBuchenLeistung;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            DatenVertrag.AutoBuchenLeistung absch = new DatenVertrag.AutoBuchenLeistung();
            absch.LeistungID = (int)I(r["LeistungKey"], idz.Leistung);
            absch.Buchen = (bool)N(r["buchen?"]);
            absch.AutoBuchenSchueler = (bool)N(r["AutobuchenSchüler"]);
            absch.AutobuchenASF = (bool)N(r["AutobuchenASF"]);
            // A row with both auto-book flags false is dropped even when buchen? is true;
            // returning before Entry means the entity is never attached, so no later save stores
            // it.
            if (!absch.AutoBuchenSchueler && !absch.AutobuchenASF)
            {
                return;
            }
            fc.Entry(absch).State = System.Data.Entity.EntityState.Added;
            fc.SaveChanges();
        }
    }
}
