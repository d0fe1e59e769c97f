using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Blankoformulare
{
    /// <summary>
    /// The report PrüfbescheinigungZumBegleitetenFahrenAb17JahreBlanko.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class PrüfbescheinigungZumBegleitetenFahrenAb17JahreBlanko : ReportClass
    {
    }
}
