using System.Data;

namespace lorleRix.Drucken.DataSources
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.TexteHelper.
    /// </summary>
    public class DsTexte : DataSet
    {
        public DsTexte() : base("DsTexte")
        {
            Tables.Add(new TexteDataTable());
        }

    }
}
