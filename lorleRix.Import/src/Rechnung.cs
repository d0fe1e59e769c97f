/*
 * Turns TRechnung rows into invoices, resolving payment term, billing address and student through
 * idz. Each row is saved at once so the old RechnungKey can be mapped to the new RechnungID that
 * RechnungZahlung needs.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System;
using System.Collections.Generic;
using System.Data;

namespace lorleRix.Import.Daten
{
	public class Rechnung : BaseImport
	{
		public Rechnung(ImportIDZuordnungen idz, string cStr) : base(idz, cStr) { }

		public override DataSet GetDataSet()
		{
			return GetDataSet("SELECT * FROM TRechnung;");
		}

		public override void ImportDataRow(DataRow r, FahrschulContext fc)
		{
			var aR = new lorleRix.DatenVertrag.Rechnung();
			aR.RePraefix = (string)N(r["RePräfix"]);
			aR.RechnungNr = (string)N(r["RechnungNr"]);
			// Numbers longer than 12 characters are cut, so "ABCDEFGHIJKLMN" becomes
			// "ABCDEFGHIJKL".
			if (aR.RechnungNr.Length > 12) aR.RechnungNr = aR.RechnungNr.Substring(0, 12);
			aR.RechnungDatum = (DateTime)N(r["RechnungDatum"]);
			aR.ZahlungsbedingungID = I(r["ZahlungsbedingungKey"], idz.Zahlungsbedingung);
			// A KeyNotFoundException from this lookup is ignored and the invoice keeps no address
			// ID; SchuelerRechnungsadresse maps only the addresses it actually inserted.
			try
			{
				aR.RechnungsadresseID = I(r["RechnungsadresseKey"], idz.SchuelerRechnungsadresse);
			}
			catch (KeyNotFoundException)
			{
				;
			}
			aR.SchuelerID = I(r["SchülerKey"], idz.Schueler);
			aR.RechnungBetrag = (decimal)N(r["RechnungBetrag"]);
			aR.BereitsGezahlt = (decimal)N(r["bereitsGezahlt"]);
			aR.Gutgeschrieben = (bool)N(r["Storniert?"]);
			// The boxed value is unboxed as Int16 before widening, because a direct (int) cast of
			// a boxed short throws InvalidCastException.
			aR.AnzahlMahnungen = (int)(Int16)N(r["AnzahlMahnungen"]);
			aR.Gedruckt = (bool)N(r["gedruckt?"]);
			aR.Versandadresse = (string)N(r["Versandadresse"]);
			fc.Entry(aR).State = System.Data.Entity.EntityState.Added;
			fc.SaveChanges();
			idz.Rechnung.Add((int)r["RechnungKey"], aR.RechnungID);
		}
	}
}
