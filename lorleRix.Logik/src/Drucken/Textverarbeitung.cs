/*
 * Prints text-processing letters into the ReportDocument given to the constructor. CreateDataSet
 * first resolves a list of document IDs, either from AuswahlTextdokumente or from the record
 * selection. It then loads each document with its addressees and fills Dokument and Adressat rows,
 * all with ParentID 1. Finally it adds a single text row under key 1.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Data;
using lorleRix.Drucken.DataSources.Mahnung;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System.Data.Entity;
using lorleRix.Drucken.DataSources.Textverarbeitung;

namespace lorleRix.Logik.Drucken
{
	class Textverarbeitung : DruckenBase
	{
		ReportDocument doc;
		Int32 documentID;

		public Textverarbeitung(String benutzername, ReportDocument doc, Int32 documentID)
			: base(benutzername)
		{
			this.doc = doc;
			this.documentID = documentID;
		}

        public Textverarbeitung(String benutzername, ReportDocument doc)
            : base(benutzername)
        {
            this.doc = doc;
        }

		protected override ReportDocument GetEmptyReportDocument()
		{
			return doc;
		}

        /// <summary>
        /// Converts both "&lt;br /&gt;" and CRLF line breaks to "&lt;br&gt;".
        /// </summary>
        private String normalizeHtmlString(String strText)
        {
            //Änderungen am Text an allen DocReportForms nachziehen!!
            strText = strText.Replace("<br />", "<br>");
			strText = strText.Replace("\r\n", "<br>");

            return strText;
        }


        protected override DataSet CreateDataSet(DruckParameter parameter)
		{
			using (var db = new FahrschulContext(Benutzername, Fahrschule))
			{
				var dataset = new lorleRix.Drucken.DataSources.Textverarbeitung.DsTextverarbeitung();

				var doqueryable = db.TextverarbeitungDokument.Include(e => e.Adressaten);
				
				// Defaults to the single ID "0". AuswahlDatensaetze is never null because its
				// getter returns an empty array, so with no text-document selection and no
				// records, the loop still looks up document 0.
				string[] idArray = new string[1] { "0" };
			    if (parameter.AuswahlTextdokumente != null)
			    {
			        // A comma at position 0 does not count as a list, so the whole string is
			        // treated as one ID.
			        if (parameter.AuswahlTextdokumente.IndexOf(',') > 0)
			        {
                        // mehrere Dokumente ausgewählt (Anhänge)
			            idArray = parameter.AuswahlTextdokumente.Split(',');
			        }
			        else
			        {
			            idArray[0] = parameter.AuswahlTextdokumente;
			        }
			    }
                else if (parameter.AuswahlDatensaetze != null)
				{
			        // The array is replaced only when there is more than one record; a single
			        // record overwrites the "0".
			        if (parameter.AuswahlDatensaetze.Length > idArray.Length)
			        {
			            idArray = new string[parameter.AuswahlDatensaetze.Length];
			        }
			        for (int i = 0; i < parameter.AuswahlDatensaetze.Length; i++)
				    {
				        idArray[i] = parameter.AuswahlDatensaetze[i].ToString();
				    }
				}
                foreach (var doc in idArray)
				{
                    // Empty entries, such as those from "3,,5", are skipped. IDs with no document
                    // are skipped silently by SingleOrDefault.
                    if (doc != "")
                    {
				        int int_id = int.Parse(doc);
				        var d = doqueryable.SingleOrDefault(d1 => d1.DokumentID == int_id);
				        if (d != null)
				        {
				            var dokrow = dataset.Dokument.NewDokumentRow();
				            dokrow.Betreffzeile = d.Betreffzeile;
				            dokrow.Briefart = (int) d.Briefart;
				            dokrow.Datum = d.Datum.ToShortDateString();
				            dokrow.DokumentID = d.DokumentID;
				            dokrow.DokumentName = d.DokumentName;
				            dokrow.Fusszeile = d.Fusszeile;
				            dokrow.Gruss = d.Gruss;
				            // ParentID 1 on every row matches the 1 passed to AddTexteRow at the
				            // end.
				            dokrow.ParentID = 1;
				            dokrow.Seitennummerierung = d.Seitennummerierung;
                            dokrow.Text = normalizeHtmlString(d.Text);
				            dataset.Dokument.AddDokumentRow(dokrow);

                            // Only the addressees ticked in the record selection are printed, so
                            // when only AuswahlTextdokumente is set and the record list is empty,
                            // no addressees pass.
                            foreach (var ad in d.Adressaten.Where((a) => parameter.AuswahlDatensaetze.Contains(a.AdressatID)))
				            {
				                var adrow = dataset.Adressat.NewAdressatRow();
				                adrow.Adressart = ad.Adressart.ToString();
				                adrow.AdressatID = ad.AdressatID;
				                adrow.Anrede = ad.Anrede;
				                adrow.Anzeigename = ad.Anzeigename;
				                adrow.Bemerkung1 = ad.Bemerkung1;
				                adrow.Bemerkung2 = ad.Bemerkung2;
				                adrow.DokumentID = ad.DokumentID;
				                // SchuelerID and FahrlehrerID are only assigned when present;
				                // otherwise the column keeps its default.
				                if (ad.FahrlehrerID.HasValue)
				                {
				                    adrow.FahrlehrerID = ad.FahrlehrerID.Value;
				                }
				                adrow.Firma = ad.Firma;
				                adrow.Name = ad.Name;
				                adrow.Vorname = ad.Vorname;
				                adrow.PLZOrt = ad.Plz + " " + ad.Ort;
								adrow.ParentID = 1;
				                if (ad.SchuelerID.HasValue)
				                {
				                    adrow.SchuelerID = ad.SchuelerID.Value;
				                }
				                adrow.Strasse = ad.Straße;
				                adrow.Telefon1 = ad.Telefon1;
				                adrow.Telefon2 = ad.Telefon2;
				                adrow.Versandadresse = ad.Versandadresse;

                                // Korrektur für externe Adressen
                                if (string.IsNullOrWhiteSpace(ad.Name) && string.IsNullOrWhiteSpace(ad.Straße) && string.IsNullOrWhiteSpace(ad.Ort) && string.IsNullOrWhiteSpace(ad.Plz))
                                {
                                    if (!string.IsNullOrWhiteSpace(adrow.Versandadresse))
                                    {
                                        try
                                        {
                                            adrow.Versandadresse = adrow.Versandadresse.Replace(", ", "\n");
                                            adrow.Versandadresse = adrow.Versandadresse.Replace(",", "\n");
                                        }
                                        catch (System.Exception)
                                        {
                                            
                                        }
                                    }
                                    
                                }
                                else
                                {
                                    adrow.Versandadresse = "";
                                }

                                dataset.Adressat.AddAdressatRow(adrow);
				            }
                            // Hack: falls keine Adressen vorhanden sind, muss der Bereich im Report trotzdem gefüllt sein. Dafür gibt es diesen Dummy-Datensatz
                            if (dataset.Adressat.Count == 0)
                            {
                                var adrow = dataset.Adressat.NewAdressatRow();
                                adrow.AdressatID = 0;
                                adrow.DokumentID = d.DokumentID;
                                dataset.Adressat.AddAdressatRow(adrow);
                            }
				        }
				    }
				}
                // Exactly one text row is added after all documents have been processed.
                Texte.Texte textWorker = new Texte.Texte(Benutzer);
                Text normalerText = textWorker.GetText();

                AddTexteRow(dataset, normalerText, 1, parameter);
				return dataset;
			}
		}
	}
}
