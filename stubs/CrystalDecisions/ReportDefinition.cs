// Stand-in for Crystal Reports (a report renderer that can't be had here): the layout of a report.
namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// The layout of a report; here only its text objects, which the printing code looks up by name.
    /// </summary>
    public class ReportDefinition
    {
        public ReportObjects ReportObjects { get; } = new ReportObjects();
    }
}
