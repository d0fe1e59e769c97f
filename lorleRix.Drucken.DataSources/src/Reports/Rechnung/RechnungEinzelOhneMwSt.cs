using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Rechnung
{
    /// <summary>
    /// The report RechnungEinzelOhneMwSt.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class RechnungEinzelOhneMwSt : ReportClass
    {
    }
}
