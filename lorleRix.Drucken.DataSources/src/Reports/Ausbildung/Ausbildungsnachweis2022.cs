using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Ausbildung
{
    /// <summary>
    /// The report Ausbildungsnachweis2022.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class Ausbildungsnachweis2022 : ReportClass
    {
    }
}
