// Stand-in for Crystal Reports (a report renderer that can't be had here): a report's print options.
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// The print options of a report; the exported PDF has landscape pages when PaperOrientation
    /// is Landscape.
    /// </summary>
    public class PrintOptions
    {
        public PaperOrientation PaperOrientation { get; set; } = PaperOrientation.Portrait;
    }
}
