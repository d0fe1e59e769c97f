/*
 * Builds the typed invoice data set for a net-price invoice report: one header row per selected
 * invoice ID, with its positions, a tax summary and a text row. The two constructor flags steer
 * the whole class. einzeln chooses between one position per service line in date order and
 * positions merged by service, class and tax rate. ohneBisheriges chooses the layouts without
 * earlier balances and keeps those balances out of the amount due. Each CreateDataSet call opens
 * its own FahrschulContext and disposes it when the data set is returned.
 */
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.Rechnung;
using lorleRix.Drucken.Reports.Rechnung;
using System;
using System.Data;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    public class RechnungOhneMwSt : DruckenBase
    {
        public RechnungOhneMwSt(string benutzername, bool einzeln, bool ohneBisheriges = false) : base(benutzername)
        {
            this.einzeln = einzeln;
            this.ohneBisheriges = ohneBisheriges;
        }

        /// <summary>
        /// True gives one position per service line; false merges lines that share service, class
        /// and tax rate.
        /// </summary>
        private bool einzeln;
        /// <summary>
        /// True keeps prior payments and claims out of the amount due and selects the layouts
        /// without them, although both figures are still computed and stored.
        /// </summary>
        private bool ohneBisheriges;

        /// <summary>
        /// Picks one of four report classes from the two flags: ohneBisheriges is tested first,
        /// then einzeln decides between single and grouped positions.
        /// </summary>
        protected override ReportDocument GetEmptyReportDocument()
        {
            if (ohneBisheriges)
            {
                if (einzeln)
                    return new RechnungEinzelOhneMwStOhneBisheriges();
                else
                    return new RechnungGruppiertOhneMwStOhneBisheriges();
            }
            if (einzeln)
                return new RechnungEinzelOhneMwSt();
            else
                return new RechnungGruppiertOhneMwSt();
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                DsRechnung ds = new DsRechnung();
                // Each selected ID yields one header row. Single throws when an ID has no invoice,
                // so one bad ID aborts the whole data set.
                foreach (int id in parameter.AuswahlDatensaetze)
                {
                    var rechnung = db.Rechnung.Include("Leistungen").Include("Schueler").Include("Zahlungsbedingung").Include("Zahlungen").Single(e => e.RechnungID == id);

                    Rechnungswesen.Rechnungswesen rwg = new Rechnungswesen.Rechnungswesen(Benutzer);

                    decimal zahlungen = rwg.berechneSummeZahlungenOhneMwSt(rechnung.SchuelerID, rechnung.RechnungDatum);
                    // Both sums are taken for the invoice's pupil and date. This invoice's amount
                    // is taken off the claims figure, so claims of 500 and a RechnungBetrag of 200
                    // store 300 as BisherigeForderungen.
                    decimal forderungen = rwg.berechneSummeForderungenOhneMwSt(rechnung.SchuelerID, rechnung.RechnungDatum) - rechnung.RechnungBetrag;

                    decimal gesamtrechnungsbetrag = rechnung.RechnungBetrag;

                    if (!ohneBisheriges)
                    {
                        // Example: amount 200, claims 300 and payments 250 give 200 + 300 - 250 =
                        // 250 due. ZuZahlenderBetrag starts from the stored RechnungBetrag, not
                        // from the net position sum built below.
                        gesamtrechnungsbetrag += forderungen - zahlungen;
                    }

                    DsRechnung.RechnungRow resultatG = ds.Rechnung.NewRechnungRow();

                    resultatG.RechnungID = rechnung.RechnungID;
                    resultatG.Rechnungsdatum = rechnung.RechnungDatum.ToShortDateString();
                    resultatG.Anschrift = rechnung.Versandadresse;
                    resultatG.Rechnungsnummer = rechnung.RePraefix + rechnung.RechnungNr;
                    resultatG.Zahlungsbedingung = rechnung.Zahlungsbedingung != null ? rechnung.Zahlungsbedingung.Bezeichnung : "";
                    resultatG.SchuelerName = rechnung.Schueler.Vorname + " " + rechnung.Schueler.Name;
                    resultatG.BisherigeZahlungen = zahlungen;
                    resultatG.BisherigeForderungen = forderungen;
                    // Starts at zero and grows by each position's net Preis in the loops below, so
                    // it ends as the net total of all positions.
                    resultatG.Rechnungsbetrag = 0;
                    resultatG.Rechnungsdatum = rechnung.RechnungDatum.ToShortDateString();
                    resultatG.ZuZahlenderBetrag = gesamtrechnungsbetrag;
                    resultatG.SchuelerNr = rechnung.Schueler.SchuelerNr;

                    if (einzeln)
                    {
                        // Lines are listed by date. Dauer holds raw minutes without a unit, and
                        // both Dauer and Std45 stay unset when a line has no duration.
                        foreach (var item in db.LeistungListe.Include("Leistung").Include("Klasse").Include("MwSt").Where(e => e.RechnungID == id).OrderBy(e => e.Datum))
                        {
                            DsRechnung.PositionenRow resultatP = ds.Positionen.NewPositionenRow();

                            resultatP.PositionID = item.LeistungListeID;
                            resultatP.RechnungID = item.RechnungID.Value;
                            resultatP.Leistung = item.Leistung.LeistungName;
                            resultatP.Datum = item.Datum.ToShortDateString();
                            resultatP.Klasse = item.Klasse != null ? item.Klasse.KlassenBezeichnung : "";
                            if (item.Dauer.HasValue)
                            {
                                resultatP.Dauer = item.Dauer.ToString() ?? "";
                                // Shows whole 45-minute units and the leftover minutes, so 100
                                // minutes give "2 / 10".
                                resultatP.Std45 = (item.Dauer / 45).ToString() + " / " + (item.Dauer % 45).ToString();
                            }
                            resultatP.MwSt = item.MwSt.MwStSatz;
                            if (resultatP.MwSt != 0)
                            {
                                // Gross is converted to net. For example, 119 at 19 % gives 119 /
                                // 119 * 100 = 100. A missing Preis counts as 0, as in the
                                // zero-rate branch.
                                resultatP.Preis = (item.Preis ?? 0) / (100 + item.MwSt.MwStSatz) * 100;
                                resultatG.Rechnungsbetrag += resultatP.Preis;
                            }
                            else
                            {
                                resultatP.Preis = item.Preis ?? 0;
                                resultatG.Rechnungsbetrag += resultatP.Preis;
                            }
                            ds.Positionen.AddPositionenRow(resultatP);
                        }
                    }
                    else
                    {
                        // ToList moves the grouping into memory, where lines are grouped by the
                        // anonymous key of service, class and tax rate ID. Lines without a class
                        // share one group per service and rate.
                        foreach (var item in db.LeistungListe.Include("Leistung").Include("Klasse").Include("MwSt").Where(e => e.RechnungID == id).ToList().GroupBy(e => { return new {e.LeistungID, e.KlasseID, e.MwStID }; }))
                        {
                            // The group's first line supplies the ID, service and class. The key
                            // parts are equal across the group, so only PositionID depends on
                            // which line comes first.
                            LeistungListe l = item.First();
                            DsRechnung.PositionenRow resultatP = ds.Positionen.NewPositionenRow();

                            resultatP.PositionID = l.LeistungListeID;
                            resultatP.RechnungID = l.RechnungID.Value;
                            resultatP.Leistung = (l.Klasse != null ? "Klasse " + l.Klasse.KlassenBezeichnung + " " : "") + l.Leistung.LeistungName;
                            resultatP.Klasse = l.Klasse != null ? l.Klasse.KlassenBezeichnung : "";
                            // Durations are summed with missing ones counted as 0. A sum of 0
                            // leaves Dauer and Std45 unset.
                            int dauer = item.Sum(x => x.Dauer ?? 0);
                            if (dauer != 0)
                            {
                                resultatP.Dauer = dauer.ToString() + " min.";
                                resultatP.Std45 = (dauer / 45).ToString() + " / " + (dauer % 45).ToString();
                            }
                            resultatP.MwSt = l.MwSt.MwStSatz;
                            if (resultatP.MwSt != 0)
                            {
                                // Gross prices are summed before a single conversion to net: two
                                // lines of 59.50 at 19 % give 119, which becomes 100.
                                resultatP.Preis = item.Sum(x => x.Preis ?? 0) / (100 + l.MwSt.MwStSatz) * 100;
                                resultatG.Rechnungsbetrag += resultatP.Preis;
                            }
                            else
                            {
                                resultatP.Preis = item.Sum(x => x.Preis ?? 0);
                                resultatG.Rechnungsbetrag += resultatP.Preis;
                            }
                            ds.Positionen.AddPositionenRow(resultatP);
                        }
                    }
                    // The header is added to its table before the tax rows below name it as their
                    // parent.
                    ds.Rechnung.Rows.Add(resultatG);

                    // Runs as a database query grouped by tax rate entity and yields one entry per
                    // rate, in ascending order. s is the gross sum of that rate's lines, with
                    // missing prices counted as 0.
                    var mwsts = db.LeistungListe.Where(e => e.RechnungID == id)
                        .GroupBy(e => e.MwSt)
                        .Select(g => new
                        {
                            p = g.Select(p => p.MwSt).FirstOrDefault().MwStSatz,
                            s = g.Sum(p => p.Preis ?? 0)
                        }
                        ).OrderBy(x => x.p);

                    foreach (var item in mwsts)
                    {
                        // The third value is the tax contained in the gross sum: s = 119 at p = 19
                        // gives 119 * 19 / 119 = 19.
                        ds.MwSt.AddMwStRow(item.p, item.s, (item.s * item.p) / (item.p + 100), resultatG);
                    }
           
                    // Texts are loaded, and a text row is added, once per invoice, keyed by its
                    // RechnungID.
                    var text = new Texte.Texte(Benutzer).GetText();
                    AddTexteRow(ds, text, rechnung.RechnungID, parameter);
                }
                return ds;
            }
        }
    }
}
