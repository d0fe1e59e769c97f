using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.AGB
{
    /// <summary>
    /// The report AGB.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class AGB : ReportClass
    {
    }
}
