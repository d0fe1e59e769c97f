using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Ausbildung
{
    /// <summary>
    /// The report AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen1.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class AusbildungsbescheinigungFürDenPraktischenUnterrichtDerKlassen1 : ReportClass
    {
    }
}
