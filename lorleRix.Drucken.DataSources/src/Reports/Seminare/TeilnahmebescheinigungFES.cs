using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Seminare
{
    /// <summary>
    /// The report TeilnahmebescheinigungFES.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class TeilnahmebescheinigungFES : ReportClass
    {
    }
}
