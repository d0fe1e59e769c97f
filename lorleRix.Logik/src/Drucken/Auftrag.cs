/*
 * Builds order data for each selected student: one student row with personal data, held licences
 * and price list name, plus price rows. Prices come from GetPreisLeistung in three steps: the
 * requested class, then its base classes, then entries without a class. The prices are written two
 * per row. Each student also gets its own text row, keyed by the student ID.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using lorleRix.Drucken.DataSources.DsAusbildung;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
  internal class Auftrag : DruckenBase
  {
    private CrystalDecisions.CrystalReports.Engine.ReportDocument doc;

    public Auftrag(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc)
      : base(benutzername)
    {
      this.doc = doc;
    }

    protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
    {
      return doc;
    }

    protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
    {
      using (var ctx = new FahrschulContext(Benutzername, Fahrschule))
      {
        var ds = new lorleRix.Drucken.DataSources.DsAusbildung.Auftrag();

        foreach (var id in parameter.AuswahlDatensaetze)
        {
          // Single throws if the ID matches no student or more than one student.
          var schueler = ctx.Schueler.Include("KontaktListe").Include("VorhandeneKlassen").Include("BeantragteKlasse.MehrfachklassenGrundklassen").Include("Filiale").Include("Preisliste").Single(x => x.SchuelerID == id);
          var schuelerTabel = ds.Tables["Schueler"];
          var row = schuelerTabel.NewRow();
          row["SchuelerID"] = id;
          row["Anrede"] = schueler.Anrede;
          row["VornameName"] = schueler.Vorname + " " + schueler.Name;
          row["Anschrift"] = schueler.Strasse + "\n" + schueler.Plz + " " + schueler.Ort;
          // Mobile number and e-mail are filled only when the student has at least one contact
          // entry.
          if (schueler.KontaktListe.Count > 0)
          {
            row["Kontaktart"] = schueler.FindeKontakt(lorleRix.DatenVertrag.Kontaktart.TelefonMobil);
            row["EMail"] = schueler.EMail;
          }
          row["GebDatum"] = schueler.Geburtsdatum.ToShortDateString();
          row["GebName"] = schueler.Geburtsname;
          row["GebOrt"] = schueler.Geburtsort;
          row["Staatsangehörigkeit"] = schueler.Staatsangehoerigkeit;
          row["Beruf"] = schueler.Beruf;
          row["Sehhilfen"] = schueler.Sehhilfen ? "Ja" : "Nein";
          row["Behinderung"] = schueler.Koerperbehinderung;
          row["Arbeitgeber"] = schueler.Arbeitgeber;
          row["Bemerkung"] = schueler.Bemerkungen;
          row["SchuelerCode"] = schueler.SchuelerCode;
          row["SchuelerNummer"] = schueler.SchuelerNr;
          row["AntragArt"] = schueler.Antragsart;
          row["BeantragteKlasse"] = schueler.BeantragteKlasse.KlassenBezeichnung;
          if(schueler.Anmeldedatum != null)
            row["Anmeldedatum"] = schueler.Anmeldedatum.Value.ToShortDateString();

          if(schueler.Filiale != null)
            row["FilialeName"] = schueler.Filiale.FilialName;

          string klasse = "";
          string klasseDatum = "";
          string klasseListenNr = "";
          string klasseAmt = "";
          // Each held licence adds one line to all four columns, so the lines match up by position
          // and every column ends with a newline.
          foreach (var car in schueler.VorhandeneKlassen)
          {
            klasse += car.Klasse + "\n";
            klasseDatum += (car.AustellungsDatum != null ? car.AustellungsDatum.Value.ToShortDateString() : "") + "\n";
            klasseListenNr += car.ListenNr + "\n";
            klasseAmt += car.AusstellendesAmt + "\n";
          }

          row["BesitztKlasse"] = klasse;
          row["BesitztKlasseDatum"] = klasseDatum;
          row["BesitztKlasseListenNr"] = klasseListenNr;
          row["BesitztKlasseAmt"] = klasseAmt;

          // The payment method is a fixed text and is not read from the student.
          row["Zahlungsart"] = "Bar / Überweisung";

          row["Preisliste"] = schueler.Preisliste.PreislisteName;

          List<PreisLeistung> leistungen = new List<PreisLeistung>();
          // The student must have a price list and a requested class, because .Value throws on
          // null.
          leistungen.AddRange(GetPreisLeistung(schueler.PreislisteID.Value, schueler.BeantragteKlassenID.Value));
          var grundklassenIDs = schueler.BeantragteKlasse.MehrfachklassenGrundklassen.Select(x => x.KlasseID);
          foreach (var klasseId in grundklassenIDs)
          {
            var l = GetPreisLeistung(schueler.PreislisteID.Value, klasseId);
            foreach (var pl in l)
            {
              // A base class price is skipped if the same service is already listed for a class
              // outside the base classes, such as the requested class. Duplicates between two base
              // classes are both added.
              if (!leistungen.Any(x => x.LeistungID == pl.LeistungID && !grundklassenIDs.Contains(x.KlasseID.Value)))
                leistungen.Add(pl);
            }
          }
          //zu guter letzt alle Grundpreise holen
          leistungen.AddRange(GetPreisLeistung(schueler.PreislisteID.Value, null));

          // Each pass takes two entries, because the ++i below moves past the second one. For
          // example, 5 entries give the pairs (0,1) and (2,3), and a last row with only entry 4
          // and empty second columns.
          for (int i = 0; i < leistungen.Count; i++)
          {
            var leistungTable = ds.Tables["Leistung"];
            var row2 = leistungTable.NewRow();
            var leistung1 = leistungen[i];
            // The row count before the row is added serves as a running ID, counted over all
            // students in the table.
            row2["LeistungID"] = leistungTable.Rows.Count;
            row2["SchuelerID"] = id;

            row2["Klasse"] = leistung1.Klasse != null ? leistung1.Klasse.KlassenBezeichnung : "";
            // "c" formats the price as currency in the current culture.
            row2["Preis"] = leistung1.Preis.Value.ToString("c");
            row2["LeistungName"] = leistung1.Leistung.LeistungName;
            if( ++i < leistungen.Count)
            {
              var leistung2 = leistungen[i];
              row2["Klasse2"] = leistung2.Klasse != null ? leistung2.Klasse.KlassenBezeichnung : "";
              row2["Preis2"] = leistung2.Preis.Value.ToString("c");
              row2["LeistungName2"] = leistung2.Leistung.LeistungName;
            }
            leistungTable.Rows.Add(row2);
          }

          schuelerTabel.Rows.Add(row);

          var texte = new lorleRix.Logik.Texte.Texte(Benutzer).GetText();
          AddTexteRow(ds, texte, id, parameter);
        }
        return ds;
      }
    }

    /// <summary>
    /// Returns the prices of one price list for one class that have a nonzero price, are set to
    /// show on the order and belong to a service not marked deleted. ToArray loads the results
    /// before the context is disposed. The final caller passes null to get the entries without a
    /// class.
    /// </summary>
    private IEnumerable<PreisLeistung> GetPreisLeistung(int preislisteID, int? klasseID)
    {
      using (var ctx = GetFahrschulContext())
      {
        return ctx.PreisLeistung.Include("Leistung").Include("Klasse").Where(x => x.Preis != null && x.Preis != 0 && x.PreislisteID == preislisteID && x.AnzeigenAuftrag == true && x.Leistung.Geloescht == false && x.KlasseID == klasseID).ToArray();
      }
    }

  }
}
