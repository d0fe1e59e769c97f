/*
 * Carries a registration statistic for printing. Anmeldungen rows hold a count per KlasseID and
 * FilialeID, Klasse and Filiale rows supply the names for those keys, and Zeitraum holds the
 * period as text. Rows are made with NewXRow, filled, then added with AddXRow. The constructor
 * sets up no DataRelation, so a count whose key has no matching Klasse or Filiale row stays in the
 * table unchecked.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Statistik
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Anmeldestatistik.
    /// </summary>
    public class DsAnmeldestatistik : DataSet
    {
        /// <summary>
        /// The order of the Tables.Add calls sets each table's index in Tables. The four names must
        /// stay distinct, because DataTableCollection rejects a second table with the same name.
        /// </summary>
        public DsAnmeldestatistik() : base("DsAnmeldestatistik")
        {
            Tables.Add(Klasse = new KlasseDataTable());
            Tables.Add(Filiale = new FilialeDataTable());
            Tables.Add(Anmeldungen = new AnmeldungenDataTable());
            Tables.Add(Zeitraum = new ZeitraumDataTable());
        }

        public KlasseDataTable Klasse { get; }
        public FilialeDataTable Filiale { get; }
        public AnmeldungenDataTable Anmeldungen { get; }
        public ZeitraumDataTable Zeitraum { get; }

        /// <summary>The table "Klasse".</summary>
        public class KlasseDataTable : TypedTable<KlasseRow>
        {
            public KlasseDataTable() : base("Klasse") { }
            public KlasseRow NewKlasseRow() => NewTypedRow();
            public void AddKlasseRow(KlasseRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Klasse".</summary>
        public class KlasseRow : TypedRow
        {
            internal KlasseRow(DataRowBuilder builder) : base(builder) { }
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public string Klassenbezeichnung { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Filiale".</summary>
        public class FilialeDataTable : TypedTable<FilialeRow>
        {
            public FilialeDataTable() : base("Filiale") { }
            public FilialeRow NewFilialeRow() => NewTypedRow();
            public void AddFilialeRow(FilialeRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Filiale".</summary>
        public class FilialeRow : TypedRow
        {
            internal FilialeRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The key is named FilialID here but FilialeID in Anmeldungen, so joining the two
            /// means pairing these differently named properties.
            /// </summary>
            public int FilialID { get => Get<int>(); set => Set(value); }
            public string Filialbezeichnung { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Anmeldungen".</summary>
        public class AnmeldungenDataTable : TypedTable<AnmeldungenRow>
        {
            public AnmeldungenDataTable() : base("Anmeldungen") { }
            public AnmeldungenRow NewAnmeldungenRow() => NewTypedRow();
            /// <summary>
            /// Rows.Add throws if the row is already in this table or belongs to another one.
            /// </summary>
            public void AddAnmeldungenRow(AnmeldungenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Anmeldungen".</summary>
        public class AnmeldungenRow : TypedRow
        {
            internal AnmeldungenRow(DataRowBuilder builder) : base(builder) { }
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public int FilialeID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Holds the count for one Klasse and Filiale pair. No total column exists anywhere in
            /// this set.
            /// </summary>
            public int Anmeldungen { get => Get<int>(); set => Set(value); }
        }

        /// <summary>The table "Zeitraum".</summary>
        public class ZeitraumDataTable : TypedTable<ZeitraumRow>
        {
            public ZeitraumDataTable() : base("Zeitraum") { }
            public ZeitraumRow NewZeitraumRow() => NewTypedRow();
            public void AddZeitraumRow(ZeitraumRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Zeitraum".</summary>
        public class ZeitraumRow : TypedRow
        {
            internal ZeitraumRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Both period bounds are strings, so nothing here can compare or order them as dates.
            /// </summary>
            public string ZeitraumVon { get => Get<string>(); set => Set(value); }
            public string ZeitraumBis { get => Get<string>(); set => Set(value); }
        }
    }
}
