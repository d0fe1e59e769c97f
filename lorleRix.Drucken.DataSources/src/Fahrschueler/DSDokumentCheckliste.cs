/*
 * Holds the data for printing a student document checklist. The constructor registers a student
 * table and a text table, and each student row has address fields plus one char per document or
 * step. Rows are made with NewSchuelerRow, filled, then added with AddSchuelerRow.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Fahrschueler
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.DokumentCheckliste.
    /// </summary>
    public class DSDokumentCheckliste : DataSet
    {
        public DSDokumentCheckliste() : base("DSDokumentCheckliste")
        {
            // The Schueler property and its Tables entry are the same instance, while the text
            // table is reachable only through Tables.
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
            /// Rows.Add rejects a row that belongs to another table or has already been added.
            /// </summary>
            public void AddSchuelerRow(SchuelerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Schueler".</summary>
        public class SchuelerRow : TypedRow
        {
            /// <summary>
            /// Rows come only from the table's NewSchuelerRow, because this constructor is internal
            /// and needs a DataRowBuilder.
            /// </summary>
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public string Anrede { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// These checklist entries are single chars rather than bools. Their meaning depends on
            /// the values the filling code writes, and nothing here limits them to two states.
            /// </summary>
            public char PersonalausweisKopie { get => Get<char>(); set => Set(value); }
            public char Einverstaendniserklaerung { get => Get<char>(); set => Set(value); }
            public char Sehtest { get => Get<char>(); set => Set(value); }
            public char Lichtbild { get => Get<char>(); set => Set(value); }
            public char AmtlicheBedingungen { get => Get<char>(); set => Set(value); }
            public char ErsteHilfe { get => Get<char>(); set => Set(value); }
            public char AerztlicheUntersuchung { get => Get<char>(); set => Set(value); }
            public char SVAGebuehren { get => Get<char>(); set => Set(value); }
            public char SVAPapiere { get => Get<char>(); set => Set(value); }
            public char SVAPapiereZurueck { get => Get<char>(); set => Set(value); }
        }
    }
}
