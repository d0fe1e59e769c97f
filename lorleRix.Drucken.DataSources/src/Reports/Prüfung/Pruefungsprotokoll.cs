using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Prüfung
{
    /// <summary>
    /// The report Pruefungsprotokoll.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class Pruefungsprotokoll : ReportClass
    {
    }
}
