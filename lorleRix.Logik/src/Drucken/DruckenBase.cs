/*
 * Builds Crystal Reports documents and PDF exports for the print functions. Each subclass supplies
 * an empty report and a DataSet built from a DruckParameter. CreateReport then adjusts the
 * report's formatting with ReportBearbeiten and binds the data, and CreatePdf exports the result
 * to a byte array. The static CreateDruckLogik factory turns a report ID string into the matching
 * subclass, configured with a report object and flags. AddTexteRow lets subclasses fill the shared
 * "Texte" table with letterhead, footer and sender texts, and it sets optional columns only where
 * the DataSet schema has them.
 */
using lorleRix.DatenVertrag;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.Drucken.Reports.Rechnung;
using lorleRix.Drucken.DataSources.Rechnung;
using System.IO;
using System;
using System.Data;

namespace lorleRix.Logik.Drucken
{
    using Reports = lorleRix.Drucken.Reports;
    /// <summary>
    /// Abstract base for one printable report. A caller gets an instance from CreateDruckLogik and
    /// then calls CreateReport or CreatePdf; the subclass decides the report layout and the data
    /// through the two abstract hooks.
    /// </summary>
    public abstract class DruckenBase : LogikBase
    {
        /// <summary>
        /// First hook called by CreateReport. The document it returns is the one that gets
        /// formatted and bound, and CreatePdf disposes that same document after exporting it.
        /// </summary>
        protected abstract ReportDocument GetEmptyReportDocument();
        /// <summary>
        /// Second hook, called after the empty report has been fetched. CreateReport accepts null
        /// and then skips binding. For a RechnungEinzel report the result must be a DsRechnung,
        /// because ReportBearbeiten casts it to that type.
        /// </summary>
        protected abstract DataSet CreateDataSet(DruckParameter parameter);

        /// <summary>
        /// Only forwards the user name to LogikBase; the shown code keeps no state of its own.
        /// </summary>
        public DruckenBase(String benutzername)
            : base(benutzername)
        {

        }

        /// <summary>
        /// Combines the two hooks in a fixed order: get the report, build the data, apply the
        /// data-dependent formatting, then bind the data. The returned document is still open, and
        /// disposing it is up to the caller.
        /// </summary>
        public ReportDocument CreateReport(DruckParameter parameter)
        {
            ReportDocument report = GetEmptyReportDocument();
            DataSet ds = CreateDataSet(parameter);
            // Runs before SetDataSource and receives the DataSet even when it is null. Only
            // RechnungEinzel reports are changed here.
            ReportBearbeiten(report, ds);
            // A null DataSet leaves the report without a data source set by this method, so
            // reports that need no data can still be produced.
            if (ds != null)
            {
                report.SetDataSource(ds);
            }
            return report;
        }
        /// <summary>
        /// Produces the finished PDF as bytes. It goes through CreateReport, so it uses the same
        /// hooks and the same cancellation formatting, and it disposes the report before returning,
        /// so nothing from the report outlives the call.
        /// </summary>
        public byte[] CreatePdf(DruckParameter parameter)
        {
            ReportDocument report = CreateReport(parameter);
            // Exports the whole bound report in PDF format to a stream supplied by Crystal
            // Reports.
            Stream stream = report.ExportToStream(ExportFormatType.PortableDocFormat);
            MemoryStream ms = new MemoryStream();
            // Copies the export into memory so that the bytes are still available after the report
            // is disposed on the next line.
            stream.CopyTo(ms);
            // Disposal comes after the copy; disposing first would leave nothing to read from the
            // export.
            report.Dispose();
            // ToArray returns every byte written to the MemoryStream, whatever the stream
            // position, so the PDF does not need to be rewound before it is returned.
            return ms.ToArray();
        }

