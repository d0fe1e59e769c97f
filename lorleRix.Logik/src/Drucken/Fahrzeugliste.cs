/*
 * Builds the typed dataset for a vehicle list report. Each vehicle that is not deleted, not
 * inactive and not flagged NichtDrucken becomes one row, in FahrzeugNr order, with its licence
 * classes joined into one shortened string. The Crystal report comes from the constructor and is
 * returned as it is, and a text row is added for each vehicle.
 */
using System;
using System.Data;
using System.Linq;
using CrystalDecisions.CrystalReports.Engine;
using lorleRix.DatenVertrag;
using lorleRix.DataAccess.FSDaten;

namespace lorleRix.Logik.Drucken
{
    class Fahrzeugliste : DruckenBase
    {
        ReportDocument doc;

        public Fahrzeugliste(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc)
            : base(benutzername)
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
                var ds = new lorleRix.Drucken.DataSources.DsFahrlehrer.Fahrzeugliste();
                // The selection in parameter is not used here; only this filter decides which
                // vehicles are printed.
                foreach (var f in db.Fahrzeug.Include("Klassenzuordnung").Where(e => !e.Geloescht && !e.Inaktiv && !e.NichtDrucken).OrderBy(x => x.FahrzeugNr))
                {
                    var row = ds.Fahrzeug.NewFahrzeugRow();
                    row.FahrzeugID = f.FahrzeugID;
                    row.Typ = f.Typ ?? "";
                    row.Nr = f.FahrzeugNr.ToString() ?? "";
                    row.Bezeichnung = f.Bezeichnung ?? "";
                    row.Hersteller = f.Hersteller ?? "";
                    row.Kennzeichen = f.Kennzeichen ?? "";
                    var klassenzuordnung = "";
                    var counter = 1;

                    // counter starts at 1 so that no comma follows the last class; with the two
                    // classes B and BE the result is "B, BE".
                    foreach (var k in f.Klassenzuordnung)
                    {
                        // Long words in the class name are shortened, so "B Automatik" becomes "B
                        // Autom."; Replace is case-sensitive, so other spellings stay as they are.
                        klassenzuordnung += db.Fuehrerscheinklasse.First(e => e.KlasseID == k.KlasseID).KlassenBezeichnung.Replace("beschränkt", "bes.").Replace("Automatik", "Autom.").Replace("aufsteigen", "aufst.") + (counter < f.Klassenzuordnung.Count() ? ", " : "");
                        counter++;
                    }
                    row.KlassenID = klassenzuordnung;
                    row.naechsteASU = f.ASUDatum.ToString() ?? "";
                    row.naechsteHU = f.HUDatum.ToString() ?? "";
                    row.Zulassungsdatum = f.Zulassungsdatum.ToString() ?? "";
                    row.Zulassungsstelle = f.Zulassungsstelle ?? "";
                    row.FahrgestellNr = f.FahrgestellNr ?? "";
                    row.Kraftstoff = f.Kraftstoff ?? "";
                    ds.Fahrzeug.AddFahrzeugRow(row);
                    // Texts are fetched again for each vehicle and attached under its FahrzeugID.
                    var texte = new Logik.Texte.Texte(this.Benutzer).GetText();
                    this.AddTexteRow(ds, texte, f.FahrzeugID, parameter);
                }
                return ds;
            }
        }
    }
}
