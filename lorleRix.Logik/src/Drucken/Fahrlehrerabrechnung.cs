/*
 * Builds the dataset for an instructor statement. For each selected instructor ID it adds a header
 * row and copies that instructor's services in the period into Leistung rows. It then sums those
 * services twice: per class in Zusammenfassung and per class and service type in Leistungsgruppen.
 * The per-class totals are updated row by row as services are read. The per-type totals come from
 * a second pass over the Leistung rows already added for the same instructor. An instructor
 * without services gets one zeroed Leistungsgruppen row instead, and each instructor gets a text
 * row through AddTexteRow.
 */
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.Buchhaltung;
using lorleRix.Logik.Texte;
using System;
using System.Data;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
	class Fahrlehrerabrechnung:DruckenBase
	{
		/// <summary>
		/// Report supplied by the caller; GetEmptyReportDocument returns this same instance rather
		/// than creating one.
		/// </summary>
		private ReportDocument doc;
		public Fahrlehrerabrechnung(string benutzername,ReportDocument doc):base(benutzername)
		{
			this.doc = doc;
		}

		protected override ReportDocument GetEmptyReportDocument()
		{
			return doc;
		}


		/// <summary>
		/// All reads go through one FahrschulContext, which is disposed when the method returns.
		/// ZeitraumVon and ZeitraumBis are read with .Value, so both must be set.
		/// </summary>
		protected override DataSet CreateDataSet(DruckParameter parameter)
		{
			using (var db = new FahrschulContext(Benutzername, Fahrschule))
			{
				var ds = new DsFahrlehrerabrechnung();

				foreach (var id in parameter.AuswahlDatensaetze)
				{
					// Single throws if the ID matches no instructor or more than one, which aborts
					// the whole dataset.
					var f = db.Fahrlehrer.Single(x => x.FahrlehrerID == id);

					var fr = ds.Fahrlehrer.NewFahrlehrerRow();
					fr.Anrede = f.Anrede;
					fr.Vorname_Name = f.Vorname + " " + f.Name;
					fr.Strasse = f.Strasse;
					fr.PlzOrt = f.Plz + " " + f.Ort;
					fr.FahrlehrerID = f.FahrlehrerID;
					// Period text in the culture's short date format; the same string is stored
					// again on each Zusammenfassung row.
					fr.DatumVonBis = parameter.ZeitraumVon.Value.ToShortDateString() + " bis " + parameter.ZeitraumBis.Value.ToShortDateString();

					ds.Fahrlehrer.AddFahrlehrerRow(fr);

					// Both period bounds are inclusive, and entries flagged Geloescht or Dirty are
					// left out. Klasse and Leistung are included because each entry reads them
					// below.
					var liste = db.LeistungListe.Include("Klasse").Include("Leistung").Where(e => e.FahrlehrerID == id && e.Datum>=parameter.ZeitraumVon.Value && e.Datum<=parameter.ZeitraumBis.Value && !e.Geloescht && !e.Dirty).ToList();
					

					if(liste.Any())
					{
						foreach(var row in liste)
						{
							var leistungsrow = ds.Leistung.NewLeistungRow();
							// Dauer and LeistungID are read with .Value, so an entry where either
							// is null throws.
							leistungsrow.Dauer = row.Dauer.Value;
							leistungsrow.Datum = row.Datum.ToShortDateString();
							leistungsrow.FahrlehrerID = row.FahrlehrerID.Value;
							// Services not bound to a class, and entries without a class, share
							// the fixed bucket KlasseID 10000 labelled Klassenunabhängig, so both
							// totals sum them together instead of per class.
							if (!row.Leistung.KlassenBezogen || !row.KlasseID.HasValue)
							{
								leistungsrow.KlasseID = 10000;
								leistungsrow.KlassenBezeichnung = "Klassenunabhängig";
							}
							else
							{
								leistungsrow.KlasseID = row.KlasseID.Value;
								leistungsrow.KlassenBezeichnung = row.Klasse.KlassenBezeichnung;
							}

							leistungsrow.LeistungsID = row.LeistungID.Value;
							leistungsrow.LeistungsNr = row.Leistung.LeistungNr;
							leistungsrow.LeistungsBeschreibung = row.Leistung.LeistungName;
							// Converts to units of 45, keeping the fraction through the decimal
							// cast: a Dauer of 90 gives 2, and 60 gives 1.333...
							leistungsrow.UnterrichtsStunden = ((decimal)leistungsrow.Dauer) / 45m;
							leistungsrow.LeistungsListeID = row.LeistungListeID;

							// Standard services get a fixed Leistungsart name and an ID from 0 to
							// 18; the Leistungsgruppen pass groups on this ID.
							if (row.Leistung.Ist_Standardleistung)
							{
								switch (row.Leistung.Standardleistung)
								{
									case DatenVertrag.StandardLeistung.Autobahnfahrt:
										leistungsrow.Leistungsart = "Autobahnfahrt";
										leistungsrow.LeistungsartID = 0;
										break;
									case DatenVertrag.StandardLeistung.Beobachtungasfahrt:
										leistungsrow.Leistungsart = "Beobachtungasfahrt";
										leistungsrow.LeistungsartID = 1;
										break;
									case DatenVertrag.StandardLeistung.FahrstundeAgO:
										leistungsrow.Leistungsart = "FahrstundeAgO";
										leistungsrow.LeistungsartID = 2;
										break;
									case DatenVertrag.StandardLeistung.FahrstundeIgO:
										leistungsrow.Leistungsart = "FahrstundeIgO";
										leistungsrow.LeistungsartID = 3;
										break;
									case DatenVertrag.StandardLeistung.FesSitzung:
										leistungsrow.Leistungsart = "Fes-Sitzung";
										leistungsrow.LeistungsartID = 4;
										break;
									case DatenVertrag.StandardLeistung.FsfSitzung:
										leistungsrow.Leistungsart = "Fsf-Sitzung";
										leistungsrow.LeistungsartID = 5;
										break;
									case DatenVertrag.StandardLeistung.Grundfahraufgaben:
										leistungsrow.Leistungsart = "Grundfahraufgaben";
										leistungsrow.LeistungsartID = 6;
										break;
									case DatenVertrag.StandardLeistung.Nachtfahrt:
										leistungsrow.Leistungsart = "Nachtfahrt";
										leistungsrow.LeistungsartID = 7;
										break;
									case DatenVertrag.StandardLeistung.PraktischePrüfung:
										leistungsrow.Leistungsart = "PraktischePrüfung";
										leistungsrow.LeistungsartID = 8;
										break;
									case DatenVertrag.StandardLeistung.Sicherheitsübungen:
										leistungsrow.Leistungsart = "Sicherheitsübungen";
										leistungsrow.LeistungsartID = 9;
										break;
									case DatenVertrag.StandardLeistung.SonstigeTätigkeiten:
										leistungsrow.Leistungsart = "SonstigeTätigkeiten";
										leistungsrow.LeistungsartID = 10;
										break;
									case DatenVertrag.StandardLeistung.TeilprüfungAbfahrtskontrolle:
										leistungsrow.Leistungsart = "TeilprüfungAbfahrtskontrolle";
										leistungsrow.LeistungsartID = 11;
										break;
									case DatenVertrag.StandardLeistung.TeilprüfungPraktisch:
										leistungsrow.Leistungsart = "TeilprüfungPraktisch";
										leistungsrow.LeistungsartID = 12;
										break;
									case DatenVertrag.StandardLeistung.TeilprüfungPraktischesFahren:
										leistungsrow.Leistungsart = "TeilprüfungPraktischesFahren";
										leistungsrow.LeistungsartID = 13;
										break;
									case DatenVertrag.StandardLeistung.TeilprüfungVerbindenTrennen:
										leistungsrow.Leistungsart = "TeilprüfungVerbindenTrennen";
										leistungsrow.LeistungsartID = 14;
										break;
									case DatenVertrag.StandardLeistung.TheoretischerUnterricht:
										leistungsrow.Leistungsart = "TheoretischerUnterricht";
										leistungsrow.LeistungsartID = 15;
										break;
									case DatenVertrag.StandardLeistung.Überlandfahrt:
										leistungsrow.Leistungsart = "Überlandfahrt";
										leistungsrow.LeistungsartID = 16;
										break;
									case DatenVertrag.StandardLeistung.UnterweisungAmAusbildungsfahrzeug:
										leistungsrow.Leistungsart = "UnterweisungAmAusbildungsfahrzeug";
										leistungsrow.LeistungsartID = 17;
										break;
									case DatenVertrag.StandardLeistung.WdhPraktischePrüfung:
										leistungsrow.Leistungsart = "WdhPraktischePrüfung";
										leistungsrow.LeistungsartID = 18;
										break;
								}
							}
							else
							{
								// Custom services take the same name and ID 10 as the standard
								// SonstigeTätigkeiten, so both land in one Leistungsgruppen row.
								leistungsrow.Leistungsart = "SonstigeTätigkeiten";
								leistungsrow.LeistungsartID = 10;
							}

							ds.Leistung.AddLeistungRow(leistungsrow);

							// Zusammenfassung keeps one row per class and instructor. The first
							// service creates it and later ones add to it: services of 45 and 90
							// give Dauer 135 and 3 units.
							var zusammenfassung = ds.Zusammenfassung.Where(e => e.KlasseID == leistungsrow.KlasseID && e.FahrlehrerID == leistungsrow.FahrlehrerID).ToList();

							if (!zusammenfassung.Any())
							{
								var zf = ds.Zusammenfassung.NewZusammenfassungRow();
								zf.KlasseID = leistungsrow.KlasseID;
								zf.KlassenBezeichnung = leistungsrow.KlassenBezeichnung;
								zf.FahrlehrerID = leistungsrow.FahrlehrerID;
								zf.Dauer = leistungsrow.Dauer;
								zf.UnterrichtsStunden = leistungsrow.UnterrichtsStunden;
								zf.Fahrlehrername = fr.Vorname_Name;
								zf.DatumVonBis = parameter.ZeitraumVon.Value.ToShortDateString() + " bis " + parameter.ZeitraumBis.Value.ToShortDateString();

								ds.Zusammenfassung.AddZusammenfassungRow(zf);
							}
							else
							{
								var exist = zusammenfassung.First();
								exist.BeginEdit();
								exist.Dauer += leistungsrow.Dauer;
								exist.UnterrichtsStunden += leistungsrow.UnterrichtsStunden;
								exist.AcceptChanges();
							}
						}

						// Runs only after all of this instructor's services are added, so each
						// class and Leistungsart group sees all of them. If an ID occurs twice in
						// the selection, this pass also counts the rows added by its first
						// occurrence.
						foreach (var leistungsrow in ds.Leistung.Where(e => e.FahrlehrerID == f.FahrlehrerID))
						{
							var zeile = ds.Leistungsgruppen.Where(e => e.KlasseID == leistungsrow.KlasseID && e.FahrlehrerID == leistungsrow.FahrlehrerID && leistungsrow.LeistungsartID == e.LeistungsartID).ToList();

							if (!zeile.Any())
							{
								var dz = ds.Leistungsgruppen.NewLeistungsgruppenRow();

								dz.LeistungsartID = leistungsrow.LeistungsartID;
								dz.KlasseID = leistungsrow.KlasseID;
								dz.KlassenBezeichnung = leistungsrow.KlassenBezeichnung;
								dz.FahrlehrerID = leistungsrow.FahrlehrerID;
								dz.Dauer = leistungsrow.Dauer;
								dz.UnterrichtsStunden = leistungsrow.UnterrichtsStunden;
								dz.Leistungsart = leistungsrow.Leistungsart;

								ds.Leistungsgruppen.AddLeistungsgruppenRow(dz);
							}
							else
							{
								var exist = zeile.First();
								exist.BeginEdit();
								exist.Dauer += leistungsrow.Dauer;
								exist.UnterrichtsStunden += leistungsrow.UnterrichtsStunden;
								exist.AcceptChanges();
							}
						}
					}
					else
					{
						// With no services in the period, the instructor still gets one
						// Leistungsgruppen row with zero totals and -1 as class and type ID.
						var dz = ds.Leistungsgruppen.NewLeistungsgruppenRow();

						dz.FahrlehrerID = f.FahrlehrerID;
						dz.Dauer =0;
						dz.UnterrichtsStunden = 0m;
						dz.LeistungsartID = -1;
						dz.Leistungsart = "";
						dz.KlasseID = -1;
						dz.KlassenBezeichnung = "";

						ds.Leistungsgruppen.AddLeistungsgruppenRow(dz);
					}

					

					// The text is fetched again for each instructor and attached under that
					// instructor's ID.
					var cText = new Texte.Texte(Benutzer).GetText();

					AddTexteRow(ds, cText, id, parameter);
				}
				return ds;
			}
		}

	}
}