        /// <summary>
        /// Appends one row to the DataSet's "Texte" table from a Text object. The table must exist
        /// under exactly that name; otherwise the collection lookup returns null and NewRow fails.
        /// Every column assigned directly below must also exist, or the DataRow indexer throws.
        /// Only OrtDatum and AbsenderBlock are optional.
        /// </summary>
        protected void AddTexteRow(DataSet dataSet, Text t, int parentID, DruckParameter parameter)
        {
            DataTable table = dataSet.Tables["Texte"];
            DataRow row = table.NewRow();
            // The same parentID goes into both TextID and ParentID, so the text row carries the
            // identifier of the record it belongs to in both columns.
            row["TextID"] = parentID;
            row["FSKennziffer"] = t.FSKennziffer;
            row["Steuernummer"] = t.Steuernummer;
            row["Logo"] = t.Logo;
            row["Kopf_1"] = t.Kopf_1;
            row["Kopf_2"] = t.Kopf_2;
            row["Kopf_3"] = t.Kopf_3;
            row["Kopf_4"] = t.Kopf_4;
            row["Kopf_5"] = t.Kopf_5;
            row["Kopf_6"] = t.Kopf_6;
            row["Kopf_7"] = t.Kopf_7;
            row["Kopf_8"] = t.Kopf_8;
            row["Agb"] = t.Agb;
            row["Ausbildungsauftrag"] = t.Ausbildungsauftrag;
            row["RechnungFuss"] = t.RechnungFuss;
            row["Teilrechnung"] = t.Teilrechnung;
            row["Gesamtrechnung"] = t.Gesamtrechnung;
            row["GesamtrechnungSepaMandat"] = t.GesamtrechnungSepaMandat;
            // The dunning columns use an underscore before the digit while the Text properties do
            // not, so MahnungKopf1 maps to MahnungKopf_1, and the same holds for the footers.
            row["MahnungKopf_1"] = t.MahnungKopf1;
            row["MahnungKopf_2"] = t.MahnungKopf2;
            row["MahnungKopf_3"] = t.MahnungKopf3;
            row["MahnungFuss_1"] = t.MahnungFuss1;
            row["MahnungFuss_2"] = t.MahnungFuss2;
            row["MahnungFuss_3"] = t.MahnungFuss3;
            row["ParentID"] = parentID;
            // Builds a one-line sender string from four fields joined by " - ". For example,
            // Fahrschule "A", Strasse "B", Plz "12" and Ort "C" give "A - B - 12 C". A null part
            // interpolates as an empty string.
            row["Absender"] = $"{t.Fahrschule} - {t.Strasse} - {t.Plz} {t.Ort}";
            // The place-and-date line is written only when a print date was given. It uses the
            // current culture's short date format, giving "Ort, den " followed by the short date.
            // Without a print date, the column keeps its default.
            if (parameter.Druckdatum.HasValue) {
                TrySet(row, "OrtDatum", $"{t.Ort}, den {parameter.Druckdatum.Value.ToShortDateString()}");
            }
            // Sender block as HTML-style markup: the driving school name in bold in the first
            // paragraph, the street in the second, and postal code with city in the third. Like
            // OrtDatum, it is written only if the schema has the column.
            TrySet(row, "AbsenderBlock", $"<p><b>{t.Fahrschule}</b></p><p>{t.Strasse}</p><p>{t.Plz} {t.Ort}</p>");
            // The row joins the table only after every column has been assigned, so a failure
            // above leaves the table unchanged.
            table.Rows.Add(row);
        }
        /// <summary>
        /// Writes a column only if the row's table defines it, and otherwise ignores the value
        /// without an error. This lets one AddTexteRow serve DataSet schemas that differ in these
        /// optional columns.
        /// </summary>
        private void TrySet(DataRow row, String column, String value)
        {
            if(row.Table.Columns.Contains(column))
            {
                row[column] = value;
            }
        }



