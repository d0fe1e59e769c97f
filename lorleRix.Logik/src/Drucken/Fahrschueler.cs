/*
 * Builds the dataset for a letter about a student. For each selected student ID it loads the
 * student with the applied-for class and adds one Schueler row with the address and a son/daughter
 * phrase. It then attaches a text row under that student's ID through AddTexteRow.
 */
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.Fahrschueler;
using lorleRix.Logik.Texte;
using System.Data;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
	public class Fahrschueler : DruckenBase
	{
		private ReportDocument doc;

		public Fahrschueler(string benutzername,ReportDocument doc):base(benutzername)
		{
			this.doc = doc;
		}

		protected override ReportDocument GetEmptyReportDocument()
		{
			return doc;
		}

		protected override DataSet CreateDataSet(DruckParameter parameter)
		{
			using (var db = new FahrschulContext(Benutzername, Fahrschule))
			{
				var ds = new lorleRix.Drucken.DataSources.Fahrschueler.Schueler();

				foreach (var id in parameter.AuswahlDatensaetze)
				{
					// Single throws unless exactly one student has the ID. BeantragteKlasse is
					// included because its KlassenBezeichnung is read below.
					var schueler = db.Schueler.Include("BeantragteKlasse").Single(x => x.SchuelerID == id);

					var row = ds._Schueler.NewSchuelerRow();
					row.SchuelerID = id;
					row.Anrede = schueler.Anrede;
					row.Name = schueler.Name;
					row.Vorname = schueler.Vorname;
					row.Strasse = schueler.Strasse;
					row.PlzOrt = schueler.Plz + " " + schueler.Ort;
					row.BeantragteKlasse = schueler.BeantragteKlasse.KlassenBezeichnung;

					// Only the exact strings Herr and Frau pick the son or daughter wording. Any
					// other Anrede, null included, gives the neutral child wording.
					switch (schueler.Anrede)
					{
						case "Herr":
							row.SohnTochter = "unseres/meines Sohnes";
							break;
						case "Frau":
							row.SohnTochter = "unserer/meiner Tochter";
							break;
						default:
							row.SohnTochter = "unseres/meines Kindes";
							break;
					}

					ds._Schueler.Rows.Add(row);

					var cText = new Texte.Texte(Benutzer).GetText();

					AddTexteRow(ds, cText, id, parameter);
				}
				return ds;
			}
		}
	}
}
