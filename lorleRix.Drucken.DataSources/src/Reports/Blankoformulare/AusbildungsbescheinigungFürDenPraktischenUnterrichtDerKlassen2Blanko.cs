using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Blankoformulare
{
    /// <summary>
    /// The report AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen2Blanko.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen2Blanko : ReportClass
    {
    }
}
