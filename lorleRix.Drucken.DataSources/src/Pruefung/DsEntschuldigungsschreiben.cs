/*
 * Holds a student's address and salutation data for a letter: the DataSet
 * DsEntschuldigungsschreiben registers a Schueler table, reachable through the Schueler property,
 * beside a texts table.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Pruefung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Entschuldigungsschreiben.
    /// </summary>
    public class DsEntschuldigungsschreiben : DataSet
    {
        public DsEntschuldigungsschreiben() : base("DsEntschuldigungsschreiben")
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
            /// Rows.Add throws for a row of another table or one already added, so each row from
            /// NewSchuelerRow is added once.
            /// </summary>
            public void AddSchuelerRow(SchuelerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Schueler".</summary>
        public class SchuelerRow : TypedRow
        {
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// SchuelerID is the only integer column; all other columns take text.
            /// </summary>
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Anrede { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// SchuelerAnrede is a second salutation column beside Anrede, so the row carries two
            /// separately filled salutation texts.
            /// </summary>
            public string SchuelerAnrede { get => Get<string>(); set => Set(value); }
        }
    }
}
