using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Fahrlehrerdaten
{
    /// <summary>
    /// The report Fahrzeugliste.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class Fahrzeugliste : ReportClass
    {
    }
}
