/*
 * Builds the data for a Crystal appointment-planning report from one or more selected instructors
 * and a date range. The report document is passed into the constructor and handed back by
 * GetEmptyReportDocument without changes. CreateDataSet opens one database context per call and,
 * for each selected instructor, writes one instructor row, one row for each appointment inside the
 * inclusive date range, and the lookup rows those appointments reference. Lookup rows are added
 * only once per id, so several appointments that share a student, vehicle or topic produce a
 * single row for it.
 */
using System;
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Drucken;
using lorleRix.Drucken.DataSources.Terminplanung;

namespace lorleRix.Logik.Drucken
{
	/// <summary>
	/// Druckt die Daten des Terminplanners. Die Daten werden anhand der 
	/// selektierten Fahrlehrer und des angegebenen Datumsintervalls aus
	/// der Datenbank geladen.
	/// </summary>
	internal class Terminplanung : DruckenBase
	{
		//---------------------------------------------------------------------
		private ReportDocument doc;
		//---------------------------------------------------------------------
		/// <summary>
		/// Initialisiert die Klasse mit den übergebenen Parametern.
		/// </summary>
		/// 
		/// <param name="benutzername">
		/// Die Id des Benutzers.
		/// </param>
		/// <param name="doc">
		/// Das zu verwendende Crystal-Report-Dokument.
		/// </param>
		public Terminplanung(String benutzername, ReportDocument doc)
			: base(benutzername)
		{
			// Keeps the injected report document; GetEmptyReportDocument returns this same
			// instance on every call.
			this.doc = doc;

		}//Terminplanung

		//---------------------------------------------------------------------
		/// <summary>
		/// Liefert das zu verwendende Crystal-Report-Dokument.
		/// </summary>
		/// 
		/// <returns>
		/// Das Report-Dokument.
		/// </returns>
		protected override ReportDocument GetEmptyReportDocument()
		{
			// No new document is created here, so the document's lifetime is managed by whoever
			// passed it to the constructor.
			return doc;
		} //GetEmptyReportDocument

