/*
 * Imports each TAusbildungsrichtlinie row as a training guideline, with both class references
 * going through idz.Fuehrerscheinklasse and the counts and durations cast to int. Each row is
 * saved at once, so its stored ID can be recorded in idz.Ausbildungsrichtlinie, which
 * AusbildungsrichtliniePraxis reads next in the import list.
 */
using System.Data;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System.Data.Entity;

namespace lorleRix.Import.Daten
{
    public class Ausbildungsrichtlinie : BaseImport
    {
        public Ausbildungsrichtlinie(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {

        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TAusbildungsrichtlinie;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            DatenVertrag.Ausbildungsrichtlinie a = new DatenVertrag.Ausbildungsrichtlinie();
            a.Antragsart = (Antragsart)N(r["AntragsartKey"]);
            a.KlasseID = (int)I(r["KlasseKey"], idz.Fuehrerscheinklasse);
            a.VorhandeneKlasseID = I(r["VorbesitzKlasseKey"], idz.Fuehrerscheinklasse);
            a.AnzahlGrundunterricht = (int)N(r["AnzahlGrundunterricht"]);
            a.DauerGrundunterricht = (int)N(r["DauerGrundunterricht"]);
            a.AnzahlErweiterungsunterricht = (int)N(r["AnzahlErweiterungsunterricht"]);
            a.DauerErweiterungsunterricht = (int)N(r["DauerErweiterungsunterricht"]);
            a.PraktischePruefung = (bool)N(r["PraktischePruefung"]);
            fc.Entry(a).State = System.Data.Entity.EntityState.Added;
            // Saving here rather than in DoCommit puts the ID the database stored onto a before
            // the next line reads it.
            fc.SaveChanges();
            // The source key is unboxed with (int), so a key column that does not hold a non-null
            // 32-bit integer throws and the row fails.
            idz.Ausbildungsrichtlinie.Add((int)r["AusbildungsrichtlinieKey"], a.AusbildungsrichtlinieID);
        }
    }
}
