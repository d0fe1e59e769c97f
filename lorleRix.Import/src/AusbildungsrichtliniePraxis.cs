/*
 * Imports TAusbildungsrichtliniePraxis rows as practical-lesson entries of a training guideline.
 * The guideline is resolved through idz.Ausbildungsrichtlinie, which the preceding
 * Ausbildungsrichtlinie importer fills, and the service through idz.Leistung. Each row is saved at
 * once and its new ID stored in idz.AusbildungsrichtliniePraxis.
 */
using lorleRix.DataAccess.FSDaten;
using System.Data;

namespace lorleRix.Import.Daten
{
    public class AusbildungsrichtliniePraxis : BaseImport
    {
        public AusbildungsrichtliniePraxis(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TAusbildungsrichtliniePraxis;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            DatenVertrag.AusbildungsrichtliniePraxis a = new DatenVertrag.AusbildungsrichtliniePraxis();
            a.AusbildungsrichtlinieID = (int)I(r["AusbildungsrichtlinieKey"], idz.Ausbildungsrichtlinie);
            a.LeistungID = (int)I(r["LeistungKey"], idz.Leistung);
            a.Anzahl = (int)N(r["Anzahl"], 0);
            a.Dauer = (int)N(r["Dauer"], 0);
            fc.Entry(a).State = System.Data.Entity.EntityState.Added;
            fc.SaveChanges();
            idz.AusbildungsrichtliniePraxis.Add((int) r["AusbildungsrichtliniePraxisKey"], a.AusbildungsrichtliniePraxisID);
        }
    }
} 
