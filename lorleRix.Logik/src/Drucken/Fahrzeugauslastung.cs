/*
 * Builds a vehicle-usage dataset. For each vehicle that is not deleted, not inactive and not
 * excluded from printing, it sums the minutes of its standard trips inside the chosen period. The
 * sum is written as whole hours plus remaining minutes. One Fahrzeug row is added per vehicle, and
 * a single text row under ID 1 is added at the end.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Drucken.DataSources.DsFahrlehrer;
using lorleRix.Logik.Texte;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace lorleRix.Logik.Drucken
{
	internal class Fahrzeugauslastung : DruckenBase
	{
		private CrystalDecisions.CrystalReports.Engine.ReportDocument doc;

		public Fahrzeugauslastung(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc) : base(benutzername)
		{
			this.doc = doc;
		}

		protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
		{
			return doc;
		}

		protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
		{
			using (var db = new FahrschulContext(Benutzername, Fahrschule))
			{
				var ds = new DSFahrzeugauslastung();
				var fahrzeuge = db.Fahrzeug.Include("Klassenzuordnung").Include("Fahrten").Where(e => !e.Geloescht && !e.Inaktiv && !e.NichtDrucken);

				// These accumulators are shared across the vehicle loop. They are reset after each
				// vehicle so that one vehicle's minutes do not carry into the next.
				List<double> minutenList= new List<double>();
				double summe = 0;
				double stunden = 0;


				foreach (var fzg in fahrzeuge)
				{

					var row = ds.Fahrzeug.NewFahrzeugRow();
					row.FahrzeugID = fzg.FahrzeugID;
					row.Typ = fzg.Typ;
					row.Nr = fzg.FahrzeugNr.ToString();
					row.Bezeichnung = fzg.Bezeichnung;
					row.Hersteller = fzg.Hersteller;
					row.Kennzeichen = fzg.Kennzeichen;
					row.Von = parameter.ZeitraumVon.Value.ToShortDateString();
					row.Bis = parameter.ZeitraumBis.Value.ToShortDateString();
					row.Auslastung = "";

					foreach (var item in fzg.Fahrten)
					{
						// Both period bounds are inclusive, and only StandardFahrt trips count.
						// Each trip adds its end time minus its start time, in minutes.
						if (item.Datum >= parameter.ZeitraumVon.Value)
						{
							if (item.Datum <= parameter.ZeitraumBis.Value)
							{
								if (item.FahrtTyp == DatenVertrag.Fahrttyp.StandardFahrt)
								{
									minutenList.Add(item.Endzeit.TotalMinutes - item.Anfangszeit.TotalMinutes);

								}
							}

						}

					}
					foreach (double minute in minutenList)
					{
						summe = summe + minute;
					}
					// Splits into hours and minutes: 150 minutes gives 2 hours (truncated from
					// 2.5) and 150 - 120 = 30 minutes.
					stunden = Math.Truncate(summe / 60);
					row.Auslastung = "Stunden: " + stunden.ToString() + ", Minuten: " + (summe - (stunden * 60)).ToString();
					row.KlassenID = fzg.Klassenzuordnung.ToString();
					row.VonBis = parameter.ZeitraumVon.Value.ToShortDateString() + " bis " + parameter.ZeitraumBis.Value.ToShortDateString();


					ds.Fahrzeug.AddFahrzeugRow(row);

					// Liste leeren um die nächsten Werte aufzunehmen
					minutenList.Clear();
					summe = 0;
					stunden = 0;

				}

				var cText = new Texte.Texte(Benutzer).GetText();

				AddTexteRow(ds, cText, 1, parameter);

				return ds;
			}
		}

	}
}
