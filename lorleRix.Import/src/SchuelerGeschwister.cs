/*
 * Imports siblings from TSchülerGeschwister, linking each to the mapped student and turning phone
 * and e-mail into Kontakt entries. Any failure in a row is caught, so that row is skipped without
 * notice and the import continues.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace lorleRix.Import.Daten
{
	public class SchuelerGeschwister : BaseImport
	{
		public SchuelerGeschwister(ImportIDZuordnungen idz, string cStr) : base(idz, cStr) { }

		public override DataSet GetDataSet()
		{
			return GetDataSet("SELECT * FROM TSchülerGeschwister;");
		}

		public override void ImportDataRow(DataRow r, FahrschulContext fc)
		{
			try
			{
				var aG = new lorleRix.DatenVertrag.SchuelerGeschwister();
				aG.SchuelerID = I(r["SchülerKey"], idz.Schueler);
				aG.Name = (string)N(r["Name"]);
				aG.Vorname = (string)N(r["Vorname"]);
				var anrede = (int?)N(r["AnredeKey"]);
				// Keys other than 1, 2 or 3, including null, leave Anrede unset instead of
				// throwing.
				if (anrede == 1)
					aG.Anrede = "Herr";
				else if (anrede == 2)
					aG.Anrede = "Frau";
				else if (anrede == 3)
					aG.Anrede = "Firma";
				aG.Strasse = (string)N(r["Straße"]);
				aG.Plz = (string)N(r["Plz"]);
				aG.Wohnort = (string)N(r["Ort"]);
				aG.Kontakte = new List<Kontakt>();
				var aTelNr = (string)N(r["TelefonNr1"]);
				if (!string.IsNullOrEmpty(aTelNr))
					aG.Kontakte.Add(new Kontakt { KontaktWert = aTelNr, KontaktArt = Kontaktart.Telefon });
				var aMlAdr = (string)N(r["EMailadresse"]);
				if (!string.IsNullOrEmpty(aMlAdr))
					aG.Kontakte.Add(new Kontakt { KontaktWert = aMlAdr, KontaktArt = Kontaktart.EMailPrivat });
				aG.Geburtsdatum = (DateTime)N(r["Geburtsdatum"], DateTime.Now);
				fc.Entry(aG).State = System.Data.Entity.EntityState.Added;
				fc.SaveChanges();
			}
			catch (Exception)
			{
				// Detaching every added or changed entry keeps the failed sibling from being sent
				// again by the next row's SaveChanges.
				foreach (var e in fc.ChangeTracker.Entries().Where(x => x.State != System.Data.Entity.EntityState.Unchanged).ToList())
					e.State = System.Data.Entity.EntityState.Detached;
			}
		}
	}
}
