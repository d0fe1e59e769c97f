/*
 * Builds a data set that lists, for each student whose training status is below Abgemeldet, the
 * number of basic lessons and extension lessons they attended. Lesson durations are summed per
 * kind from the student's attendance records and then divided by 90. Every student row is linked
 * to one shared text row with ID 1.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.DsTheorie;
using System.Data;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
  internal class AnzahlTheorieUnterrichte : DruckenBase
  {
    private CrystalDecisions.CrystalReports.Engine.ReportDocument doc;

    public AnzahlTheorieUnterrichte(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc)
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
      using (var ctx = new FahrschulContext(Benutzername, Fahrschule))
      {
        DsAnzahlTheorieUnterrichte ds = new DsAnzahlTheorieUnterrichte();

        foreach (var schueler in ctx.Schueler)
        {
          // This relies on the numeric order of the status enum, where every value below
          // Abgemeldet counts as still in training.
          if ((int)schueler.Ausbildungsstatus < (int)lorleRix.DatenVertrag.Ausbildungsstatus.Abgemeldet)
          {
            var row = ds.Schueler.NewSchuelerRow();
            row.Name_Vorname = schueler.Name + ", " + schueler.Vorname;
            row.SchuelerID = schueler.SchuelerID;
            row.AnzahlUnterrichte = 0;
            row.Schuelernummer = schueler.SchuelerNr;
            // Lesson and topic are loaded together with each attendance; the query runs once for
            // Count and again for the loop.
            var q = ctx.Anwesenheit.Include("Unterricht").Include("Unterricht.Thema").Where(x => x.SchuelerID == schueler.SchuelerID);

            // A student with no attendance records keeps 0 and skips the division.
            if (q.Count() > 0)
            {
              foreach (var x in q)
              {
                if (x.Unterricht != null)
                {
                  // Attendances with no topic, or with a topic type other than Grundstoff, are
                  // counted as extension lessons.
                  if (x.Unterricht.Thema != null && x.Unterricht.Thema.ThemaTyp == lorleRix.DatenVertrag.ThemaTyp.Grundstoff)
                  {
                    row.AnzahlUnterrichte += x.Unterricht.Dauer;
                  }
                  else
                  {
                    row.Erweiterungsunterricht += x.Unterricht.Dauer;
                  }
                }
              }
              // Sums are converted by dividing by 90; for example, 270 becomes 3.
              row.AnzahlUnterrichte = row.AnzahlUnterrichte / 90;
              row.Erweiterungsunterricht = row.Erweiterungsunterricht / 90;
            }
            // This links the row to the text row that AddTexteRow adds below with key 1.
            row.TexteParentID = 1;
            ds.Schueler.Rows.Add(row);
          }
        }

        var textDataItems = new lorleRix.Logik.Texte.Texte(Benutzer).GetText();

        AddTexteRow(ds, textDataItems, 1, parameter);

        return ds;
      }
    }

  }
}
