/*
 * Builds the data set for the OffeneRechnungen print: each row of the single Rechnung table
 * carries Rechnungsbetrag, BisherigeZahlungen, OffenerBetrag, Rechnungsnummer, the date, and the
 * Schueler's name and code, and a text table follows. All values sit in one flat row, so printing
 * a line needs no join to another table.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Buchhaltung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.OffeneRechnungen.
    /// </summary>
    public class DsOffeneRechnungen : DataSet
    {
        public DsOffeneRechnungen() : base("DsOffeneRechnungen")
        {
            Tables.Add(Rechnung = new RechnungDataTable());
            Tables.Add(new TexteDataTable());
        }

        public RechnungDataTable Rechnung { get; }

        /// <summary>The table "Rechnung".</summary>
        public class RechnungDataTable : TypedTable<RechnungRow>
        {
            public RechnungDataTable() : base("Rechnung") { }
            public RechnungRow NewRechnungRow() => NewTypedRow();
            public void AddRechnungRow(RechnungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Rechnung".</summary>
        public class RechnungRow : TypedRow
        {
            internal RechnungRow(DataRowBuilder builder) : base(builder) { }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public int RechnungID { get => Get<int>(); set => Set(value); }
            public decimal Rechnungsbetrag { get => Get<decimal>(); set => Set(value); }
            public decimal BisherigeZahlungen { get => Get<decimal>(); set => Set(value); }
            /// <summary>
            /// OffenerBetrag is stored next to Rechnungsbetrag and BisherigeZahlungen, and nothing
            /// here derives it from them.
            /// </summary>
            public decimal OffenerBetrag { get => Get<decimal>(); set => Set(value); }
            public string Rechnungsdatum { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// A DateTime compares by time, while Rechnungsdatum as text compares by characters, so
            /// ordering rows chronologically needs this column.
            /// </summary>
            public System.DateTime DatumzumSortieren { get => Get<System.DateTime>(); set => Set(value); }
            public string SchuelerName { get => Get<string>(); set => Set(value); }
            public string Schuelercode { get => Get<string>(); set => Set(value); }
            public string Rechnungsnummer { get => Get<string>(); set => Set(value); }
        }
    }
}
