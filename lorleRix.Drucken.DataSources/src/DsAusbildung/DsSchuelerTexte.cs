/*
 * Holds one Schueler table with a pupil's personal data, plus a texts table that has no property.
 * Rows come from NewSchuelerRow and join the table through AddSchuelerRow, and no keys or
 * relations are declared.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsAusbildung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Fahrschulwechsel, SchuelerTexte.
    /// </summary>
    public class DsSchuelerTexte : DataSet
    {
        /// <summary>
        /// Schueler is at index 0 and the texts table at 1 in Tables, and only Schueler is exposed
        /// as a property.
        /// </summary>
        public DsSchuelerTexte() : base("DsSchuelerTexte")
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
            public void AddSchuelerRow(SchuelerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Schueler".</summary>
        public class SchuelerRow : TypedRow
        {
            /// <summary>
            /// Rows can be created only by the table, because the constructor is internal.
            /// </summary>
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// All personal details, Geburtsdatum included, are strings, so formatting happens
            /// before Set, and only SchuelerID and ParentID are int.
            /// </summary>
            public string Geburtsdatum { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Geburtsname is a column of its own next to Name, so each is set separately.
            /// </summary>
            public string Geburtsname { get => Get<string>(); set => Set(value); }
            public string Geburtsort { get => Get<string>(); set => Set(value); }
            public string Staatsangehoerigkeit { get => Get<string>(); set => Set(value); }
        }
    }
}
