/*
 * Builds the data set for an Auftrag print: one Schueler table with the person's data as
 * ready-to-print text, one Leistung table with Klasse, Preis and LeistungName, and a text table.
 * Leistung rows belong to a Schueler row only through an equal SchuelerID, since no relation is
 * defined. Apart from the ID columns every value is a string, so dates and prices are formatted
 * before they are stored and print exactly as given.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsAusbildung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Auftrag.
    /// </summary>
    public class Auftrag : DataSet
    {
        /// <summary>
        /// The name passed to the base becomes DataSetName, and the tables enter Tables in the
        /// order Schueler, Leistung, text.
        /// </summary>
        public Auftrag() : base("Auftrag")
        {
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(Leistung = new LeistungDataTable());
            Tables.Add(new TexteDataTable());
        }

        public SchuelerDataTable Schueler { get; }
        public LeistungDataTable Leistung { get; }

        /// <summary>The table "Schueler".</summary>
        public class SchuelerDataTable : TypedTable<SchuelerRow>
        {
            public SchuelerDataTable() : base("Schueler") { }
            public SchuelerRow NewSchuelerRow() => NewTypedRow();
            public void AddSchuelerRow(SchuelerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Schueler".</summary>
        public class SchuelerRow : TypedRow
        {
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// SchuelerID is the only int in this row and the value that Leistung rows refer to,
            /// while SchuelerCode and SchuelerNummer are separate text values.
            /// </summary>
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Anrede { get => Get<string>(); set => Set(value); }
            public string VornameName { get => Get<string>(); set => Set(value); }
            public string Anschrift { get => Get<string>(); set => Set(value); }
            public string Kontaktart { get => Get<string>(); set => Set(value); }
            public string EMail { get => Get<string>(); set => Set(value); }
            public string GebDatum { get => Get<string>(); set => Set(value); }
            public string GebName { get => Get<string>(); set => Set(value); }
            public string GebOrt { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// The identifier contains a non-ASCII letter, which C# allows, and it must be written
            /// exactly so wherever it is used.
            /// </summary>
            public string Staatsangehörigkeit { get => Get<string>(); set => Set(value); }
            public string Beruf { get => Get<string>(); set => Set(value); }
            public string Sehhilfen { get => Get<string>(); set => Set(value); }
            public string Behinderung { get => Get<string>(); set => Set(value); }
            public string Arbeitgeber { get => Get<string>(); set => Set(value); }
            public string Bemerkung { get => Get<string>(); set => Set(value); }
            public string SchuelerCode { get => Get<string>(); set => Set(value); }
            public string SchuelerNummer { get => Get<string>(); set => Set(value); }
            public string AntragArt { get => Get<string>(); set => Set(value); }
            public string BeantragteKlasse { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Anmeldedatum, GebDatum and BesitztKlasseDatum are text, so they show whatever format
            /// the filling code used.
            /// </summary>
            public string Anmeldedatum { get => Get<string>(); set => Set(value); }
            public string FilialeName { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// The BesitztKlasse columns are single strings, so each Schueler row holds only one
            /// set of them.
            /// </summary>
            public string BesitztKlasse { get => Get<string>(); set => Set(value); }
            public string BesitztKlasseDatum { get => Get<string>(); set => Set(value); }
            public string BesitztKlasseListenNr { get => Get<string>(); set => Set(value); }
            public string BesitztKlasseAmt { get => Get<string>(); set => Set(value); }
            public string Zahlungsart { get => Get<string>(); set => Set(value); }
            public string Preisliste { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Leistung".</summary>
        public class LeistungDataTable : TypedTable<LeistungRow>
        {
            public LeistungDataTable() : base("Leistung") { }
            public LeistungRow NewLeistungRow() => NewTypedRow();
            public void AddLeistungRow(LeistungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Leistung".</summary>
        public class LeistungRow : TypedRow
        {
            internal LeistungRow(DataRowBuilder builder) : base(builder) { }
            public int LeistungID { get => Get<int>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Klasse { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Preis and Preis2 are text, so no sums can be taken from them here.
            /// </summary>
            public string Preis { get => Get<string>(); set => Set(value); }
            public string LeistungName { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Klasse2, Preis2 and LeistungName2 repeat the first three columns, so one row can
            /// hold two entries side by side.
            /// </summary>
            public string Klasse2 { get => Get<string>(); set => Set(value); }
            public string Preis2 { get => Get<string>(); set => Set(value); }
            public string LeistungName2 { get => Get<string>(); set => Set(value); }
        }
    }
}
