// Stand-in for Crystal Reports (a report renderer that can't be had here): the format of a report object.
namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// The format of a report object; a suppressed object is left out of the export.
    /// </summary>
    public class ObjectFormat
    {
        public bool EnableSuppress { get; set; }
    }
}
