/*
 * Fills in lesson counts and exam flags of a student's previous-school record from
 * TSchülerFahrschulwechsel. It updates the record the Schueler import may already have created for
 * that student, or creates a new one. Each row is saved at once so that a later row for the same
 * student finds the record through the query.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System.Data;
using System.Linq;

namespace lorleRix.Import.Daten
{
	public class SchuelerFahrschulwechsel : BaseImport
	{
		public SchuelerFahrschulwechsel(ImportIDZuordnungen idz, string cStr) : base(idz, cStr) { }

		public override DataSet GetDataSet()
		{
			return GetDataSet("SELECT * FROM TSchülerFahrschulwechsel;");
		}

		public override void ImportDataRow(DataRow r, FahrschulContext fc)
		{
			int schuelerID = I(r["SchülerKey"], idz.Schueler).Value;
			var fW = fc.SchuelerFahrschulwechsel.FirstOrDefault(x => x.SchuelerID == schuelerID) ?? new lorleRix.DatenVertrag.SchuelerFahrschulwechsel();
			fW.SchuelerID = I(r["SchülerKey"], idz.Schueler).Value;
			fW.KlasseID = I(r["KlasseKey"], idz.Fuehrerscheinklasse);
			fW.Grundunterricht = (float)N(r["Grundunterricht"], 0f);
			fW.Erweiterungsunterricht = (float)N(r["Erweiterungsunterricht"], 0f);
			fW.Fahrstunden = (float)N(r["Fahrstunden"], 0f);
			fW.Ueberlandfahrt = (float)N(r["Überlandfahrt"], 0f);
			fW.Autobahnfahrt = (float)N(r["Autobahnfahrt"], 0f);
			fW.Nachtfahrt = (float)N(r["Nachtfahrt"], 0f);
			fW.Theoriepruefung = (bool)N(r["Theorieprüfung"], false);
			fW.Pruefungsfahrt = (bool)N(r["Prüfungsfahrt"], false);
			// A FahrschulwechselID of 0 marks a record not yet in the database, so it is added; a
			// loaded one is marked Modified and all its fields are written.
			fc.Entry(fW).State = fW.FahrschulwechselID == 0 ? System.Data.Entity.EntityState.Added : System.Data.Entity.EntityState.Modified;
			fc.SaveChanges();
		}
	}
}
