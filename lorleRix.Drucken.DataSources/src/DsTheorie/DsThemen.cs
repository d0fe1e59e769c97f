/*
 * Lists theory topics for printing as a DataSet with a Fuehrerscheinklassen table, a Themen table
 * and a text table, all created by the constructor. Each topic row carries a KlasseID that matches
 * KlasseID in the class table. No relation is declared, so grouping topics under their class has
 * to match that shared value, and a topic with an unknown KlasseID is still accepted.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsTheorie
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Theoriethemenliste.
    /// </summary>
    public class DsThemen : DataSet
    {
        public DsThemen() : base("DsThemen")
        {
            Tables.Add(Fuehrerscheinklassen = new FuehrerscheinklassenDataTable());
            Tables.Add(Themen = new ThemenDataTable());
            Tables.Add(new TexteDataTable());
        }

        public FuehrerscheinklassenDataTable Fuehrerscheinklassen { get; }
        public ThemenDataTable Themen { get; }

        /// <summary>The table "Fuehrerscheinklassen".</summary>
        public class FuehrerscheinklassenDataTable : TypedTable<FuehrerscheinklassenRow>
        {
            public FuehrerscheinklassenDataTable() : base("Fuehrerscheinklassen") { }
            public FuehrerscheinklassenRow NewFuehrerscheinklassenRow() => NewTypedRow();
            public void AddFuehrerscheinklassenRow(FuehrerscheinklassenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Fuehrerscheinklassen".</summary>
        public class FuehrerscheinklassenRow : TypedRow
        {
            internal FuehrerscheinklassenRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// ThemenRow.KlasseID refers to this KlasseID, but it is not declared unique, so two
            /// class rows with the same ID would both be kept.
            /// </summary>
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public string Klassenbezeichnung { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Themen".</summary>
        public class ThemenDataTable : TypedTable<ThemenRow>
        {
            public ThemenDataTable() : base("Themen") { }
            public ThemenRow NewThemenRow() => NewTypedRow();
            public void AddThemenRow(ThemenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Themen".</summary>
        public class ThemenRow : TypedRow
        {
            internal ThemenRow(DataRowBuilder builder) : base(builder) { }
            public int ThemaID { get => Get<int>(); set => Set(value); }
            public string ThemaName { get => Get<string>(); set => Set(value); }
            public int ThemaNr { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// ThemaTyp is an integer code, and ThemaTypErsterBuchstabe is text stored beside it
            /// and filled separately; nothing keeps the two in step.
            /// </summary>
            public int ThemaTyp { get => Get<int>(); set => Set(value); }
            public string ThemaTypErsterBuchstabe { get => Get<string>(); set => Set(value); }
            public int KlasseID { get => Get<int>(); set => Set(value); }
        }
    }
}