        /// <summary>
        /// Maps a report ID to a newly created logic object, usually with a new report instance.
        /// Matching is an exact, case-sensitive string comparison, so spelling, spaces and umlauts
        /// must agree with the keys below. Several keys share one logic class and differ only in
        /// the report object or the constructor flags. An unknown ID ends in
        /// NotImplementedException.
        /// </summary>
        public static DruckenBase CreateDruckLogik(string benutzername, string reportID)
        {
            switch (reportID)
            {
                case "AntragPersonenbeförderungschein":
                    return new SchuelerTexte(benutzername, new Reports.Ausbildung.AntragPersonenbeförderungschein());
                case "AntragZurTeilnahmeAmModellBegleitetesFahrenMit17Jahre":
                    // The two BF17 application forms use Ausbildung with its flag set to false;
                    // the three certificate keys that follow use the same class with true.
                    return new Ausbildung(benutzername, new Reports.Ausbildung.AntragZurTeilnahmeAmModellBegleitetesFahrenMit17Jahre(), false);
                case "AnlageZumAntragZurTeilnahmeAmModellBegleitetesFahrenAb17Jahre":
                    return new Ausbildung(benutzername, new Reports.Ausbildung.AnlageZumAntragZurTeilnahmeAmModellBegleitetesFahrenAb17Jahre(), false);
                case "Ausbildungsauftrag":
                    return new Auftrag(benutzername, new Reports.Ausbildung.Ausbildungsauftrag());
                case "AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen1":
                    return new Ausbildung(benutzername, new Reports.Ausbildung.AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen1(), true);
                case "AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen2":
                    return new Ausbildung(benutzername, new Reports.Ausbildung.AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen2(), true);
                case "AusbildungsbescheinigungFürDenTheoretischenMindestunterricht":
                    return new Ausbildung(benutzername, new Reports.Ausbildung.AusbildungsbescheinigungFürDenTheoretischenMindestunterricht(), true);
                case "AusbildungsbescheinigungMofa":
                    return new Ausbildungsbescheinigung(benutzername, new Reports.Ausbildung.AusbildungsbescheinigungMofa());
                case "Ausbildungsbescheinigung2018":
                    return new Ausbildungsbescheinigung(benutzername, new Reports.Ausbildung.Ausbildungsbescheinigung2018());
                case "Fahrschulwechsel":
                    return new Fahrschulwechsel(benutzername, new Reports.Ausbildung.Fahrschulwechsel());
                case "PrüfbescheinigungZumBegleitetenFahrenAb17Jahre":
                    return new Ausbildungsbescheinigung(benutzername, new Reports.Ausbildung.PrüfbescheinigungZumBegleitetenFahrenAb17Jahre());
                // The key and the report class are both spelled "Prüfprotkoll", and callers must
                // send exactly this spelling.
                case "Prüfprotkoll":
                    return new Ausbildungsbescheinigung(benutzername, new Reports.Ausbildung.Prüfprotkoll());
                case "AusbildungsnachweisFürKlasse2018":
                    // The three numbers are passed to the constructor unchanged and differ between
                    // form versions: the 2020 keys all use 14, 8, 31 and the 2022 key uses 17, 7,
                    // 45.
                    return new Ausbildungsnachweis(benutzername, new Reports.Ausbildung.Ausbildungsnachweis2018(), 18, 8, 45, false);
                case "AusbildungsnachweisFürKlasse2020":
                    return new Ausbildungsnachweis(benutzername, new Reports.Ausbildung.Ausbildungsnachweis2020(), 14, 8, 31, false);
                case "AusbildungsnachweisFürKlasse2020MitZsmFsg":
                    // Same report and numbers as the plain 2020 variant, but handled by the
                    // AusbildungsnachweisMitZsmFsg subclass instead.
                    return new AusbildungsnachweisMitZsmFsg(benutzername, new Reports.Ausbildung.Ausbildungsnachweis2020(), 14, 8, 31, false);
                case "AusbildungsnachweisFürKlasse2020nurPflichtfelder":
                    // Differs from the plain 2020 key only in the final flag, which is true here.
                    return new Ausbildungsnachweis(benutzername, new Reports.Ausbildung.Ausbildungsnachweis2020(), 14, 8, 31, true);
                case "AusbildungsnachweisFürKlasse2022":
                    return new Ausbildungsnachweis(benutzername, new Reports.Ausbildung.Ausbildungsnachweis2022(), 17, 7, 45, false);
                case "TeilnahmebescheinigungB196ZurVorlageBeiDerFahrerlaubnisbehoerde":
                    return new TeilnahmebescheinigungB196Fahrerlaubnisbehoerde(benutzername, new Reports.Ausbildung.TeilnahmebescheinigungB196ZurVorlageBeiDerFahrerlaubnisbehoerde());
                case "TeilnahmebescheinigungB197ZurVorlageBeiDerFahrerlaubnisbehoerde":
                    return new TeilnahmebescheinigungB197Fahrerlaubnisbehoerde(benutzername, new Reports.Ausbildung.TeilnahmebescheinigungB197ZurVorlageBeiDerFahrerlaubnisbehoerde());
                case "TeilnahmebescheinigungZurVorlageBeiDerFahrerlaubnisbehoerde":
                    // The generic participation certificate reuses the B196 logic class with its
                    // own report object.
                    return new TeilnahmebescheinigungB196Fahrerlaubnisbehoerde(benutzername, new Reports.Ausbildung.TeilnahmebescheinigungZurVorlageBeiDerFahrerlaubnisbehoerde());
                case "Preisaushang":
                    return new Preisaushang(benutzername, new Reports.Ausbildung.Preisaushang());
                case "Preisaushang2018":
                    return new Preisaushang(benutzername, new Reports.Ausbildung.Preisaushang2018());
                case "BescheinigungPraktAMABCTBestandenMinimum":
                    // These "Minimum" and "Kopf" keys reuse the certificate report classes from
                    // the three earlier certificate keys, but pass false. The two Kopf keys also
                    // pass an extra true argument, so the output differs only through the
                    // Ausbildung constructor.
                    return new Ausbildung(benutzername, new Reports.Ausbildung.AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen1(), false);
                case "BescheinigungPraktDBestandenMinimum":
                    return new Ausbildung(benutzername, new Reports.Ausbildung.AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen2(), false);
                case "BescheinigungTheoUnterrichtBestandenMinimum":
                    return new Ausbildung(benutzername, new Reports.Ausbildung.AusbildungsbescheinigungFürDenTheoretischenMindestunterricht(), false);
                case "BescheinigungPraktischKopf":
                    return new Ausbildung(benutzername, new Reports.Ausbildung.AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen1(), false, true);
                case "BescheinigungTheorieKopf":
                    return new Ausbildung(benutzername, new Reports.Ausbildung.AusbildungsbescheinigungFürDenTheoretischenMindestunterricht(), false, true);
                // This key is spelled differently from both the report class and the non-blank key
                // above, and it is matched only as written here.
                case "AntragPersonenbeföerderungsscheinBlanko":
                    // Each blank form is served either by NoDataSetHelper or by TexteHelper, and
                    // which one a form gets is fixed in this switch.
                    return new NoDataSetHelper(benutzername, new Reports.Blankoformulare.AntragPersonenbeförderungscheinBlanko());
                case "AnlageZumAntragZurTeilnahmeAmModellBegleitetesFahrenAb17JahreBlanko":
                    return new NoDataSetHelper(benutzername, new Reports.Blankoformulare.AnlageZumAntragZurTeilnahmeAmModellBegleitetesFahrenAb17Jahre1Blanko());
                case "AntragZurTeilnahmeAmModellBegleitetesFahrenMit17JahreBlanko":
                    return new NoDataSetHelper(benutzername, new Reports.Blankoformulare.AntragZurTeilnahmeAmModellBegleitetesFahrenMit17JahreBlanko());
                case "AnwesenheitslisteBlanko":
                    return new TexteHelper(benutzername, new Reports.Blankoformulare.AnwesenheitslisteBlanko());
                case "AnwesenheitslisteNummeriertBlanko":
                    return new TexteHelper(benutzername, new Reports.Blankoformulare.AnwesenheitslisteNummeriertBlanko());
                case "Ausbildungsbescheinigung_mofaBlanko":
                    return new TexteHelper(benutzername, new Reports.Blankoformulare.Ausbildungsbescheinigung_mofaBlanko());
                case "Ausbildungsbescheinigung2018Blanko":
                    return new TexteHelper(benutzername, new Reports.Blankoformulare.Ausbildungsbescheinigung2018Blanko());
                case "AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen1Blanko":
                    return new TexteHelper(benutzername, new Reports.Blankoformulare.AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen1Blanko());
                case "AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen2Blanko":
                    return new TexteHelper(benutzername, new Reports.Blankoformulare.AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen2Blanko());
                case "AusbildungsbescheinigungFürDenTheoretischenMindestunterrichtBlanko":
                    return new TexteHelper(benutzername, new Reports.Blankoformulare.AusbildungsbescheinigungFürDenTheoretischenMindestunterrichtBlanko());
                case "AusbildungsnachweisFürKlasseBlanko2018":
                    // The blank proof-of-training keys use report classes from the Ausbildung
                    // namespace with the same numbers as their filled counterparts; there is no
                    // blank key for the 2022 form.
                    return new AusbildungsnachweisBlanko(benutzername, new Reports.Ausbildung.Ausbildungsnachweis2018(), 18, 8, 45);
                case "AusbildungsnachweisFürKlasseBlanko2020":
                    return new AusbildungsnachweisBlanko(benutzername, new Reports.Ausbildung.Ausbildungsnachweis2020(), 14, 8, 31);
                case "ErfassungsbogenBlanko":
                    return new TexteHelper(benutzername, new Reports.Blankoformulare.ErfassungsbogenBlanko());
                case "GesundheitsfragebogenBlanko":
                    return new NoDataSetHelper(benutzername, new Reports.Blankoformulare.GesundheitsfragebogenBlanko());
                case "PreisaushangBlanko":
                    return new NoDataSetHelper(benutzername, new Reports.Blankoformulare.PreisaushangBlanko());
                case "Preisaushang2018Blanko":
                    return new NoDataSetHelper(benutzername, new Reports.Blankoformulare.Preisaushang2018Blanko());
                case "PrüfbescheinigungZumBegleitetenFahrenAb17JahreBlanko":
                    return new NoDataSetHelper(benutzername, new Reports.Blankoformulare.PrüfbescheinigungZumBegleitetenFahrenAb17JahreBlanko());
                case "PrüfprotkollBlanko":
                    return new NoDataSetHelper(benutzername, new Reports.Blankoformulare.PrüfprotkollBlanko());
                case "TagesnachweisDesFahrlehrersGroßBlanko":
                    return new TexteHelper(benutzername, new Reports.Blankoformulare.TagesnachweisDesFahrlehrersGroßBlanko());
                case "Teilnahmebescheinigung_asfBlanko":
                    return new NoDataSetHelper(benutzername, new Reports.Blankoformulare.Teilnahmebescheinigung_asfBlanko());
                case "Teilnahmebescheinigung_fesBlanko":
                    return new NoDataSetHelper(benutzername, new Reports.Blankoformulare.Teilnahmebescheinigung_fesBlanko());
                case "Vertrag_asfBlanko":
                    return new NoDataSetHelper(benutzername, new Reports.Blankoformulare.Vertrag_asfBlanko());
                case "Vertrag_fesBlanko":
                    return new NoDataSetHelper(benutzername, new Reports.Blankoformulare.Vertrag_fesBlanko());
                case "TeilnahmebescheinigungB197ZurVorlageBeiDerFahrerlaubnisbehoerde_Blanko":
                    return new NoDataSetHelper(benutzername, new Reports.Blankoformulare.TeilnahmebescheinigungB197ZurVorlageBeiDerFahrerlaubnisbehoerde_Blanko());
                case "BuchungEinzeln":
                    // BuchungEinzeln and KassenbuchEinzeln pass the same two flags and differ only
                    // in that this key supplies a report object, while the Kassenbuch keys below
                    // use the constructor without one.
                    return new Kassenbuch(benutzername, true, true, new Reports.Buchhaltung.BuchungEinzeln());
                case "EinnahmenUeberschussRechnung":
                    // The income-surplus statement is produced by the Umsatzsteuervoranmeldung
                    // logic class with its own report.
                    return new Umsatzsteuervoranmeldung(benutzername, new Reports.Buchhaltung.EinnahmenUeberschussRechnung());
                case "Fahrlehrerabrechnung":
                    return new Fahrlehrerabrechnung(benutzername, new Reports.Buchhaltung.Fahrlehrerabrechnung());
                case "KassenbuchEinzeln":
                    return new Kassenbuch(benutzername, true, true);
                case "KassenbuchGruppiert":
                    return new Kassenbuch(benutzername, false, false);
                case "KassenbuchGruppiertProTag":
                    return new Kassenbuch(benutzername, false, true);
                case "OffenePostenliste":
                    // No report object is passed here or for OffeneRechnungen, so the report comes
                    // from inside the subclass.
                    return new OffenePostenliste(benutzername);
                case "OffeneRechnungen":
                    return new OffeneRechnungen(benutzername);
                case "Umsatzsteuervoranmeldung":
                    return new Umsatzsteuervoranmeldung(benutzername, new Reports.Buchhaltung.Umsatzsteuervoranmeldung());
                case "EinnahmenabgleichUebersicht":
                    return new Einnahmenabgleichuebersicht(benutzername, new Reports.Buchhaltung.Einnahmenabgleichuebersicht());
                case "Kontendefinitionen":
                    return new Kontendefinition(benutzername, new Reports.Buchhaltung.Kontendefinition());
                case "AlleineOffenePostenliste":
                    return new AlleineOffenePostenliste(benutzername);
                case "TagesnachweisDesFahrlehrersGroß":
                    // The large daily record uses the Leistungsliste logic class with its own
                    // report.
                    return new Leistungsliste(benutzername, new Reports.Fahrlehrerdaten.TagesnachweisDesFahrlehrersGroß());
                case "Fahrzeugauslastung":
                    return new Fahrzeugauslastung(benutzername, new Reports.Fahrlehrerdaten.Fahrzeugauslastung());
                case "Datenblatt":
                    return new Datenblatt(benutzername, new Reports.Fahrlehrerdaten.Datenblatt());
                case "Fahrzeugliste":
                    return new Fahrzeugliste(benutzername, new Reports.Fahrlehrerdaten.Fahrzeugliste());
                case "Filialliste":
                    return new Filialliste(benutzername, new Reports.Fahrlehrerdaten.Filialliste());
                case "ErfolgsquotePraktisch":
                    // In every PruefungserfolgeQuotenAbsolut case, the flag is true for the
                    // practical reports and false for the theory reports.
                    return new PruefungserfolgeQuotenAbsolut(benutzername, new Reports.Fahrlehrerdaten.ErfolgsquotePraktisch(), true);
                case "ErfolgsquotePraktischKlassen":
                    return new PruefungserfolgeQuotenAbsolut(benutzername, new Reports.Fahrlehrerdaten.ErfolgsquotePraktischKlassen(), true);
                case "ErfolgsquoteTheorie":
                    return new PruefungserfolgeQuotenAbsolut(benutzername, new Reports.Fahrlehrerdaten.ErfolgsquoteTheorie(), false);
                case "ErfolgsquoteTheorieKlassen":
                    return new PruefungserfolgeQuotenAbsolut(benutzername, new Reports.Fahrlehrerdaten.ErfolgsquoteTheorieKlassen(), false);
                case "Arbeitszeit":
                    return new Arbeitszeit(benutzername, new Reports.Fahrlehrerdaten.Arbeitszeit());
                case "Leistungsliste":
                    return new Leistungsliste(benutzername, new Reports.Fahrlehrerdaten.Leistungsliste());
                case "Lohnabrechnung":
                    return new Lohnabrechnung(benutzername, new Reports.Fahrlehrerdaten.Lohnabrechnung());
                case "Einverstaendniserklaerung":
                    return new Fahrschueler(benutzername, new Reports.Fahrschuelerdaten.Einverstaendniserklaerung());
                case "KontoauszugSchueler":
                    // The Saldo keys pass the same arguments as their non-Saldo counterparts
                    // (true, true for the full statement and false, false for the short one), so
                    // each pair builds identical logic objects.
                    return new KontoauszugSchueler(benutzername, new Reports.Fahrschuelerdaten.KontoauszugSchueler(), true, true);
                case "KontoauszugSchuelerKurzfassung":
                    return new KontoauszugSchueler(benutzername, new Reports.Fahrschuelerdaten.KontoauszugSchueler(), false, false);
                case "KontoauszugSchuelerSaldo":
                    return new KontoauszugSchueler(benutzername, new Reports.Fahrschuelerdaten.KontoauszugSchueler(), true, true);
                case "KontoauszugSchuelerKurzfassungSaldo":
                    return new KontoauszugSchueler(benutzername, new Reports.Fahrschuelerdaten.KontoauszugSchueler(), false, false);
                case "Diagrammkarte":
                    return new Diagrammkarte(benutzername, new Reports.Fahrschuelerdaten.Diagrammkarte());
                case "FahrschuelerDatenblatt":
                    return new FahrschuelerDatenblatt(benutzername, new Reports.Fahrschuelerdaten.FahrschuelerDatenblatt());
                case "Einzugsermaechtigung":
                    return new Einzugsermaechtigung(benutzername, new Reports.Fahrschuelerdaten.Einzugsermaechtigung());
                case "DokumentCheckliste":
                    return new DokumentCheckliste(benutzername, new Reports.Fahrschuelerdaten.DokumentCheckliste());
                case "Entschuldigungsschreiben":
                    return new Entschuldigungsschreiben(benutzername, new Reports.Prüfung.Entschuldigungsschreiben());
                case "BescheinigungMofaPruefung":
                    // The moped exam certificate reuses the Ausbildungsbescheinigung logic class.
                    return new Ausbildungsbescheinigung(benutzername, new Reports.Prüfung.BescheinigungMofaPruefung());
                case "BewerberlisteTheorie":
                    return new Bewerberliste(benutzername, new Reports.Prüfung.BewerberlisteTheorie());
                case "BewerberlistePraxis":
                    return new Bewerberliste(benutzername, new Reports.Prüfung.BewerberlistePraxis());
                case "PruefungslisteNachLehrern":
                    // The two exam lists share a logic class; the flag is true for the list by
                    // teachers and false for the list by date.
                    return new Pruefungsliste(benutzername, new Reports.Prüfung.PruefungslisteNachLehrern(), true);
                case "PruefungslisteNachDatum":
                    return new Pruefungsliste(benutzername, new Reports.Prüfung.PruefungslisteNachDatum(), false);
                case "Pruefungsprotokoll":
                    return new NoDataSetHelper(benutzername, new Reports.Prüfung.Pruefungsprotokoll());
                case "TechnischePruefstelle":
                    return new Bewerberliste(benutzername, new Reports.Prüfung.TechnischePruefstelle());
                case "Leistungsuebersicht":
                    // Both overviews use the same class without a report object; only the flag
                    // differs, and it is true for the Zeitraum key.
                    return new Leistungsuebersicht(benutzername, false);
                case "LeistungsuebersichtZeitraum":
                    return new Leistungsuebersicht(benutzername, true);
                case "RechnungEinzeln":
                    // The three Rechnung flags follow the keys: the first is true only for
                    // Einzeln, the second only for NachKlasse, the third only for OhneBisheriges.
                    // For example, RechnungEinzelnNachKlasse gives true, true, false.
                    return new Rechnung(benutzername, true, false, false);
                case "RechnungGruppiert":
                    return new Rechnung(benutzername, false, false, false);
                case "Mahnung":
                    return new MahnungHelper(benutzername, new Reports.Mahnung.Mahnung());
                case "RechnungEinzelnOhneMwSt":
                    // RechnungOhneMwSt takes two flags: the first is true for Einzeln and the
                    // second for OhneBisheriges.
                    return new RechnungOhneMwSt(benutzername, true, false);
                case "RechnungGruppiertOhneMwSt":
                    return new RechnungOhneMwSt(benutzername, false, false);
                case "RechnungEinzelnNachKlasse":
                    return new Rechnung(benutzername, true, true, false);
                case "RechnungGruppiertNachKlasse":
                    return new Rechnung(benutzername, false, true, false);
                case "RechnungEinzelnOhneBisheriges":
                    return new Rechnung(benutzername, true, false, true);
                case "RechnungGruppiertOhneBisheriges":
                    return new Rechnung(benutzername, false, false, true);
                case "RechnungEinzelnOhneMwStOhneBisheriges":
                    return new RechnungOhneMwSt(benutzername, true, true);
                case "RechnungGruppiertOhneMwStOhneBisheriges":
                    return new RechnungOhneMwSt(benutzername, false, true);
                case "AnzahlTheoUnterrichte":
                    return new AnzahlTheorieUnterrichte(benutzername, new Reports.Theorie.AnzahlTheorieUnterrichte());
                case "Erinnerungsschreiben":
                    return new Erinnerung(benutzername, new Reports.Theorie.Erinnerungsschreiben());
                case "TheorieAnwesenheitsliste":
                    return new TheorieHelper(benutzername, new Reports.Theorie.TheorieAnwesenheitsliste());
                case "Theoriethemenliste":
                    return new Theoriethemenliste(benutzername);
                case "Unterrichtsnachweis":
                    return new Unterrichtsnachweis(benutzername, new Reports.Theorie.Unterrichtsnachweis());
                case "Kursanmeldung":
                    // Registration and cancellation share one logic class; true goes with
                    // Kursanmeldung and false with Kursabmeldung.
                    return new SeminarAnAbmeldung(benutzername, new Reports.Seminare.Kursanmeldung(), true);
                case "Kursabmeldung":
                    return new SeminarAnAbmeldung(benutzername, new Reports.Seminare.Kursabmeldung(), false);
                case "ASFVertrag":
                    return new SeminarVertrag(benutzername, new Reports.Seminare.ASFVertrag());
                case "FESVertrag":
                    return new SeminarVertrag(benutzername, new Reports.Seminare.FESVertrag());
                case "FESTeilnahmebescheinigung":
                    // The Seminarart value passed matches the seminar type of the report, FES here
                    // and ASF below.
                    return new SeminarTeilnahmebescheinigung(benutzername, new Reports.Seminare.TeilnahmebescheinigungFES(), Seminarart.FES);
                case "ASFTeilnahmebescheinigung":
                    return new SeminarTeilnahmebescheinigung(benutzername, new Reports.Seminare.TeilnahmebescheinigungASF(), Seminarart.ASF);
                case "Textverarbeitung":
                    return new Textverarbeitung(benutzername, new Reports.Textverarbeitung.Textverarbeitung());
                case "AGB":
                    return new TexteHelper(benutzername, new Reports.AGB.AGB());
                case "Terminauflistung":
                    return new Terminplanung(benutzername, new Reports.Terminplanung.Terminauflistung());
                case "Anmeldestatistik":
                    return new Anmeldestatistik(benutzername, new Reports.Statistik.Anmeldestatistik());
                case "Ausbildungsstatus":
                    return new Ausbildungsstatus(benutzername, new Reports.Statistik.Ausbildungsstatus());
                // These statistics keys contain spaces and umlauts and must arrive exactly in this
                // form.
                case "Prüfungserfolge praktisch absolut":
                    return new PruefungserfolgeQuotenAbsolut(benutzername, new Reports.Statistik.PruefungserfolgePraktischAbsolut(), true);
                case "Prüfungserfolge theoretisch absolut":
                    return new PruefungserfolgeQuotenAbsolut(benutzername, new Reports.Statistik.PruefungserfolgeTheoretischAbsolut(), false);
                case "Prüfungsübersicht praktisch Lehrer":
                    // The teacher overview report class is shared by the two keys below; only the
                    // practical or theory flag differs.
                    return new PruefungserfolgeQuotenAbsolut(benutzername, new Reports.Statistik.PruefungsuebersichtLehrer(), true);
                case "Prüfungsübersicht theoretisch unterteilt nach Lehrer":
                    return new PruefungserfolgeQuotenAbsolut(benutzername, new Reports.Statistik.PruefungsuebersichtLehrer(), false);
                case "SchuelerlisteKlasse":
                    // The class and branch lists pass an empty string, while the two Schuelerliste
                    // keys share one report class and differ only in the string they pass.
                    return new Schuelerliste(benutzername, new Reports.Statistik.SchuelerlisteKlasse(), "");
                case "SchuelerlisteFiliale":
                    return new Schuelerliste(benutzername, new Reports.Statistik.SchuelerlisteFiliale(), "");
                case "SchuelerlisteNachname":
                    return new Schuelerliste(benutzername, new Reports.Statistik.Schuelerliste(), "NACHNAME");
                case "SchuelerlisteAnmeldedatum":
                    return new Schuelerliste(benutzername, new Reports.Statistik.Schuelerliste(), "ANMELDEDATUM");
                case "GutscheinCar1":
                    // Each voucher key passes its report class together with a lower-case name
                    // identical to that class name.
                    return new Gutschein(benutzername, new Reports.Gutschein.car1(), "car1");
                case "GutscheinCar2":
                    return new Gutschein(benutzername, new Reports.Gutschein.car2(), "car2");
                case "GutscheinCar3":
                    return new Gutschein(benutzername, new Reports.Gutschein.car3(), "car3");
                case "GutscheinBike1":
                    return new Gutschein(benutzername, new Reports.Gutschein.bike1(), "bike1");
                
                // Every unmatched ID ends here, and the exception message names the ID that was
                // requested.
                default:
                    throw new NotImplementedException("Drucklogik nicht gefunden: " + reportID);
            }
        }


