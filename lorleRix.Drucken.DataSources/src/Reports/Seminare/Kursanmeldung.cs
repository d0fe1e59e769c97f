using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Seminare
{
    /// <summary>
    /// The report Kursanmeldung.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class Kursanmeldung : ReportClass
    {
    }
}
