using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Rechnung
{
    /// <summary>
    /// The report RechnungEinzelOhneBisheriges.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class RechnungEinzelOhneBisheriges : ReportClass
    {
    }
}
