/*
 * Builds the data set for a report that counts student registrations per licence class and branch
 * within a date range. Classes and branches that are not marked deleted are copied into their own
 * tables. Then one count row is created for every class and branch pair, so pairs with no
 * registrations show 0. A single period row holds the range as short date strings.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.Statistik;
using System.Linq;

namespace lorleRix.Logik.Drucken
{
  internal class Anmeldestatistik : DruckenBase
  {
    /// <summary>
    /// Report template passed in by the caller; it is handed back unchanged as the empty report
    /// document.
    /// </summary>
    private CrystalDecisions.CrystalReports.Engine.ReportDocument doc;

    public Anmeldestatistik(string benutzername, CrystalDecisions.CrystalReports.Engine.ReportDocument doc)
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
        DsAnmeldestatistik ds = new DsAnmeldestatistik();
        var klassen = ctx.Fuehrerscheinklasse.Where(k => k.Geloescht == false);
        var filialen = ctx.Filiale.Where(f => f.Geloescht == false);
        // Both range bounds are inclusive, and students marked deleted are excluded; the query is
        // enumerated again for each class and branch pair below.
        var schueler = ctx.Schueler.Where(s => s.Geloescht == false && s.Anmeldedatum >= parameter.ZeitraumVon && s.Anmeldedatum <= parameter.ZeitraumBis);

        foreach (var klasse in klassen)
        {
          var kr = ds.Klasse.NewKlasseRow();
          kr.KlasseID = klasse.KlasseID;
          kr.Klassenbezeichnung = klasse.KlassenBezeichnung;
          ds.Klasse.AddKlasseRow(kr);
        }

        foreach (var filiale in filialen)
        {
          var kr = ds.Filiale.NewFilialeRow();
          kr.FilialID = filiale.FilialID;
          kr.Filialbezeichnung = filiale.FilialName;
          ds.Filiale.AddFilialeRow(kr);
        }


        // Cross product: for example, 3 classes and 2 branches give 6 count rows, each starting at
        // 0 and incremented once per matching student.
        foreach (var klasse in ds.Klasse)
        {
          foreach (var filiale in ds.Filiale)
          {
            var tr = ds.Anmeldungen.NewAnmeldungenRow();
            tr.KlasseID = klasse.KlasseID;
            tr.FilialeID = filiale.FilialID;
            tr.Anmeldungen = 0;
            foreach (var s in schueler.Where(s => s.FilialID == filiale.FilialID && s.BeantragteKlassenID == klasse.KlasseID))
            {
              tr.Anmeldungen++;
            }
            ds.Anmeldungen.AddAnmeldungenRow(tr);
          }
        }

        var xrow = ds.Zeitraum.NewZeitraumRow();
        // Both range bounds must have a value here, because .Value on an empty nullable throws.
        xrow.ZeitraumVon = parameter.ZeitraumVon.Value.ToShortDateString();
        xrow.ZeitraumBis = parameter.ZeitraumBis.Value.ToShortDateString();
        ds.Zeitraum.AddZeitraumRow(xrow);
        return ds;
      }
    }

  }
}
