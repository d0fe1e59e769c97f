using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Statistik
{
    /// <summary>
    /// The report Anmeldestatistik.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class Anmeldestatistik : ReportClass
    {
    }
}
