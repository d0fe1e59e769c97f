/*
 * Converts each TSchüler row into a student record, resolving branch, class, instructor, price
 * list, payment term and seminar keys through idz, so those mappings must be filled first. Flat
 * columns become child lists: up to two phone numbers and an e-mail become Kontakt entries, three
 * numbered slots become VorhandeneKlasse entries, and a previous driving school becomes one
 * SchuelerFahrschulwechsel. Each student is saved immediately and its new SchuelerID is stored
 * under the old SchülerKey, which later imports resolve.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System;
using System.Collections.Generic;
using System.Data;

namespace lorleRix.Import.Daten
{
	public class Schueler : BaseImport
	{
		public Schueler(ImportIDZuordnungen idz, string cStr) : base(idz, cStr) { }

		public override DataSet GetDataSet()
		{
			return GetDataSet("SELECT * FROM TSchüler;");
		}

		public override void ImportDataRow(DataRow r, FahrschulContext fc)
		{
			var aS = new lorleRix.DatenVertrag.Schueler();
			aS.FilialID = I(r["FilialKey"], idz.Filiale);
			aS.SchuelerCode = (string)N(r["SchülerCode"], "0000");
			aS.SchuelerNr = (string)N(r["SchülerNr"], "0");
			aS.Name = (string)N(r["Name"]);
			aS.Vorname = (string)N(r["Vorname"]);
			// Only keys 1 to 3 are accepted; any other value throws and aborts the row, whereas
			// SchuelerGeschwister leaves the salutation unset.
			var anredeKey = (int)N(r["AnredeKey"]);
			switch (anredeKey)
			{
				case 1:
					aS.Anrede = "Herr";
					break;
				case 2:
					aS.Anrede = "Frau";
					break;
				case 3:
					aS.Anrede = "Firma";
					break;
				default:
					throw new Exception("Unbekannte Anrede: " + anredeKey.ToString());
			}
			aS.Strasse = (string)N(r["Straße"], "");
			aS.Plz = (string)N(r["Plz"], "");
			aS.Ort = (string)N(r["Ort"], "");
			var TelefonNr1 = (string)N(r["TelefonNr1"]);
			var TelefonNrB1 = (string)N(r["TelefonNrBemerkung1"]);
			// A phone entry is created only when the number itself is non-empty; a remark on an
			// empty number is dropped.
			aS.KontaktListe = new List<Kontakt>();
			if (!string.IsNullOrEmpty(TelefonNr1))
				aS.KontaktListe.Add(new Kontakt { KontaktWert = TelefonNr1, Bemerkung = TelefonNrB1, KontaktArt = Kontaktart.Telefon });

			var TelefonNr2 = (string)N(r["TelefonNr2"]);
			var TelefonNrB2 = (string)N(r["TelefonNrBemerkung2"]);
			if (!string.IsNullOrEmpty(TelefonNr2))
				aS.KontaktListe.Add(new Kontakt { KontaktWert = TelefonNr2, Bemerkung = TelefonNrB2, KontaktArt = Kontaktart.Telefon });

			var EMailadresse = (string)N(r["EMailadresse"]);
			if (!string.IsNullOrEmpty(EMailadresse))
				aS.KontaktListe.Add(new Kontakt { KontaktWert = EMailadresse, KontaktArt = Kontaktart.EMailPrivat });

			aS.Anmeldedatum = (DateTime?)N(r["Anmeldedatum"]);
			aS.SVAListenNr = (string)N(r["SVAListenNr"]);
			aS.SVADatum = (DateTime?)N(r["SVADatum"]);
			// Unboxing as Byte first means the column must hold a boxed byte; any other numeric
			// type throws InvalidCastException.
			aS.Ausbildungsstatus = (Ausbildungsstatus)(Byte)N(r["Ausbildungsstatus"]);
			aS.Antragsart = (Antragsart)(Byte)N(r["AntragsartKey"]);
			aS.BeantragteKlassenID = I(r["BeantragteKlasse"], idz.Fuehrerscheinklasse);
			aS.BF17 = (bool)N(r["BF17"]);
			aS.VorhandeneKlassen = new List<VorhandeneKlasse>();
			// Slots 1 to 3 read columns with the slot number appended, e.g. VorhandeneKlasse2 and
			// AusstellungsdatumKlasse2 for i = 2; a slot with an empty class name is skipped
			// together with its date, list number and office.
			for (int i = 1; i <= 3; i++)
			{
				var vk = (string)N(r["VorhandeneKlasse" + i.ToString()]);
				var vkD = (DateTime?)N(r["AusstellungsdatumKlasse" + i.ToString()]);
				var vkLN = (string)N(r["ListenNr" + i.ToString()]);
				var vkAA = (string)N(r["AusstellendesAmt" + i.ToString()]);
				if (!string.IsNullOrEmpty(vk))
					aS.VorhandeneKlassen.Add(new VorhandeneKlasse { Klasse = vk, AustellungsDatum = vkD, ListenNr = vkLN, AusstellendesAmt = vkAA });
			}
			aS.PersonalausweisNr = (string)N(r["PersonalausweisNr"]);
			aS.PersonalausweisDatum = (DateTime?)N(r["PersonalausweisDatum"]);
			aS.Personalausweisbehoerde = (string)N(r["PersonalausweisBehörde"]);
			aS.KopiePersonalausweis = (bool)N(r["KopiePersonalausweis"]);
			aS.KopiePersonalausweisDatum = (DateTime?)N(r["KopiePersonalausweisDatum"]);
			aS.Einverstaendniserklaerung = (bool)N(r["Einverständniserklärung"]);
			aS.EinverstaendniserklaerungDatum = (DateTime?)N(r["EinverständniserklärungDatum"]);
			aS.Sehtest = (bool)N(r["Sehtest"]);
			aS.SehtestDatum = (DateTime?)N(r["SehtestDatum"]);
			aS.Lichtbild = (bool)N(r["Lichtbild"]);
			aS.LichtbildDatum = (DateTime?)N(r["LichtbildDatum"]);
			aS.AmtlicheBedingungen = (bool)N(r["amtlicheBedingungen"]);
			aS.AmtlicheBedingungenDatum = (DateTime?)N(r["amtlicheBedingungenDatum"]);
			aS.ErsteHilfe = (bool)N(r["ErsteHilfe"]);
			aS.ErsteHilfeDatum = (DateTime?)N(r["ErsteHilfeDatum"]);
			aS.AerztlicheUntersuchung = (bool)N(r["ärztlicheUntersuchung"]);
			aS.AerztlicheUntersuchungDatum = (DateTime?)N(r["ärztlicheUntersuchungDatum"]);
			aS.SVAGebuehren = (bool)N(r["SVAGebühren"]);
			aS.SVAGebuehrenDatum = (DateTime?)N(r["SVAGebührenDatum"]);
			aS.PapiereSVA = (bool)N(r["PapiereSVA"]);
			aS.PapiereSVADatum = (DateTime?)N(r["PapiereSVADatum"]);
			aS.PapiereSVAzurueck = (bool)N(r["PapiereSVAzurück"]);
			aS.PapiereSVAzurueckDatum = (DateTime?)N(r["PapiereSVAzurückDatum"]);
			aS.Familienstand = (Familienstand)(byte)N(r["Familienstand"]);
			aS.Geburtsdatum = (DateTime)N(r["Geburtsdatum"], new DateTime(1900, 1, 1));
			aS.Geburtsort = (string)N(r["Geburtsort"]);
			aS.Geburtsname = (string)N(r["Geburtsname"]);
			aS.Staatsangehoerigkeit = (string)N(r["Staatsangehörigkeit"], "Deutsch");
			aS.Beruf = (string)N(r["Beruf"]);
			aS.Arbeitgeber = (string)N(r["Arbeitgeber"]);
			aS.Sehhilfen = (bool)N(r["Sehhilfen"]);
			aS.Koerperbehinderung = (string)N(r["Körperbehinderung"]);
			aS.Bemerkungen = (string)N(r["Bemerkungen"]);
			aS.StammfahrlehrerID = I(r["StammfahrlehrerKey"], idz.Fahrlehrer);
			aS.PreislisteID = I(r["PreislisteKey"], idz.Preisliste);
			// The deleted flag is kept as Geloescht; the student is still imported and mapped.
			aS.Geloescht = (bool)N(r["gelöscht"]);
			aS.PreisbindungBis = (DateTime?)N(r["PreisbindungBis"]);
			aS.BemerkungenIntern = (string)N(r["BemerkungenIntern"]);
			aS.ZahlungsbedingungsID = I(r["ZahlungsbedingungKey"], idz.Zahlungsbedingung);
			aS.SeminarID = I(r["NachschulungsKey"], idz.Nachschulung);
			aS.FahrerlaubnisVorhanden = (bool)N(r["Fahrerlaubnisvorhanden"]);
			aS.BisherigeTeilnahme = (bool)N(r["bisherigeTeilnahme"]);
			aS.Punkte = (byte?)N(r["Punkte"]);
			aS.Aktenzeichen = (string)N(r["Aktenzeichen"]);
			// Unboxing to int? first lets a null stay null instead of becoming an enum value.
			aS.Teilnahmegrund = (SeminarTeilnahmegrund?)(int?)N(r["Teilnahmegrund"]);
			aS.LetzteTeilnahmebescheinigung = (DateTime?)N(r["LetzteTeilnahmebescheinigung"]);
			aS.AnordnendeBehoerde = (string)N(r["AnordnendeBehörde"]);
			aS.AnordnungVom = (DateTime?)N(r["AnordnungVom"]);
			// A previous-school record is created only when HKFahrschule is non-empty; the
			// SchuelerFahrschulwechsel import later finds it by SchuelerID and fills in its lesson
			// counts instead of adding a second one.
			if (!string.IsNullOrEmpty((string)N(r["HKFahrschule"])))
			{
				var sH = new lorleRix.DatenVertrag.SchuelerFahrschulwechsel();
				sH.HKFahrschule = (string)N(r["HKFahrschule"]);
				sH.HKStrasse = (string)N(r["HKStraße"]);
				sH.HKPlz = (string)N(r["HKPlz"]);
				sH.HKOrt = (string)N(r["HKOrt"]);
				var aHKTelNr = (string)N(r["HKTelefonNr"]);
				var aHKTelB = (string)N(r["HKBemerkungTel"]);
				sH.HKKontakt = new List<Kontakt>();
				// Phone and fax numbers become Kontakt entries only when non-empty, each keeping
				// its own remark.
				if (!string.IsNullOrEmpty(aHKTelNr))
					sH.HKKontakt.Add(new Kontakt { KontaktWert = aHKTelNr, Bemerkung = aHKTelB, KontaktArt = Kontaktart.Telefon });
				var aHKFaxNr = (string)N(r["HKFaxNr"]);
				var aHkFaxB = (string)N(r["HKBemerkungFax"]);

				if (!string.IsNullOrEmpty(aHKFaxNr))
					sH.HKKontakt.Add(new Kontakt { KontaktWert = aHKFaxNr, Bemerkung = aHkFaxB, KontaktArt = Kontaktart.Fax });

				aS.Fahrschulwechsel = new List<lorleRix.DatenVertrag.SchuelerFahrschulwechsel>();
				aS.Fahrschulwechsel.Add(sH);
			}
			// Saving per row is needed because SchuelerID is generated by the database and must
			// exist before it is added to idz.Schueler.
			fc.Entry(aS).State = System.Data.Entity.EntityState.Added;
			fc.SaveChanges();
			idz.Schueler.Add((int)r["SchülerKey"], aS.SchuelerID);
		}
	}
}
