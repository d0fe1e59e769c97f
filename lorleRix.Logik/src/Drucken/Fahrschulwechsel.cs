/*
 * Builds the dataset for a change of driving school: one Schueler row per selected student, all
 * under ParentID 1. Once the loop is done, a single text row is added under the same parent ID.
 */
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Logik.Texte;
using System.Data;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
	public class Fahrschulwechsel : DruckenBase
	{
		private ReportDocument doc;

		public Fahrschulwechsel(string benutzername, ReportDocument doc) : base(benutzername)
		{
			this.doc = doc;
		}

		protected override ReportDocument GetEmptyReportDocument()
		{
			return doc;
		}

		protected override DataSet CreateDataSet(DruckParameter parameter)
		{
			// Shared parent key: each student row sets ParentID 1, and the one text row after the
			// loop is added under this value.
			int parentID = 1;

			using (var db = new FahrschulContext(Benutzername, Fahrschule))
			{
				var ds = new lorleRix.Drucken.DataSources.DsAusbildung.DsSchuelerTexte();

				foreach (var id in parameter.AuswahlDatensaetze)
				{
					var schueler = db.Schueler.Include("KontaktListe").Single(x => x.SchuelerID == id);

					var row = ds.Schueler.NewSchuelerRow();
					// Dates are stored as culture-dependent short date strings.
					row.Geburtsdatum = schueler.Geburtsdatum.ToShortDateString();
					row.Name = schueler.Name;
					row.Vorname = schueler.Vorname;
					row.SchuelerID = id;
					row.ParentID = 1;
					row.Strasse = schueler.Strasse;
					row.PlzOrt = schueler.Plz + " " + schueler.Ort;

					ds.Schueler.AddSchuelerRow(row);
				}

				var cText = new Texte.Texte(Benutzer).GetText();

				AddTexteRow(ds, cText, parentID, parameter);

				return ds;
			}
		}
	}
}
