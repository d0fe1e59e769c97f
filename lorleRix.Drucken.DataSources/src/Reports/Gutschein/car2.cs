using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Gutschein
{
    /// <summary>
    /// The report car2.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class car2 : ReportClass
    {
    }
}
