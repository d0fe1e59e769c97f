// Stand-in for Crystal Reports (a report renderer that can't be had here): the paper orientation.
namespace CrystalDecisions.Shared
{
    /// <summary>
    /// The orientation of the exported pages.
    /// </summary>
    public enum PaperOrientation
    {
        Portrait,
        Landscape
    }
}
