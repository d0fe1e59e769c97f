using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Fahrschuelerdaten
{
    /// <summary>
    /// The report Einverstaendniserklaerung.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class Einverstaendniserklaerung : ReportClass
    {
    }
}
