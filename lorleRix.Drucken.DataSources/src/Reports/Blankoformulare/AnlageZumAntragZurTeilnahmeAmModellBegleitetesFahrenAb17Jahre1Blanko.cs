using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Blankoformulare
{
    /// <summary>
    /// The report AnlageZumAntragZurTeilnahmeAmModellBegleitetesFahrenAb17Jahre1Blanko.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class AnlageZumAntragZurTeilnahmeAmModellBegleitetesFahrenAb17Jahre1Blanko : ReportClass
    {
    }
}
