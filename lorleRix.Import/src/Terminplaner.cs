/*
 * Imports appointments from TTerminplaner, resolving instructor, student, class, service, vehicle,
 * seminar, branch and topic keys through idz, so all those mappings must already exist. Each
 * appointment is saved at once and its new TerminID is stored under the old Terminkey.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System;
using System.Data;

namespace lorleRix.Import.Daten
{
	public class Terminplaner : BaseImport
	{
		public Terminplaner(ImportIDZuordnungen idz, string cStr) : base(idz, cStr) { }

		public override DataSet GetDataSet()
		{
			return GetDataSet("SELECT * FROM TTerminplaner;");
		}

		public override void ImportDataRow(DataRow r, FahrschulContext fc)
		{
			var aTP = new lorleRix.DatenVertrag.Terminplaner();
			aTP.Datum = (DateTime)N(r["Termindatum"]);
			// Only the time of day is kept: a stored value whose time part is 14:30 gives ZeitVon
			// 14:30:00, and a null leaves ZeitVon unset.
			var zeitVon = (DateTime?)N(r["Terminzeit_von"]);
			if(zeitVon.HasValue)
				aTP.ZeitVon = zeitVon.Value.TimeOfDay;
			var zeitBis = (DateTime?)N(r["Terminzeit_bis"]);
			if(zeitBis.HasValue)
				aTP.ZeitBis = zeitBis.Value.TimeOfDay;
			aTP.FahrlehrerID = I(r["FahrlehrerKey"], idz.Fahrlehrer);
			aTP.SchuelerID = I(r["SchülerKey"], idz.Schueler);
			aTP.KlasseID = I(r["KlasseKey"], idz.Fuehrerscheinklasse);
			aTP.LeistungID = I(r["LeistungKey"], idz.Leistung);
			aTP.FahrzeugID = I(r["FahrzeugKey"], idz.Fahrzeug);
			aTP.SeminarID = I(r["NachschulungKey"], idz.Nachschulung);
			aTP.FilialeID = I(r["FilialeKey"], idz.Filiale);
			aTP.ThemaID = I(r["ThemaKey"], idz.Thema);
			aTP.TerminTitel = (string)N(r["Termintitel"], "-");
			aTP.TerminDetails = (string)N(r["Termindetails"]);
			aTP.Ist_Fahrstunde = (bool)N(r["ist_Fahrstunde"]);
			aTP.TerminErledigt = (bool)N(r["Termin_erledigt"]);
			aTP.Abgleichen = (bool)N(r["abgleichen"]);
			fc.Entry(aTP).State = System.Data.Entity.EntityState.Added;
			fc.SaveChanges();
			idz.Terminplaner.Add((int)r["Terminkey"], aTP.TerminID);
		}
	}
}
