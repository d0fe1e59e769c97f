/*
 * Builds the data set behind a per-student overview of services. For each selected student ID it
 * copies the address into a student row and groups the student's entries that are neither deleted
 * nor dirty into position rows. It then adds one VAT row per rate and works out the invoiced
 * total, the payments so far and the amount still due. With the period flag set in the
 * constructor, entries and payments are limited to the parameter's date range. The shared texts
 * are added once at the end under ID 1, the ParentID of every student row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using lorleRix.Drucken;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.Drucken.Reports.Rechnung;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Logik.Rechnungswesen;

namespace lorleRix.Logik.Drucken
{
    public class Leistungsuebersicht : DruckenBase
    {

        /// <summary>
        /// Set only in the constructor; when true, CreateDataSet reads ZeitraumVon and ZeitraumBis,
        /// so both must then have values or .Value throws.
        /// </summary>
        private bool mMitZeitraum;
        public Leistungsuebersicht(string benutzername, bool mitZeitraum = false)
            : base(benutzername)
        {
            mMitZeitraum = mitZeitraum;
        }


        #region implementierte Methoden
        protected override ReportDocument GetEmptyReportDocument()
        {
            return new lorleRix.Drucken.Reports.Rechnung.Leistungsuebersicht();
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext persist = new FahrschulContext(Benutzername, Fahrschule))
            {
                lorleRix.Drucken.DataSources.Rechnung.DsLeistungsuebersicht ds = new lorleRix.Drucken.DataSources.Rechnung.DsLeistungsuebersicht();

                foreach (int id in parameter.AuswahlDatensaetze)
                {
                    // Single throws if the ID matches no student or more than one.
                    lorleRix.DatenVertrag.Schueler schueler = persist.Schueler.Single(e => e.SchuelerID == id);
                    lorleRix.Drucken.DataSources.Rechnung.DsLeistungsuebersicht.SchuelerRow row = ds.Schueler.NewSchuelerRow();
                    row.Anrede = schueler.Anrede;
                    row.Vorname = schueler.Vorname;
                    row.Name = schueler.Name;
                    row.SchuelerID = schueler.SchuelerID;
                    row.SchuelerNr = schueler.SchuelerNr;
                    row.Strasse = schueler.Strasse;
                    row.PlzOrt = schueler.Plz + " " + schueler.Ort;
                    // 1 is the same ID later passed to AddTexteRow for the shared texts.
                    row.ParentID = 1;
                    decimal summe = 0;

                    // The list is materialised before grouping, so grouping by service, class and
                    // VAT ID runs in memory; each group becomes one position row.
                    var leistungen = persist.LeistungListe
                              .Include("Leistung").Include("Klasse").Include("MwSt")
                              .Where(e => e.SchuelerID == id && !e.Geloescht && !e.Dirty)
                              .ToList()
                              .GroupBy(e => new { e.LeistungID, e.KlasseID, e.MwStID });
                    if (mMitZeitraum)
                    {
                        leistungen = persist.LeistungListe
                                  .Include("Leistung").Include("Klasse").Include("MwSt")
                                  .Where(e => e.SchuelerID == id && !e.Geloescht && !e.Dirty && e.Datum >= parameter.ZeitraumVon.Value && e.Datum <= parameter.ZeitraumBis.Value)
                                  .ToList()
                                  .GroupBy(e => new { e.LeistungID, e.KlasseID, e.MwStID });
                    }

                    foreach (var g in leistungen)
                    {
                        var newRow = ds.Positionen.NewPositionenRow();
                        // Text, class, VAT rate and PositionID come from the group's first entry,
                        // since all entries in a group share service, class and VAT ID.
                        var p = g.First();
                        newRow.PositionID = p.LeistungListeID;
                        newRow.SchuelerID = p.SchuelerID.Value;
                        var bez = p.Klasse!=null? "Klasse " + p.Klasse.KlassenBezeichnung + " ":"";
                        newRow.Leistung = p.Leistung!=null?bez + p.Leistung.LeistungName : bez;
                        newRow.Klasse = p.Klasse != null ? p.Klasse.KlassenBezeichnung : "";
                        // Missing durations count as 0, and when the total is 0, Dauer and Std45
                        // stay unset. Std45 shows whole 45-minute units and leftover minutes, e.g.
                        // 100 min gives "2 / 10".
                        var minuten = g.Sum(x => x.Dauer.GetValueOrDefault());
                        if (minuten != 0)
                        {
                            newRow.Dauer = minuten.ToString() + " min.";
                            newRow.Std45 = (minuten / 45).ToString() + " / " + (minuten % 45).ToString();
                        }
                        newRow.MwSt = p.MwSt != null ? p.MwSt.MwStSatz : decimal.Zero;
                        newRow.Preis = g.Sum(x => x.Preis.GetValueOrDefault());
                        summe += g.Sum(x => x.Preis.GetValueOrDefault());
                        ds.Positionen.AddPositionenRow(newRow);
                    }

                    // Prices are treated as gross, so the VAT share is s*p/(p+100), e.g. 119 at 19
                    // % gives 119*19/119 = 19. This query is not materialised, so Any() and the
                    // loop below each run it.
                    var mwst = persist.LeistungListe
                        .Where(e => e.SchuelerID == id && !e.Geloescht && !e.Dirty && e.MwSt != null)
                        .GroupBy(e => e.MwSt)
                        .Select(g => new { p = g.FirstOrDefault().MwSt.MwStSatz, s = g.Sum(p => p.Preis ?? 0) });
                    if (mMitZeitraum)
                    {
                        mwst = persist.LeistungListe
                            .Where(e => e.SchuelerID == id && !e.Geloescht && !e.Dirty && e.MwSt != null && e.Datum >= parameter.ZeitraumVon.Value && e.Datum <= parameter.ZeitraumBis.Value)
                            .GroupBy(e => e.MwSt)
                            .Select(g => new { p = g.FirstOrDefault().MwSt.MwStSatz, s = g.Sum(p => p.Preis ?? 0) });
                    }
                    if (mwst.Any())
                    {
                        foreach (var m in mwst.OrderBy(x => x.p))
                        {
                            ds.MwSt.AddMwStRow(m.p, m.s, m.s * m.p / (m.p + 100), row);
                        }

                    }
                    else
                    {
                        // With no VAT-bearing entries a zero row is still added, so the student
                        // always gets one VAT line.
                        ds.MwSt.AddMwStRow(decimal.Zero, decimal.Zero, decimal.Zero, row);
                    }

                    Rechnungswesen.Rechnungswesen wesen = new Rechnungswesen.Rechnungswesen(Benutzer);
                    DateTime bis = DateTime.Today;
                    decimal summeZahlungenVorher = 0;
                    // Without a period, payments are counted up to today. With one, payments
                    // before ZeitraumVon are subtracted, leaving only those inside the period.
                    if (mMitZeitraum)
                    {
                        bis = parameter.ZeitraumBis.Value;
                        summeZahlungenVorher = wesen.berechneSummeZahlungen(schueler.SchuelerID, parameter.ZeitraumVon.Value);
                    }
                    decimal bisher = wesen.berechneSummeZahlungen(schueler.SchuelerID, bis) - summeZahlungenVorher;
                    // This is negative when payments exceed the invoiced sum.
                    decimal zuzahlen = summe - bisher;
                    row.Rechnungsbetrag = summe;
                    row.BisherigeZahlungen = bisher;
                    row.ZuZahlenderBetrag = zuzahlen;

                    // The student row is added only after its VAT rows were linked to it above.
                    ds.Schueler.AddSchuelerRow(row);
                }

                var texte = new lorleRix.Logik.Texte.Texte(Benutzer).GetText();
                AddTexteRow(ds, texte, 1, parameter);

                return ds;
            }
        }


        #endregion
    }
}
