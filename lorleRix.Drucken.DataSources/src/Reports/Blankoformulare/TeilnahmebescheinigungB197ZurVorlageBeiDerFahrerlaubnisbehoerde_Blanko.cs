using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Blankoformulare
{
    /// <summary>
    /// The report TeilnahmebescheinigungB197ZurVorlageBeiDerFahrerlaubnisbehoerde_Blanko.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class TeilnahmebescheinigungB197ZurVorlageBeiDerFahrerlaubnisbehoerde_Blanko : ReportClass
    {
    }
}
