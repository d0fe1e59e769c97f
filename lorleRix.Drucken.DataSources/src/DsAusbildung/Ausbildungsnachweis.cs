/*
 * Holds the data for one printed record in four typed tables plus a texts table. Each typed table
 * is reachable through a get-only property, and that property refers to the same instance that
 * sits in Tables. A caller creates a row with a table's New...Row method, sets the typed
 * properties, and then passes the row to the matching Add...Row method. Until that call the row is
 * detached and not part of the table. The Schueler, Unterricht, Fahrten and Fahrlehrer rows each
 * carry an int SchuelerID, but the constructor declares no DataRelation or key, so keeping those
 * IDs consistent is left to the code that fills the set.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsAusbildung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Ausbildungsnachweis, AusbildungsnachweisBlanko, AusbildungsnachweisMitZsmFsg.
    /// </summary>
    public class Ausbildungsnachweis : DataSet
    {
        /// <summary>
        /// The name passed to base becomes the DataSetName. Tables are added in a fixed order, so
        /// index access to Tables follows it: Schueler at 0, Unterricht at 1, Fahrten at 2,
        /// Fahrlehrer at 3 and the texts table at 4.
        /// </summary>
        public Ausbildungsnachweis() : base("Ausbildungsnachweis")
        {
            // Each assignment inside Add both stores the table in its property and adds it, so the
            // property and the collection entry are one object. Tables.Add throws if a second
            // table with the same name is added.
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(Unterricht = new UnterrichtDataTable());
            Tables.Add(Fahrten = new FahrtenDataTable());
            Tables.Add(Fahrlehrer = new FahrlehrerDataTable());
            // The texts table gets no property, so callers reach it only through Tables.
            Tables.Add(new TexteDataTable());
        }

        public SchuelerDataTable Schueler { get; }
        public UnterrichtDataTable Unterricht { get; }
        public FahrtenDataTable Fahrten { get; }
        public FahrlehrerDataTable Fahrlehrer { get; }

        /// <summary>The table "Schueler".</summary>
        public class SchuelerDataTable : TypedTable<SchuelerRow>
        {
            public SchuelerDataTable() : base("Schueler") { }
            /// <summary>
            /// Creates a row with this table's columns but does not add it. The row must then go to
            /// AddSchuelerRow on this same table, because DataRowCollection.Add rejects a row that
            /// belongs to another table or was already added.
            /// </summary>
            public SchuelerRow NewSchuelerRow() => NewTypedRow();
            public void AddSchuelerRow(SchuelerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Schueler".</summary>
        public class SchuelerRow : TypedRow
        {
            /// <summary>
            /// The constructor is internal, so code outside this assembly cannot build rows
            /// directly; they come from the table through its DataRowBuilder.
            /// </summary>
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Every property calls Get and Set without a column name, so the link between a
            /// property and its column is made inside TypedRow. The declared property type is the
            /// type read back.
            /// </summary>
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string NachweisFuerKlasse { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Dates are held as strings, so they must be formatted before they are set, and the
            /// print side receives that text unchanged.
            /// </summary>
            public string Geburtsdatum { get => Get<string>(); set => Set(value); }
            public string BeantragteKlasse { get => Get<string>(); set => Set(value); }
            public string Vorbesitzklasse { get => Get<string>(); set => Set(value); }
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
            public int AnwesenheitID { get => Get<int>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// The G columns and the E columns form two parallel groups of date, topic, duration
            /// and FlNr, so one row can carry one entry of each group side by side.
            /// </summary>
            public string GDatum { get => Get<string>(); set => Set(value); }
            public string GThema { get => Get<string>(); set => Set(value); }
            public string GDauer { get => Get<string>(); set => Set(value); }
            public string GFlNr { get => Get<string>(); set => Set(value); }
            public string EDatum { get => Get<string>(); set => Set(value); }
            public string EThema { get => Get<string>(); set => Set(value); }
            public string EDauer { get => Get<string>(); set => Set(value); }
            public string EFlNr { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Fahrten".</summary>
        public class FahrtenDataTable : TypedTable<FahrtenRow>
        {
            public FahrtenDataTable() : base("Fahrten") { }
            public FahrtenRow NewFahrtenRow() => NewTypedRow();
            public void AddFahrtenRow(FahrtenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Fahrten".</summary>
        public class FahrtenRow : TypedRow
        {
            internal FahrtenRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// LeistungListeID identifies the row, and SchuelerID ties it to a Schueler row by
            /// value only.
            /// </summary>
            public int LeistungListeID { get => Get<int>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Datum { get => Get<string>(); set => Set(value); }
            public string Uhrzeit { get => Get<string>(); set => Set(value); }
            public string LeistungName { get => Get<string>(); set => Set(value); }
            public string Dauer { get => Get<string>(); set => Set(value); }
            public string FlNr { get => Get<string>(); set => Set(value); }
            public string AutomatikShortString { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Fahrlehrer".</summary>
        public class FahrlehrerDataTable : TypedTable<FahrlehrerRow>
        {
            public FahrlehrerDataTable() : base("Fahrlehrer") { }
            public FahrlehrerRow NewFahrlehrerRow() => NewTypedRow();
            public void AddFahrlehrerRow(FahrlehrerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Fahrlehrer".</summary>
        public class FahrlehrerRow : TypedRow
        {
            internal FahrlehrerRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// FlNr also appears as a string in the Unterricht and Fahrten rows, and the set does
            /// not link these columns.
            /// </summary>
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string FlName { get => Get<string>(); set => Set(value); }
            public string FlNr { get => Get<string>(); set => Set(value); }
        }
    }
}
