using System;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Drucken.DataSources;
using lorleRix.Logik.Texte;
using System.Data;

namespace lorleRix.Logik.Drucken
{
	/// <summary>
	/// Druckt die Helfer. Die Daten werden aus der Datenbank geladen.
	/// </summary>
	internal class TexteHelper : DruckenBase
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
		public TexteHelper(String benutzername, ReportDocument doc)
			: base(benutzername)
		{
			// The report document comes from the caller and is returned unchanged by
			// GetEmptyReportDocument.
			this.doc = doc;

		} //TExteHelper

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
			// The context is opened with the user name and driving school of the base class and is
			// disposed when the data set is returned.
			using (FahrschulContext braneliaContext = new FahrschulContext (Benutzername, Fahrschule))
			{
				// The text is loaded through the text logic for the current user, not read
				// directly from the context.
				Texte.Texte texte = new Texte.Texte (Benutzer);

				// Exactly one text is printed, so the data set holds only a single text row.
				Text text = texte.GetText();

				// Ein Dataset und die entsprechende Dataset-Klasse erstellen
				DsTexte ds = new DsTexte ();

				// Die Stammdaten des Textes in das Dataset einfügen
				AddTexteRow (ds, text, 0, parameter);

				// Das Dataset zurückgeben
				return ds;
			}
		} //CreateDataSet
	} //TexteHelper
} //lorleRix.Logik.Drucken
