/*
 * Holds the data for one print of a class-lesson record. The constructor registers four tables
 * under fixed names: students, lessons, hours per class, and a text table. Calling code creates
 * each row with the table's New...Row method, fills its properties, then passes it to the matching
 * Add...Row method, and the row belongs to its table only after that last call. Lesson and hour
 * rows carry SchuelerID and KlassenID values, but no DataRelation is declared here, so rows are
 * matched only by equal values.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsTheorie
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Unterrichtsnachweis.
    /// </summary>
    public class DsUnterrichtsnachweis : DataSet
    {
        /// <summary>
        /// The base call sets DataSetName, which DataSet uses, for example, as the root element
        /// name when writing XML.
        /// </summary>
        public DsUnterrichtsnachweis() : base("DsUnterrichtsnachweis")
        {
            // Each get-only property is assigned inside its Tables.Add call, so the property and
            // the collection hold the same table instance. Tables.Add throws
            // DuplicateNameException for a second table with the same name, so every table name
            // must stay unique within the set.
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(Unterricht = new UnterrichtDataTable());
            Tables.Add(KlassenStunden = new KlassenStundenDataTable());
            // No property keeps the text table, so it is reached only through the Tables
            // collection.
            Tables.Add(new TexteDataTable());
        }

        public SchuelerDataTable Schueler { get; }
        public UnterrichtDataTable Unterricht { get; }
        public KlassenStundenDataTable KlassenStunden { get; }

        /// <summary>The table "Schueler".</summary>
        public class SchuelerDataTable : TypedTable<SchuelerRow>
        {
            public SchuelerDataTable() : base("Schueler") { }
            public SchuelerRow NewSchuelerRow() => NewTypedRow();
            /// <summary>
            /// Rows.Add throws if the row belongs to another table or was already added here, so
            /// pass only a row from this table's NewSchuelerRow, and only once.
            /// </summary>
            public void AddSchuelerRow(SchuelerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Schueler".</summary>
        public class SchuelerRow : TypedRow
        {
            /// <summary>
            /// The constructor is internal and needs a DataRowBuilder, which only the DataTable
            /// machinery supplies, so rows come from the table and are not built directly.
            /// </summary>
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Anrede { get => Get<string>(); set => Set(value); }
            public string Vorname_Name { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            public string Klasse { get => Get<string>(); set => Set(value); }
            public string Schuelernummer { get => Get<string>(); set => Set(value); }
            public string Schuelercode { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// The date is stored as text, so it is printed in whatever format the filling code
            /// wrote, and nothing here parses or checks it.
            /// </summary>
            public string Geburtsdatum { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Unterricht".</summary>
        public class UnterrichtDataTable : TypedTable<UnterrichtRow>
        {
            public UnterrichtDataTable() : base("Unterricht") { }
            public UnterrichtRow NewUnterrichtRow() => NewTypedRow();
            public void AddUnterrichtRow(UnterrichtRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Unterricht".</summary>
        public class UnterrichtRow : TypedRow
        {
            internal UnterrichtRow(DataRowBuilder builder) : base(builder) { }
            public int UnterrichtID { get => Get<int>(); set => Set(value); }
            public string Thematyp { get => Get<string>(); set => Set(value); }
            public int ThemaNr { get => Get<int>(); set => Set(value); }
            public int Dauer { get => Get<int>(); set => Set(value); }
            public string Datum { get => Get<string>(); set => Set(value); }
            public string ThemaBezeichnung { get => Get<string>(); set => Set(value); }
            public string Filiale { get => Get<string>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string KlassenBezeichnung { get => Get<string>(); set => Set(value); }
            public int KlassenID { get => Get<int>(); set => Set(value); }
        }

        /// <summary>The table "KlassenStunden".</summary>
        public class KlassenStundenDataTable : TypedTable<KlassenStundenRow>
        {
            public KlassenStundenDataTable() : base("KlassenStunden") { }
            public KlassenStundenRow NewKlassenStundenRow() => NewTypedRow();
            public void AddKlassenStundenRow(KlassenStundenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "KlassenStunden".</summary>
        public class KlassenStundenRow : TypedRow
        {
            internal KlassenStundenRow(DataRowBuilder builder) : base(builder) { }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public int KlassenID { get => Get<int>(); set => Set(value); }
            public string KlassenBezeichnung { get => Get<string>(); set => Set(value); }
            public int AnzahlderStunden { get => Get<int>(); set => Set(value); }
        }
    }
}
