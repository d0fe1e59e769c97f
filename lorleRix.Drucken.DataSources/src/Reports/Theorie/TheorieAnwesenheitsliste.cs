using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Theorie
{
    /// <summary>
    /// The report TheorieAnwesenheitsliste.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class TheorieAnwesenheitsliste : ReportClass
    {
    }
}
