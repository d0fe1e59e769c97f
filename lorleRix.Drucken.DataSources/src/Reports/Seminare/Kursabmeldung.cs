using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Seminare
{
    /// <summary>
    /// The report Kursabmeldung.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class Kursabmeldung : ReportClass
    {
    }
}
