using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Prüfung
{
    /// <summary>
    /// The report PruefungslisteNachDatum.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class PruefungslisteNachDatum : ReportClass
    {
    }
}
