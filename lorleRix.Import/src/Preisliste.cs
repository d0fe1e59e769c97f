/*
 * Imports TPreisliste rows one at a time, saving each so its generated PreislisteID can be stored
 * under the old PreislisteKey in idz.Preisliste, which PreisLeistung and Schueler look up.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System;
using System.Data;

namespace lorleRix.Import.Daten
{
	public class Preisliste : BaseImport
	{
		public Preisliste(ImportIDZuordnungen idz, string cStr) : base(idz, cStr) { }

		public override DataSet GetDataSet()
		{
			return GetDataSet("SELECT * FROM TPreisliste;");
		}

		public override void ImportDataRow(DataRow r, FahrschulContext fc)
		{
			var aP = new lorleRix.DatenVertrag.Preisliste();
			aP.PreislisteNr = (int)N(r["PreislisteNr"]);
			aP.PreislisteName = (string)N(r["PreislisteName"], "Preisliste");
			aP.GueltigAb = (DateTime?)N(r["GültigAb"]);
			// The deleted flag carries over as Inaktiv instead of skipping the row.
			aP.Inaktiv = (bool)N(r["gelöscht"]);
			fc.Entry(aP).State = System.Data.Entity.EntityState.Added;
			fc.SaveChanges();
			idz.Preisliste.Add((int)r["PreislisteKey"], aP.PreislisteID);
		}
	}
}
