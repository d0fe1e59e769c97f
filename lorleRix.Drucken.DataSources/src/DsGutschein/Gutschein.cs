using System.Data;

namespace lorleRix.Drucken.DataSources.DsGutschein
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Gutschein.
    /// </summary>
    public class Gutschein : DataSet
    {
        public Gutschein() : base("Gutschein")
        {
            Tables.Add(Gutschrift = new GutschriftDataTable());
            Tables.Add(new TexteDataTable());
        }

        public GutschriftDataTable Gutschrift { get; }

        /// <summary>The table "Gutschrift".</summary>
        public class GutschriftDataTable : TypedTable<GutschriftRow>
        {
            public GutschriftDataTable() : base("Gutschrift") { }
            public GutschriftRow NewGutschriftRow() => NewTypedRow();
            public void AddGutschriftRow(GutschriftRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Gutschrift".</summary>
        public class GutschriftRow : TypedRow
        {
            internal GutschriftRow(DataRowBuilder builder) : base(builder) { }
            public string Betrag { get => Get<string>(); set => Set(value); }
            public string Datum { get => Get<string>(); set => Set(value); }
            public int GutscheinNr { get => Get<int>(); set => Set(value); }
            public string Fuer { get => Get<string>(); set => Set(value); }
            public string Von { get => Get<string>(); set => Set(value); }
            public int GutscheinID { get => Get<int>(); set => Set(value); }
        }
    }
}
