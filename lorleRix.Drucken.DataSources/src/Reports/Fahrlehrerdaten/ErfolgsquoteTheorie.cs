using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Fahrlehrerdaten
{
    /// <summary>
    /// The report ErfolgsquoteTheorie.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class ErfolgsquoteTheorie : ReportClass
    {
    }
}