        /// <summary>
        /// Applies data-dependent formatting before binding, and only to reports whose runtime type
        /// is exactly RechnungEinzel; all other reports pass through unchanged. If any invoice row
        /// is marked cancelled, the text object named "Storniert" in the first group header is made
        /// visible.
        /// </summary>
        public void ReportBearbeiten(ReportDocument doc, DataSet ds)
        {
            // Starts false and can only switch to true, so one cancelled row is enough.
            Boolean isStorniert = false;
            // This is an exact type comparison, so a class derived from RechnungEinzel would not
            // be matched here.
            if (doc.GetType() == typeof(RechnungEinzel))
            {
                // Casts the DataSet to DsRechnung, which throws for any other DataSet type. The
                // loop does not stop at the first hit; for example, rows with Storniert false,
                // true, false still end with isStorniert true.
                foreach (DsRechnung.RechnungRow rechnungRow in ((DsRechnung)ds).Rechnung.Rows)
                {
                    if (rechnungRow.Storniert)
                    {
                        isStorniert = true;
                    }
                }

                // Only the objects of GroupHeaderSection1 are searched, so a "Storniert" object in
                // any other section is not affected.
                foreach (Object obj in ((RechnungEinzel)doc).GroupHeaderSection1.ReportObjects)
                {
                    // The type check is exact, and objects of any other type are skipped before
                    // the cast.
                    if (obj.GetType() == typeof(TextObject))
                    {
                        TextObject textObject = (TextObject)obj;
                        // The object is identified only by its name in the report design.
                        if (textObject.Name == "Storniert")
                        {
                            // Suppression is only ever turned off. When no row is cancelled, the
                            // object keeps whatever suppression setting the report design gives
                            // it.
                            if (isStorniert)
                            {
                                //Rechnung ist storniert, somit umrandung von storniert hinzufügen
                                textObject.ObjectFormat.EnableSuppress = false;
                            }
                        }
                    }
                }
            }
        }
    }
}
