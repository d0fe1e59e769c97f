// Stand-in for Crystal Reports (a report renderer that can't be had here): the export formats.
namespace CrystalDecisions.Shared
{
    /// <summary>
    /// The formats a report can be exported to. The project only exports PDF.
    /// </summary>
    public enum ExportFormatType
    {
        PortableDocFormat
    }
}