		//---------------------------------------------------------------------
		/// <summary>
		/// Lädt die Daten aus der Datenbank und und wandelt sie in ein DataSet um.
		/// </summary>
		/// 
		/// <param name="parameter">
		/// Das Parameter-Objekt.
		/// </param>
		/// 
		/// <returns>
		/// Das mit Daten gefüllte DataSet.
		/// </returns>
		protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
		{
			// All queries must finish inside this block, because the context is disposed
			// afterwards; the returned typed DataSet is in memory and stays usable after disposal.
			using (var braneliaContext = new FahrschulContext(Benutzername, Fahrschule))
			{
				// This local typed DataSet hides the report field of the same name; the report
				// field is not touched here.
				var doc = new DsTerminplanung();

				// Each selected id produces one instructor row and its appointments; an empty
				// selection returns a DataSet with empty tables.
				foreach (var id in parameter.AuswahlDatensaetze)
				{
					// Single throws if no instructor, or more than one, has this id, which aborts
					// the whole print.
					var fahrlehrer = braneliaContext.Fahrlehrer.Single(f => f.FahrlehrerID == id);

					DsTerminplanung.FahrlehrerRow fahrlehrerRow = doc.Fahrlehrer.NewFahrlehrerRow();
					fahrlehrerRow.FahrlehrerID = id;
					fahrlehrerRow.Name = fahrlehrer.Name;
					fahrlehrerRow.LCode = fahrlehrer.FahrlehrerCode;
					// Both ZeitraumVon and ZeitraumBis must have values; Value throws on a null
					// nullable, and the range is copied into every instructor row as short-date
					// text in the current culture.
					fahrlehrerRow.ZeitraumVon = parameter.ZeitraumVon.Value.ToShortDateString();
					fahrlehrerRow.ZeitraumBis = parameter.ZeitraumBis.Value.ToShortDateString();
					doc.Fahrlehrer.AddFahrlehrerRow (fahrlehrerRow);

					// The query runs lazily at the foreach below; both bounds are inclusive, so
					// appointments dated on ZeitraumVon or on ZeitraumBis are included.
					var termine = braneliaContext.Terminplaner
								.Where(t => t.FahrlehrerID == id && t.Datum >= parameter.ZeitraumVon && t.Datum <= parameter.ZeitraumBis);

					foreach (var termin in termine)
					{
						DsTerminplanung.TermineRow terminRow = doc.Termine.NewTermineRow();

						terminRow.Datum = termin.Datum.ToShortDateString();
						terminRow.Dirty = termin.Dirty;
						terminRow.FahrlehrerID = (int)termin.FahrlehrerID;
						// Optional foreign keys are copied only when they are set; otherwise the
						// typed column stays unset for the report.
						if (termin.FahrzeugID != null)
						{
							terminRow.FahrzeugID = (int)termin.FahrzeugID;
						}
						if (termin.FilialeID != null)
						{
							terminRow.FilialeID = (int)termin.FilialeID;
						}
						terminRow.Geloescht = termin.Geloescht;
						terminRow.Ist_Fahrschule = termin.Ist_Fahrstunde;
						if (termin.KlasseID != null)
						{
							terminRow.KlasseID = (int)termin.KlasseID;
						}
						if (termin.LeistungID !=null)
						{
							terminRow.LeistungID = (int)termin.LeistungID;
						}
						if (termin.SchuelerID != null)
						{
							terminRow.SchuelerID = (int)termin.SchuelerID;
						}
						if (termin.SeminarID != null)
						{
							terminRow.SeminarID = (int)termin.SeminarID;
						}
						terminRow.TerminDetails = termin.TerminDetails;
						// The done flag is stored as a single character instead of a boolean, with
						// one code for finished and another for open appointments.
						if (termin.TerminErledigt)
						{
							terminRow.TerminErledigt = Convert.ToChar(0xFE);
						}
						else
						{
							terminRow.TerminErledigt = Convert.ToChar(0x6F);
						}
						terminRow.TerminID = termin.TerminID;
						terminRow.TerminTitel = termin.TerminTitel;
						if (termin.ThemaID != null)
						{
							terminRow.ThemaID = (int)termin.ThemaID;
						}
						// Times are converted with the default ToString of their type, so their
						// text format depends on that type and not on ToShortDateString.
						terminRow.ZeitBis = termin.ZeitBis.ToString();
						terminRow.ZeitVon = termin.ZeitVon.ToString();

						doc.Termine.AddTermineRow(terminRow);

						// Checks the local table before querying, so a student referenced by three
						// appointments is loaded and added only once; SingleOrDefault scans the
						// rows already added on each appointment.
						if (termin.SchuelerID != null && doc.Schueler.SingleOrDefault (s => s.SchuelerID == termin.SchuelerID) == null)
						{
							var schueler = 
								braneliaContext.Schueler.Single (s => s.SchuelerID == termin.SchuelerID);

							DsTerminplanung.SchuelerRow schuelerRow = doc.Schueler.NewSchuelerRow();

							schuelerRow.SchuelerID = schueler.SchuelerID;
							schuelerRow.SCode = schueler.SchuelerCode;
							// The display name is formed as last name, comma, first name.
							schuelerRow.Name = schueler.Name + ", " + schueler.Vorname;
							doc.Schueler.AddSchuelerRow(schuelerRow);
						}
						// Adds the licence class once per KlasseID, using the same local lookup
						// before querying.
						if (termin.KlasseID != null && doc.Klasse.SingleOrDefault(k => k.KlasseID == termin.KlasseID) == null)
						{
							var klasse =
								braneliaContext.Fuehrerscheinklasse 
								.Single(k => k.KlasseID == termin.KlasseID);

							DsTerminplanung.KlasseRow klasseRow = doc.Klasse.NewKlasseRow();
							klasseRow.KlasseID = klasse.KlasseID;
							klasseRow.Bezeichnung = klasse.KlassenBezeichnung;
							doc.Klasse.AddKlasseRow(klasseRow);
						}
						if (termin.KlasseID != null && doc.Klasse.SingleOrDefault(k => k.KlasseID == termin.KlasseID) == null)
						{
							var klasse =
								braneliaContext.Fuehrerscheinklasse
								.Single(k => k.KlasseID == termin.KlasseID);

							DsTerminplanung.KlasseRow klasseRow = doc.Klasse.NewKlasseRow();
							klasseRow.KlasseID = klasse.KlasseID;
							klasseRow.Bezeichnung = klasse.KlassenBezeichnung;
							doc.Klasse.AddKlasseRow(klasseRow);
						}
						// Adds the vehicle once per FahrzeugID; Single throws if the referenced
						// vehicle is missing.
						if (termin.FahrzeugID != null && doc.Fahrzeug.SingleOrDefault(f => f.FahrzeugID == termin.FahrzeugID) == null)
						{
							var fahrzeug =
								braneliaContext.Fahrzeug
								.Single (f => f.FahrzeugID == termin.FahrzeugID);

							DsTerminplanung.FahrzeugRow fahrzeugRow = doc.Fahrzeug.NewFahrzeugRow();
							fahrzeugRow.FahrzeugID = fahrzeug.FahrzeugID;
							fahrzeugRow.Bezeichnung = fahrzeug.Bezeichnung;
							doc.Fahrzeug.AddFahrzeugRow(fahrzeugRow);
						}
						// Adds the service once per LeistungID and uses its name as the label.
						if (termin.LeistungID != null &&
							doc.Leistung.SingleOrDefault(l => l.LeistungID == termin.LeistungID) == null)
						{
							var leistung = 
								braneliaContext.Leistung
								.Single (l => l.LeistungID == termin.LeistungID);

							DsTerminplanung.LeistungRow leistungRow = doc.Leistung.NewLeistungRow();
							leistungRow.LeistungID = leistung.LeistungID;
							leistungRow.Bezeichnung = leistung.LeistungName;
							doc.Leistung.AddLeistungRow(leistungRow);
						}
						// Adds the seminar once per SeminarID; its label is the text form of
						// Seminarart, not a stored name.
						if (termin.SeminarID != null && doc.Seminar.SingleOrDefault(s => s.SeminarID == termin.SeminarID) == null)
						{
							var seminar = 
								braneliaContext.Seminar
								.Single (s => s.SeminarID == termin.SeminarID);

							DsTerminplanung.SeminarRow seminarRow = doc.Seminar.NewSeminarRow();
							seminarRow.SeminarID = seminar.SeminarID;
							seminarRow.Bezeichnung = seminar.Seminarart.ToString();
							doc.Seminar.AddSeminarRow(seminarRow);
						}
						// The appointment column is FilialeID, while the lookup key is FilialID;
						// both hold the same branch id.
						if (termin.FilialeID != null && doc.Filiale.SingleOrDefault(f => f.FilialID == termin.FilialeID) == null)
						{
							var filiale =
								braneliaContext.Filiale
								.Single(f => f.FilialID == termin.FilialeID);

							DsTerminplanung.FilialeRow filialeRow = doc.Filiale.NewFilialeRow();
							filialeRow.FilialID = filiale.FilialID;
							filialeRow.Name = filiale.FilialName;
							doc.Filiale.AddFilialeRow(filialeRow);
						}
						// Adds the topic once per ThemaID, mapping ThemaName to the Themaname
						// column.
						if (termin.ThemaID != null && doc.Thema.SingleOrDefault(t => t.ThemaID == termin.ThemaID) == null)
						{
							var thema =
								braneliaContext.Thema
								.Single(t => t.ThemaID == termin.ThemaID);

							DsTerminplanung.ThemaRow themaRow = doc.Thema.NewThemaRow();
							themaRow.ThemaID = thema.ThemaID;
							themaRow.Themaname = thema.ThemaName;
							doc.Thema.AddThemaRow(themaRow);
						}
					}
				}
				doc.Termine.OrderBy(t => t.Datum);

				// Returns the filled typed DataSet as a plain DataSet for the base class.
				return doc;
			}
		} //CreateDataSet

	} //Terminplanung
} //lorleRix.Logik.Drucken
