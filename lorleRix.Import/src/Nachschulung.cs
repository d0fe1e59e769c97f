/*
 * Copies every row of TNachschulung into a new Seminar and saves it at once so the
 * database-generated SeminarID exists, then stores old key to new ID in idz.Nachschulung.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System;
using System.Data;

namespace lorleRix.Import.Daten
{
	public class Nachschulung : BaseImport
	{
		public Nachschulung(ImportIDZuordnungen idz, string cStr) : base(idz, cStr) { }

		public override DataSet GetDataSet()
		{
			return GetDataSet("SELECT * FROM TNachschulung;");
		}

		public override void ImportDataRow(DataRow r, FahrschulContext fc)
		{
			var aS = new Seminar();
			aS.Seminarart = (Seminarart)N(r["Nachschulungsart"]);
			aS.Ausbildungsart = (Ausbildungsart)N(r["AusbildungsartKey"]);
			aS.FilialeID = I(r["FilialKey"], idz.Filiale);
			aS.SeminarleiterID = I(r["SeminarleiterKey"], idz.Fahrlehrer);
			aS.Kursbeginn = (DateTime?)N(r["Kursbeginn"]);
			aS.Kursende = (DateTime?)N(r["Kursende"]);
			aS.Handbuch = (string)N(r["Handbuch"]);
			fc.Entry(aS).State = System.Data.Entity.EntityState.Added;
			fc.SaveChanges();
			// Schueler and Terminplaner resolve their seminar key columns through this mapping, so
			// this import has to run before them.
			idz.Nachschulung.Add((int)r["NachschulungsKey"], aS.SeminarID);
		}
	}
}
