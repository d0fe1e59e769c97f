/*
 * Builds invoice printouts. The three constructor flags select one of six Crystal report layouts.
 * CreateDataSet loads each selected invoice and adds to one DsRechnung: a header row with balance
 * figures, position rows listed per item or grouped, VAT totals per rate, and a text row keyed by
 * the invoice ID.
 */
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.Drucken.DataSources.Rechnung;
using lorleRix.Drucken.Reports.Rechnung;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Collections.Generic;
using lorleRix.Logik.Rechnungswesen;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Logik.Texte;

namespace lorleRix.Logik.Drucken
{
	public class Rechnung : DruckenBase
	{
		bool einzeln;
		bool nachKlasse;
		bool ohneBisheriges;
		public Rechnung(string benutzername, bool einzeln, bool nachklasse = false, bool ohneBisheriges = false) : base(benutzername)
		{
			this.einzeln = einzeln;
			this.nachKlasse = nachklasse;
			this.ohneBisheriges = ohneBisheriges;
		}

		protected override ReportDocument GetEmptyReportDocument()
		{
			// When ohneBisheriges is set, it takes precedence and nachKlasse is ignored, so only
			// two layouts are possible in that branch.
			if (ohneBisheriges)
			{
				if (einzeln) return new lorleRix.Drucken.Reports.Rechnung.RechnungEinzelOhneBisheriges();
				else return new lorleRix.Drucken.Reports.Rechnung.RechnungGruppiertOhneBisheriges();
			}
			else
			{
				if (einzeln)
				{
					if (nachKlasse)
					{
						return new lorleRix.Drucken.Reports.Rechnung.RechnungEinzelnNachKlasse();
					}
					else
					{
						return new lorleRix.Drucken.Reports.Rechnung.RechnungEinzel();
					}
				}
				else
				{
					if (nachKlasse)
					{
						return new lorleRix.Drucken.Reports.Rechnung.RechnungGruppiertNachKlasse();
					}
					else
					{
						return new lorleRix.Drucken.Reports.Rechnung.RechnungGruppiert();
					}
				}
			}
		}

