/*
 * Holds pupil data for a participation certificate in one Schueler table, plus a texts table
 * without a property. Rows are created detached, filled through the typed properties, and added
 * with AddSchuelerRow.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsAusbildung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.TeilnahmebescheinigungB196Fahrerlaubnisbehoerde, TeilnahmebescheinigungB197Fahrerlaubnisbehoerde.
    /// </summary>
    public class DsTeilnahmebescheinigungFahrerlaubnisbehoerde : DataSet
    {
        /// <summary>
        /// Schueler sits at index 0 and the texts table at 1 in Tables.
        /// </summary>
        public DsTeilnahmebescheinigungFahrerlaubnisbehoerde() : base("DsTeilnahmebescheinigungFahrerlaubnisbehoerde")
        {
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(new TexteDataTable());
        }

        public SchuelerDataTable Schueler { get; }

        /// <summary>The table "Schueler".</summary>
        public class SchuelerDataTable : TypedTable<SchuelerRow>
        {
            public SchuelerDataTable() : base("Schueler") { }
            public SchuelerRow NewSchuelerRow() => NewTypedRow();
            /// <summary>
            /// The row must come from NewSchuelerRow on this table and be added only once, because
            /// Rows.Add throws otherwise.
            /// </summary>
            public void AddSchuelerRow(SchuelerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Schueler".</summary>
        public class SchuelerRow : TypedRow
        {
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Ausbilungsbeginn, Ausbilungsende and Beobachtungsfahrt are strings, so dates and any
            /// other values in them arrive as already formatted text.
            /// </summary>
            public string Ausbilungsbeginn { get => Get<string>(); set => Set(value); }
            public string Ort { get => Get<string>(); set => Set(value); }
            public string Geburtsdatum { get => Get<string>(); set => Set(value); }
            public string Geburtsort { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Fuehrerscheinnummer is a string, which keeps leading zeros and letters as they were
            /// set.
            /// </summary>
            public string Fuehrerscheinnummer { get => Get<string>(); set => Set(value); }
            public string Ausbilungsende { get => Get<string>(); set => Set(value); }
            public string Beobachtungsfahrt { get => Get<string>(); set => Set(value); }
        }
    }
}
