/*
 * Copies every row of TAnwesenheit into a new Anwesenheit entity that links a lesson and a
 * student, passing each source key together with its idz map to I.
 */
using System.Data;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Import.Daten
{
    public class Anwesenheit : BaseImport
    {
        public Anwesenheit(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {

        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TAnwesenheit;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            DatenVertrag.Anwesenheit a = new DatenVertrag.Anwesenheit();
            a.UnterrichtID = I(r["UnterrichtKey"], idz.Unterricht);
            a.SchuelerID = I(r["SchülerKey"], idz.Schueler);
            // The entity is only marked as added and is not saved here; the rows reach the
            // database when the import loop calls DoCommit.
            fc.Entry(a).State = System.Data.Entity.EntityState.Added;
        }

        public override void DoCommit(FahrschulContext fc)
        {
            fc.SaveChanges();
        }
    }
}
