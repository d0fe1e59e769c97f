using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Buchhaltung
{
    /// <summary>
    /// The report AlleineOffenePostenliste.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class AlleineOffenePostenliste : ReportClass
    {
    }
}
