// Stand-in for Crystal Reports (a report renderer that can't be had here): a section of a report's layout.
namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// A named section of a report's layout with the text objects placed in it.
    /// </summary>
    public class Section
    {
        internal Section(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public ReportObjects ReportObjects { get; } = new ReportObjects();
    }
}
