/*
 * Adds invoice-payment links from TRechnungZahlung, each needing an already mapped invoice and
 * booking key, and saves them together in DoCommit since no new IDs are recorded.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System.Data;

namespace lorleRix.Import.Daten
{
	public class RechnungZahlung : BaseImport
	{
		public RechnungZahlung(ImportIDZuordnungen idz, string cStr) : base(idz, cStr) { }

		public override DataSet GetDataSet()
		{
			return GetDataSet("SELECT * FROM TRechnungZahlung;");
		}

		public override void ImportDataRow(DataRow r, FahrschulContext fc)
		{
			var aRZ = new lorleRix.DatenVertrag.RechnungZahlung();
			// If the lookup yields no ID, .Value throws, so an unmapped key fails the row.
			aRZ.RechnungID = I(r["RechnungKey"], idz.Rechnung).Value;
			aRZ.BuchungID = I(r["BuchungKey"], idz.Buchung).Value;
			aRZ.Betrag = (decimal)N(r["Betrag"]);
			aRZ.MwStBetrag = (decimal)N(r["MwStBetrag"]);
			fc.Entry(aRZ).State = System.Data.Entity.EntityState.Added;
		}

		public override void DoCommit(FahrschulContext fc)
		{
			fc.SaveChanges();
		}
	}
}
