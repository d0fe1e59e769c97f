using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Terminplanung
{
    /// <summary>
    /// The report Terminauflistung.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class Terminauflistung : ReportClass
    {
    }
}
