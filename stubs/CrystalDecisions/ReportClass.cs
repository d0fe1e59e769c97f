// Stand-in for Crystal Reports (a report renderer that can't be had here): the base of the report classes.
namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// The base class of the project's report classes (lorleRix.Drucken.Reports.*).
    /// </summary>
    public class ReportClass : ReportDocument
    {
    }
}
