/*
 * Imports chart results from TDiagrammkarte, linking student, class and exercise topic through the
 * idz maps and saving each kept row at once.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System.Data;

namespace lorleRix.Import.Daten
{
    public class Diagrammkarte : BaseImport
    {
        public Diagrammkarte(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {

        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TDiagrammkarte WHERE Ergebnis <> 0;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            DatenVertrag.Diagrammkarte k = new DatenVertrag.Diagrammkarte();
            k.SchuelerID = I(r["SchülerKey"], idz.Schueler);
            k.KlasseID = I(r["KlasseKey"], idz.Fuehrerscheinklasse);
            k.UebungsthemaID = I(r["UebungsthemaKey"], idz.Uebungsthema);
            k.Ergebnis = (int)N(r["Ergebnis"]);

            // The query already leaves out rows with Ergebnis 0; this check repeats the rule on
            // the converted value, and a skipped row is neither added nor saved.
            if (k.Ergebnis != 0)
            {
                fc.Entry(k).State = System.Data.Entity.EntityState.Added;
                fc.SaveChanges();
            }

        }
    }
}
