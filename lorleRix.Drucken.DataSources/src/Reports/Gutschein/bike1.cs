using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Gutschein
{
    /// <summary>
    /// The report bike1.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class bike1 : ReportClass
    {
    }
}
