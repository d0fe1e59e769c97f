/*
 * Assembles the data for a seminar attendance certificate as a DataSet with five data tables plus
 * a text table, created in a fixed order by the constructor, which keeps a typed property for each
 * data table. Rows are tied together only by shared integer values: SchuelerID across pupils,
 * sessions and Beobachtungsfahrt rows, SeminarID across pupils, seminars and sessions, and
 * ParentID on pupils and schools. No relations or keys are declared, so readers match rows by
 * those values and duplicates are not rejected.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsSeminar
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.SeminarTeilnahmebescheinigung.
    /// </summary>
    public class DsTeilnahmebescheinigung : DataSet
    {
        public DsTeilnahmebescheinigung() : base("DsTeilnahmebescheinigung")
        {
            // All six tables have distinct names, which the DataSet requires; adding a second
            // table with a name already present throws.
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(Seminar = new SeminarDataTable());
            Tables.Add(Seminarsitzung = new SeminarsitzungDataTable());
            Tables.Add(Beobachtungsfahrt = new BeobachtungsfahrtDataTable());
            Tables.Add(Fahrschule = new FahrschuleDataTable());
            Tables.Add(new TexteDataTable());
        }

        public SchuelerDataTable Schueler { get; }
        public SeminarDataTable Seminar { get; }
        public SeminarsitzungDataTable Seminarsitzung { get; }
        public BeobachtungsfahrtDataTable Beobachtungsfahrt { get; }
        public FahrschuleDataTable Fahrschule { get; }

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
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            public string FahrerlaubnisKlasse { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Erlaubnisvorhanden is the only boolean column here; GebDatum and Telefon are text
            /// and print as given.
            /// </summary>
            public bool Erlaubnisvorhanden { get => Get<bool>(); set => Set(value); }
            public string Telefon { get => Get<string>(); set => Set(value); }
            public string GebDatum { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// SeminarID and ParentID also appear on other rows in this set, such as SeminarRow and
            /// FahrschuleRow, and are matched by value only.
            /// </summary>
            public int SeminarID { get => Get<int>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
        }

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
            public int SeminarID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// SeminarLeiterID and SeminarleiterName sit side by side, so the name can be printed
            /// without a lookup; SeminarArt is an integer code, not text.
            /// </summary>
            public int SeminarLeiterID { get => Get<int>(); set => Set(value); }
            public string SeminarleiterName { get => Get<string>(); set => Set(value); }
            public int SeminarArt { get => Get<int>(); set => Set(value); }
        }

        /// <summary>The table "Seminarsitzung".</summary>
        public class SeminarsitzungDataTable : TypedTable<SeminarsitzungRow>
        {
            public SeminarsitzungDataTable() : base("Seminarsitzung") { }
            public SeminarsitzungRow NewSeminarsitzungRow() => NewTypedRow();
            public void AddSeminarsitzungRow(SeminarsitzungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Seminarsitzung".</summary>
        public class SeminarsitzungRow : TypedRow
        {
            internal SeminarsitzungRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// A session row holds a single SchuelerID beside its SeminarID, so sessions are stored
            /// per pupil: one session attended by three pupils needs three rows. SeminarNr is an
            /// integer, not a text label.
            /// </summary>
            public int SeminarNr { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Anfangszeit, Endzeit and Datum are text, so they print as filled, and the set does
            /// not check that Endzeit comes after Anfangszeit.
            /// </summary>
            public string Anfangszeit { get => Get<string>(); set => Set(value); }
            public string Endzeit { get => Get<string>(); set => Set(value); }
            public string Datum { get => Get<string>(); set => Set(value); }
            public int SeminarID { get => Get<int>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
        }

        /// <summary>The table "Beobachtungsfahrt".</summary>
        public class BeobachtungsfahrtDataTable : TypedTable<BeobachtungsfahrtRow>
        {
            public BeobachtungsfahrtDataTable() : base("Beobachtungsfahrt") { }
            public BeobachtungsfahrtRow NewBeobachtungsfahrtRow() => NewTypedRow();
            public void AddBeobachtungsfahrtRow(BeobachtungsfahrtRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Beobachtungsfahrt".</summary>
        public class BeobachtungsfahrtRow : TypedRow
        {
            internal BeobachtungsfahrtRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Beobachtungsfahrt rows link to a pupil only through SchuelerID; unlike session rows
            /// they carry no SeminarID.
            /// </summary>
            public string Datum { get => Get<string>(); set => Set(value); }
            public string VonUhrzeit { get => Get<string>(); set => Set(value); }
            public string BisUhrzeit { get => Get<string>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
        }

        /// <summary>The table "Fahrschule".</summary>
        public class FahrschuleDataTable : TypedTable<FahrschuleRow>
        {
            public FahrschuleDataTable() : base("Fahrschule") { }
            public FahrschuleRow NewFahrschuleRow() => NewTypedRow();
            public void AddFahrschuleRow(FahrschuleRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Fahrschule".</summary>
        public class FahrschuleRow : TypedRow
        {
            internal FahrschuleRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// This FahrschuleRow is a separate type from the one in DsSeminarVertrag and has PLZ
            /// where that one has PLZOrt, so rows and filling code cannot be shared between the two
            /// sets.
            /// </summary>
            public string Fahrschule { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string PLZ { get => Get<string>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
        }
    }
}
