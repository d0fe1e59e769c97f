using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Textverarbeitung
{
    /// <summary>
    /// The report Textverarbeitung.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class Textverarbeitung : ReportClass
    {
    }
}
