// Stand-in for Crystal Reports (a report renderer that can't be had here): a text object of a report.
namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// A named text in a report's layout. The export lists every text object that is not suppressed.
    /// </summary>
    public class TextObject
    {
        public TextObject(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; }

        public string Text { get; set; }

        public ObjectFormat ObjectFormat { get; } = new ObjectFormat();
    }
}
