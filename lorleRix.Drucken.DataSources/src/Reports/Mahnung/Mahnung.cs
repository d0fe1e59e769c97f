using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Mahnung
{
    /// <summary>
    /// The report Mahnung.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class Mahnung : ReportClass
    {
    }
}
