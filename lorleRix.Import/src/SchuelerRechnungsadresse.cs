/*
 * Imports billing addresses for mapped students, leaving out any that repeat the student's own
 * name and address and have no bank data. A repeated address sets the student's
 * RechnungsAdresseIstSchuelerAdresse flag unless a standard address already exists, and a distinct
 * standard address clears it. Only inserted addresses get a mapping in
 * idz.SchuelerRechnungsadresse, which Rechnung uses.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System;
using System.Data;
using System.Linq;

namespace lorleRix.Import.Daten
{
	public class SchuelerRechnungsadresse : BaseImport
	{
		public SchuelerRechnungsadresse(ImportIDZuordnungen idz, string cStr) : base(idz, cStr) { }

		public override DataSet GetDataSet()
		{
			return GetDataSet("SELECT * FROM TSchülerRechnungsadresse;");
		}

		public override void ImportDataRow(DataRow r, FahrschulContext fc)
		{
			var aRA = new lorleRix.DatenVertrag.SchuelerRechnungsadresse();
			var aSK = I(r["SchülerKey"], idz.Schueler);
			// Rows whose student has no mapping are skipped.
			if (!aSK.HasValue) return;
			aRA.SchuelerID = aSK.Value;
			aRA.Standard = (bool)N(r["Standard"]);
			aRA.RAName = (string)N(r["RAName"]);
			aRA.RAVorname = (string)N(r["RAVorname"]);
			var aKey = (int)N(r["RAAnredeKey"], 1);

			if (aKey == 1)
				aRA.RAAnrede = "Herr";
			else if (aKey == 2)
				aRA.RAAnrede = "Frau";
			else if (aKey == 3)
				aRA.RAAnrede = "Firma";
			else
				aRA.RAAnrede = "";
			aRA.RAStrasse = (string)N(r["RAStraße"]);
			aRA.RAPlz = (string)N(r["RAPlz"]);
			aRA.RAOrt = (string)N(r["RAOrt"]);
			aRA.Bankabbuchung = (bool)N(r["Bankabbuchung"]);
			aRA.Bankname = (string)N(r["Bankname"]);
			aRA.Blz = (string)N(r["Blz"]);
			aRA.KontoNr = (string)N(r["KontoNr"]);
			aRA.Kontoinhaber = (string)N(r["Kontoinhaber"]);
			aRA.Einzugsermaechtigung = (bool)N(r["Einzugsermächtigung"]);

			// Single throws unless exactly one student matches; Rechnungsadressen is loaded so the
			// standard-address check below sees addresses saved by earlier rows.
			var aS = fc.Schueler.Include("Rechnungsadressen").Single(x => x.SchuelerID == aRA.SchuelerID);
			if (aS.Name == aRA.RAName && aS.Vorname == aRA.RAVorname && aS.Strasse == aRA.RAStrasse && aS.Plz == aRA.RAPlz && aS.Ort == aRA.RAOrt
				&& aRA.Bankname == null && aRA.Blz == null && aRA.KontoNr == null)
			{
				if (!aS.Rechnungsadressen.Any(x => x.Standard == true))
				{
					aS.RechnungsAdresseIstSchuelerAdresse = true;
					fc.Entry(aS).State = System.Data.Entity.EntityState.Modified;
				}
			}
			else
			{
				if (aRA.Standard == true)
				{
					aS.RechnungsAdresseIstSchuelerAdresse = false;
					fc.Entry(aS).State = System.Data.Entity.EntityState.Modified;
				}
				fc.Entry(aRA).State = System.Data.Entity.EntityState.Added;
			}
			fc.SaveChanges();
			// RechnungsAdresseID stays 0 when the address was not added, for example one identical
			// to the student's own address, so no mapping is stored for it.
			if (aRA.RechnungsAdresseID != 0)
				idz.SchuelerRechnungsadresse.Add((int)r["RechnungsadresseKey"], aRA.RechnungsAdresseID);
		}
	}
}
