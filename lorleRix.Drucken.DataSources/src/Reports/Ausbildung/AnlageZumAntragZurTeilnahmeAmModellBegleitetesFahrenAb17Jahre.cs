using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Ausbildung
{
    /// <summary>
    /// The report AnlageZumAntragZurTeilnahmeAmModellBegleitetesFahrenAb17Jahre.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class AnlageZumAntragZurTeilnahmeAmModellBegleitetesFahrenAb17Jahre : ReportClass
    {
    }
}