		protected override DataSet CreateDataSet(DruckParameter parameter)
		{
			using (var db = new FahrschulContext(Benutzername, Fahrschule))
			{
				var dataset = new lorleRix.Drucken.DataSources.Rechnung.DsRechnung();

				// Each ID from the CSV selection is handled in turn. Single throws if an ID has no
				// invoice.
				foreach (var id in parameter.AuswahlDatensaetze)
				{
					var r = db.Rechnung.Include(d => d.Schueler).Include(dd => dd.Zahlungsbedingung).Include(ddd => ddd.Zahlungen).Single(e => e.RechnungID == id);
					Rechnungswesen.Rechnungswesen fc = new Rechnungswesen.Rechnungswesen(Benutzer);
					decimal zahlungen = fc.berechneSummeZahlungen(r.SchuelerID, r.RechnungDatum);
					// The current invoice amount is subtracted from the claims total up to the
					// invoice date. Example: claims 500, amount 200, payments 250 give rechnungen
					// 300. zuzahlen is then 200 + 300 − 250 = 250, or just 200 when ohneBisheriges
					// is set.
					decimal rechnungen = fc.berechneSummeForderungen(r.SchuelerID, r.RechnungDatum) - r.RechnungBetrag;
					decimal zuzahlen = r.RechnungBetrag;
					if (!ohneBisheriges)
					{
						zuzahlen += rechnungen - zahlungen; 
					}
					var row = dataset.Rechnung.NewRechnungRow();
					row.RechnungID = r.RechnungID;
					row.Anschrift = r.Versandadresse;
					row.Rechnungsdatum = r.RechnungDatum.ToShortDateString();
					row.Rechnungsnummer = r.RePraefix + r.RechnungNr;
					// A missing payment term or student prints as empty strings rather than
					// failing.
					row.Zahlungsbedingung = r.Zahlungsbedingung != null ? r.Zahlungsbedingung.Bezeichnung : "";
                    row.Stornierungsgrund = r.StornierungsGrund;
                    row.Storniert = r.Gutgeschrieben;
					if (r.Schueler != null)
					{
						row.SchuelerName = r.Schueler.Vorname + " " + r.Schueler.Name;
						row.SchuelerNr = r.Schueler.SchuelerNr;
					}
					else
					{
						row.SchuelerName = "";
						row.SchuelerNr = "";
					}

					row.BisherigeZahlungen = zahlungen;
					row.BisherigeForderungen = rechnungen;
					row.Rechnungsbetrag = r.RechnungBetrag;
					row.Rechnungsdatum = r.RechnungDatum.ToShortDateString();
					row.ZuZahlenderBetrag = zuzahlen;
					
					dataset.Rechnung.Rows.Add(row);

					List<LeistungListe> items;
					// Credited invoices also list items marked Geloescht, while normal invoices
					// exclude them. Dirty items are excluded in both cases.
					if (r.Gutgeschrieben)
					{
                        items = db.LeistungListe.Include(e => e.Leistung).Include(e => e.Klasse).Include(e => e.MwSt).Where(e => e.RechnungID == (int?)id && !e.Dirty).ToList();
					}
					else
					{
                        items = db.LeistungListe.Include(e => e.Leistung).Include(e => e.Klasse).Include(e => e.MwSt).Where(e => e.RechnungID == (int?)id && !e.Geloescht && !e.Dirty).ToList();
					}
					if (einzeln)
					{
						// Items are listed in date order. RechnungID.Value always has a value here
						// because the query filtered on it.
						foreach (LeistungListe item in items.OrderBy(e => e.Datum))
						{
							var positionRow = dataset.Positionen.NewPositionenRow();
							positionRow.PositionID = item.LeistungListeID;
							positionRow.RechnungID = item.RechnungID.Value;
							positionRow.Leistung = item.Leistung.LeistungName;
							positionRow.Datum = item.Datum.ToShortDateString();
							positionRow.Klasse = item.Klasse != null ? item.Klasse.KlassenBezeichnung : "";
							if (item.Dauer.HasValue)
							{
								positionRow.Dauer = item.Dauer.ToString() ?? "";
								// Std45 shows whole 45-minute units followed by the leftover
								// minutes. For example, 100 minutes gives "2 / 10".
								positionRow.Std45 = (item.Dauer / 45).ToString() + " / " + (item.Dauer % 45).ToString();
							}
							positionRow.MwSt = item.MwSt != null ? item.MwSt.MwStSatz : 0;
							positionRow.Preis = item.Preis.GetValueOrDefault();
							dataset.Positionen.AddPositionenRow(positionRow);
						}
					}
					else
					{
						// Items sharing Leistung, Klasse and MwSt become one row. The first item
						// supplies the ID, the names and the rate, while Dauer and Preis are
						// summed. Dauer gets a " min." suffix and is set only when the total is
						// nonzero.
						foreach (var posgroup in items.GroupBy(e => new { LeistungID = e.LeistungID, KlasseID = e.KlasseID, MwStID = e.MwStID }))
						{
							var erste = posgroup.First();
							var positionRow = dataset.Positionen.NewPositionenRow();
							positionRow.PositionID = erste.LeistungListeID;
							positionRow.RechnungID = erste.RechnungID.Value;
							positionRow.Leistung = (erste.Klasse != null ? "Klasse " + erste.Klasse.KlassenBezeichnung + " " : "") + erste.Leistung.LeistungName;
							positionRow.Klasse = erste.Klasse != null ? erste.Klasse.KlassenBezeichnung : "";
							int dauer = posgroup.Sum(x => x.Dauer.GetValueOrDefault());
							if (dauer != 0)
							{
								positionRow.Dauer = dauer.ToString() + " min.";
								positionRow.Std45 = (dauer / 45).ToString() + " / " + (dauer % 45).ToString();
							}
							positionRow.MwSt = erste.MwSt != null ? erste.MwSt.MwStSatz : 0;
							positionRow.Preis = posgroup.Sum(x => x.Preis.GetValueOrDefault());
							dataset.Positionen.AddPositionenRow(positionRow);
						}
					}

					// The Positionen table holds rows from every invoice processed so far, so it
					// is filtered to this invoice. Prices are summed per rate and treated as gross
					// amounts. The tax share is Summe·Satz/(Satz+100): for example, 119 at 19
					// gives 19. Each MwSt row is linked to the header row.
					foreach (var mwstGruppe in dataset.Positionen.Where(d => d.RechnungID == r.RechnungID).GroupBy(e => e.MwSt).Select(g => new { Satz = g.First().MwSt, Summe = g.Sum(p => p.Preis) }).OrderBy(x => x.Satz))
					{
						dataset.MwSt.AddMwStRow(mwstGruppe.Satz, mwstGruppe.Summe, mwstGruppe.Summe * mwstGruppe.Satz / (mwstGruppe.Satz + 100), row);
					}

                    // The text is fetched again for every invoice and attached under that
                    // invoice's ID.
                    Texte.Texte textWorker = new Texte.Texte(Benutzer);
                    Text normalerText = textWorker.GetText();

                    AddTexteRow(dataset, normalerText, r.RechnungID, parameter);
				}
				return dataset;
			}
		}
	}
}
