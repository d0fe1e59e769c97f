/*
 * Builds price entries from TPreisLeistung rows whose price is neither null nor zero, resolving
 * price list, service, class and VAT keys through idz. Rows are only marked Added and are saved
 * together in DoCommit, because no generated ID is recorded for later lookups.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System.Data;

namespace lorleRix.Import.Daten
{
	public class PreisLeistung : BaseImport
	{
		public PreisLeistung(ImportIDZuordnungen idz, string cStr) : base(idz, cStr) { }

		public override DataSet GetDataSet()
		{
			return GetDataSet("SELECT * FROM TPreisLeistung WHERE Preis Is Not Null AND Preis <> 0;");
		}

		public override void ImportDataRow(DataRow r, FahrschulContext fc)
		{
			var aP = new lorleRix.DatenVertrag.PreisLeistung();
			aP.PreislisteID = I(r["PreislisteKey"], idz.Preisliste).Value;
			aP.LeistungID = I(r["LeistungKey"], idz.Leistung).Value;

			// The as cast gives null for DBNull or any non-int value, and a key of 0 also counts
			// as no class, so in both cases KlasseID stays unset.
			var aKKey = r["KlasseKey"] as int?;
			if (aKKey.HasValue && aKKey != 0)
			{
				aP.KlasseID = I(r["KlasseKey"], idz.Fuehrerscheinklasse);
			}
			aP.Preis = (decimal?)N(r["Preis"]);
			aP.MwStID = I(r["MwStKey"], idz.Mwst);
			aP.AnzeigenPreisliste = (bool)N(r["AnzeigenPreisliste"]);
			aP.AnzeigenAuftrag = (bool)N(r["AnzeigenAuftrag"]);
			// A row flagged deleted is read fully but never added, so it is dropped from the
			// import.
			if ((bool)N(r["gelöscht"])) return;
			fc.Entry(aP).State = System.Data.Entity.EntityState.Added;
		}

		public override void DoCommit(FahrschulContext fc)
		{
			fc.SaveChanges();
		}
	}
}
