/*
 * Holds one table of pupil data for printing a training certificate, plus a texts table that gets
 * no property. Rows are made with NewSchuelerRow, filled, and added with AddSchuelerRow, and the
 * set defines no keys or relations.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsAusbildung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Ausbildungsbescheinigung.
    /// </summary>
    public class DsAusbildungsbescheinigung : DataSet
    {
        /// <summary>
        /// Schueler is added first and the texts table second, so they sit at indexes 0 and 1 in
        /// Tables.
        /// </summary>
        public DsAusbildungsbescheinigung() : base("DsAusbildungsbescheinigung")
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
            /// Rows come only from the table's row factory, since the constructor is internal.
            /// </summary>
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            public string BeantragteKlasse { get => Get<string>(); set => Set(value); }
            public string GeburtsDatum { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// SchuelerID is a double in this set, unlike the int SchuelerID of the other sets, so
            /// callers pass and read it as double.
            /// </summary>
            public double SchuelerID { get => Get<double>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Klassen and VorbesitzKlassen are single strings, so any list of classes must be
            /// joined into one text before it is set.
            /// </summary>
            public string Klassen { get => Get<string>(); set => Set(value); }
            public string VorbesitzKlassen { get => Get<string>(); set => Set(value); }
        }
    }
}
