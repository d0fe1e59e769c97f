/*
 * Provides the data for a course registration or deregistration printout as a DataSet with a
 * Seminar table, a Schueler table and a text table, all created by the constructor. Seminar and
 * Schueler expose the first two for filling and reading. Pupil rows carry a SeminarID like the
 * seminar rows, but no relation or key is declared, so rows are paired only by equal values and
 * duplicate IDs are not rejected.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsSeminar
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.SeminarAnAbmeldung.
    /// </summary>
    public class DsKursAnAbmeldung : DataSet
    {
        public DsKursAnAbmeldung() : base("DsKursAnAbmeldung")
        {
            Tables.Add(Seminar = new SeminarDataTable());
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(new TexteDataTable());
        }

        public SeminarDataTable Seminar { get; }
        public SchuelerDataTable Schueler { get; }

        /// <summary>The table "Seminar".</summary>
        public class SeminarDataTable : TypedTable<SeminarRow>
        {
            public SeminarDataTable() : base("Seminar") { }
            public SeminarRow NewSeminarRow() => NewTypedRow();
            public void AddSeminarRow(SeminarRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Seminar".</summary>
        public class SeminarRow : TypedRow
        {
            internal SeminarRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// SeminarID and ParentID are integers, while Kursbeginn and Kursende are text and are
            /// printed as already formatted.
            /// </summary>
            public int SeminarID { get => Get<int>(); set => Set(value); }
            public string Seminarart { get => Get<string>(); set => Set(value); }
            public string Kursbeginn { get => Get<string>(); set => Set(value); }
            public string Kursende { get => Get<string>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
            public string Seminarleiter { get => Get<string>(); set => Set(value); }
            public string FsStr { get => Get<string>(); set => Set(value); }
            public string FsOrt { get => Get<string>(); set => Set(value); }
        }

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
            public string Geburtsdatum { get => Get<string>(); set => Set(value); }
            public string Geburtsname { get => Get<string>(); set => Set(value); }
            public string Geburtsort { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// This shared SeminarID value is the only link to SeminarRow; no foreign key
            /// constraint checks that a matching seminar row exists.
            /// </summary>
            public int SeminarID { get => Get<int>(); set => Set(value); }
            public string Staatsangehoerigkeit { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// The address and date columns are text, so they are printed exactly as the filling
            /// code wrote them.
            /// </summary>
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            public string AnmeldeDatum { get => Get<string>(); set => Set(value); }
        }
    }
}
