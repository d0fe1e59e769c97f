/*
 * Builds the data set for an instructor data sheet: for each selected instructor ID it loads the
 * instructor with their class assignments and writes one Fahrlehrer row of personal, tax, bank and
 * licence data as display strings. Each row is followed by a Texte row keyed by the instructor ID.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Drucken;
using lorleRix.Drucken.DataSources.DsFahrlehrer;
using System;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
    internal class Datenblatt : DruckenBase
    {
        CrystalDecisions.CrystalReports.Engine.ReportDocument doc;

        public Datenblatt(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc)
            : base(benutzername)
        {
            this.doc = doc;
        }

        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
        {
            return doc;
        }

        protected override DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(this.Benutzername, Fahrschule))
            {
                DSDatenblatt ds = new DSDatenblatt();

                foreach (var id in parameter.AuswahlDatensaetze)
                {
                    // Single throws unless exactly one instructor has this ID; the Include loads
                    // the assigned classes read below.
                    var schueler = db.Fahrlehrer.Include("Klassenzuordnungen.Klasse")
                        .Single(fl => fl.FahrlehrerID == id);

                    var row = ds.Fahrlehrer.NewFahrlehrerRow();
                    row.FahrlehrerID = schueler.FahrlehrerID;
                    row.Vorname = schueler.Vorname;
                    row.Name = schueler.Name;
                    row.Code = schueler.FahrlehrerCode;
                    row.Anrede = schueler.Anrede;
                    row.Strasse = schueler.Strasse;
                    row.PLZ = schueler.Plz;
                    row.Ort = schueler.Ort;
                    // A missing birth date is printed blank, like the issue date below
                    // when it is missing.
                    row.Geburtsdatum = schueler.Geburtsdatum.HasValue ? schueler.Geburtsdatum.Value.ToShortDateString() : "";
                    row.Staatsangehoerigkeit = schueler.Staatsangehoerigkeit;
                    row.Konfession = schueler.Konfession;
                    row.Familienstand = schueler.Familienstand.ToString();
                    row.Lohnsteuerklasse = schueler.Lohnsteuerklasse.ToString();
                    row.Krankenkasse = schueler.Krankenkasse;
                    row.FahrlehrerscheinNr = schueler.FahrlehrerscheinNr;
                    row.AusstellendeBehoerdev = schueler.AusstellendeBehoerde;
                    // Starts blank and is overwritten only when an issue date exists.
                    row.AusstellungsDatum = "";
                    if (schueler.AusstellungsDatum.HasValue)
                    {
                        row.AusstellungsDatum = schueler.AusstellungsDatum.Value.ToShortDateString();
                    }
                    row.SozialversicherungsNr = schueler.SozialversicherungsNr;
                    row.Bankname = schueler.Bankname;
                    row.BLZ = schueler.BLZ;
                    row.KontoNr = schueler.KontoNr;
                    // The base wage is printed with a "€" sign appended.
                    row.Grundlohn = schueler.Grundlohn.ToString() + "€";
                    row.Jahresurlaub = schueler.Jahresurlaub.ToString();
                    // The e-mail column is always left blank.
                    row.EMail = "";
                    row.Klassenzuordnungen = "";
                    foreach (var klassenZ in schueler.Klassenzuordnungen)
                    {
                        row.Klassenzuordnungen += klassenZ.Klasse.KlassenBezeichnung + ", ";
                    }
                    // Each class was appended with a trailing ", ", which this removes, e.g. "B,
                    // BE, " becomes "B, BE"; with no assignments the text stays empty.
                    if (row.Klassenzuordnungen.Length >= 2)
                        row.Klassenzuordnungen = row.Klassenzuordnungen.Remove(row.Klassenzuordnungen.Length-2,2);

                    ds.Fahrlehrer.AddFahrlehrerRow(row);
                    Texte.Texte txtDatenHolen = new Texte.Texte(Benutzer);
                    var text = txtDatenHolen.GetText();
                    // Adds the shared text row for this sheet, keyed by the instructor ID.
                    AddTexteRow(ds, text, schueler.FahrlehrerID, parameter);
                }
                return ds;
            }
        }
    }
}
