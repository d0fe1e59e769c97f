/*
 * Supplies a status printout. Aktuell rows give an Anzahl for each pair of KlasseID and Status,
 * Ausbildungsstatus rows give the label for a Status value, and Klasse rows give the label for a
 * KlasseID. Each table is filled by creating a row with NewXRow, setting its properties and adding
 * it with AddXRow. Rows in different tables match only by equal int values, because no
 * DataRelation is set up.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Statistik
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Ausbildungsstatus.
    /// </summary>
    public class DsAusbildungsstatus : DataSet
    {
        /// <summary>
        /// The index of each table in Tables follows the order of these Add calls.
        /// </summary>
        public DsAusbildungsstatus() : base("DsAusbildungsstatus")
        {
            Tables.Add(Ausbildungsstatus = new AusbildungsstatusDataTable());
            Tables.Add(Klasse = new KlasseDataTable());
            Tables.Add(Aktuell = new AktuellDataTable());
        }

        public AusbildungsstatusDataTable Ausbildungsstatus { get; }
        public KlasseDataTable Klasse { get; }
        public AktuellDataTable Aktuell { get; }

        /// <summary>The table "Ausbildungsstatus".</summary>
        public class AusbildungsstatusDataTable : TypedTable<AusbildungsstatusRow>
        {
            public AusbildungsstatusDataTable() : base("Ausbildungsstatus") { }
            public AusbildungsstatusRow NewAusbildungsstatusRow() => NewTypedRow();
            public void AddAusbildungsstatusRow(AusbildungsstatusRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Ausbildungsstatus".</summary>
        public class AusbildungsstatusRow : TypedRow
        {
            internal AusbildungsstatusRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// This text column shares its name with the table. Status is the value that Aktuell
            /// rows match against.
            /// </summary>
            public string Ausbildungsstatus { get => Get<string>(); set => Set(value); }
            public int Status { get => Get<int>(); set => Set(value); }
        }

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

        /// <summary>The table "Aktuell".</summary>
        public class AktuellDataTable : TypedTable<AktuellRow>
        {
            public AktuellDataTable() : base("Aktuell") { }
            public AktuellRow NewAktuellRow() => NewTypedRow();
            public void AddAktuellRow(AktuellRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Aktuell".</summary>
        public class AktuellRow : TypedRow
        {
            /// <summary>
            /// Only table code can build this row, since DataRowBuilder instances come from
            /// DataTable alone.
            /// </summary>
            internal AktuellRow(DataRowBuilder builder) : base(builder) { }
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public int Status { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Counts for one KlasseID and Status pair. A pair with no row has no count at all in
            /// this data, not a zero.
            /// </summary>
            public int Anzahl { get => Get<int>(); set => Set(value); }
        }
    }
}
